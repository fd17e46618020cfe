using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class TweenUtils
{
    /// <summary>
    /// Fades the image's alpha to the given value over the duration, run by the image itself.
    /// </summary>
    public static void FadeImageTo(Image image, float alpha, float duration)
    {
        image.StartCoroutine(Tween(image.color.a, alpha, duration, a => {
            Color colour = image.color;
            colour.a = a;
            image.color = colour;
        }));
    }

    /// <summary>
    /// Fades the volume over the duration. A script on the source's object runs the fade, so a
    /// source without one throws.
    /// </summary>
    public static void VolumeTo(this AudioSource source, float volume, float duration)
    {
        source.GetComponent<MonoBehaviour>().StartCoroutine(Tween(source.volume, volume, duration, v => source.volume = v));
    }

    static IEnumerator Tween(float from, float to, float duration, System.Action<float> apply)
    {
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            apply(from + (to - from) * t / duration);
            yield return null;
        }
        apply(to);
    }
}
