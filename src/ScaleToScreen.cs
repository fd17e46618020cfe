using UnityEngine;

public class ScaleToScreen : MonoBehaviour
{
    public SpriteRenderer target;

    // Use this for initialization
    void Start()
    {
        SpriteRenderer sr = target == null ? GetComponent<SpriteRenderer>() : target;
        // bounds are measured once, and they already include the current scale, which is taken out.
        float spriteWidth = sr.bounds.size.x / transform.localScale.x;

        float worldScreenWidth = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x;
        // The sprite is scaled uniformly to screen width: a sprite 2 units wide on a screen 6
        // units wide gets scale 3.
        transform.localScale = new Vector3(worldScreenWidth / spriteWidth, worldScreenWidth / spriteWidth, 1);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
