using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a full-screen Image and fades it to opaque before a scene change.
/// </summary>
public class FadePanel : MonoBehaviour
{
    public float duration = 0.5f;

    public void FadeIn(Action onComplete)
    {
        TweenUtils.FadeImageTo(GetComponent<Image>(), 1f, duration);
        StartCoroutine(CallAfterFade(onComplete));
    }

    IEnumerator CallAfterFade(Action onComplete)
    {
        yield return new WaitForSeconds(duration);
        onComplete();
    }
}
