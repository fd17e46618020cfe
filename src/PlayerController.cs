/*
 * Moves the player horizontally to follow the first touch or a held mouse button, and swaps
 * between moving and stopped sprites. Its trigger handler marks lane segments collected for
 * ChunkSpawner's scoring and plays sounds for pickups and collectables. Die, called by
 * ChunkSpawner on game over, stops input handling, deregisters child lines from TimeKeeper and
 * replaces the player with a death effect.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public bool smoothing;
    public Sprite movingSprite;
    public Sprite stoppedSprite;

    public GameObject deathEffect;

    [HideInInspector]
    public bool Disabled = false;

    private AudioSource collectSound;
    public AudioClip collectableSound;
    public AudioClip pickupSound;

    void Awake()
    {
        SetEnabled(false);
    }

    void Start()
    {
        var lines = GetComponentsInChildren<LineRenderer>();
        for (int i = 0; i < lines.Length; ++i)
        {
            TimeKeeper.Instance.RegisterLine(lines[i]);
        }

        collectSound = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (Disabled)
            return;

        // -1 marks no input; a touch takes precedence over the mouse.
        float xPos = -1;
        if (Input.touches.Length > 0)
            xPos = Input.touches[0].position.x;
        else if (Input.GetMouseButton(0))
            xPos = Input.mousePosition.x;
        if (xPos != -1)
        {
            xPos = (xPos - Screen.width * 0.5f) * 1.0f + Screen.width * 0.5f;
            if (smoothing == true)
            {
                // Only x follows the pointer and y is kept. Lerp by deltaTime * 15 closes about a
                // quarter of the gap per frame at 60 fps.
                Vector3 pos = new Vector3(Camera.main.ScreenToWorldPoint(new Vector2(xPos, 0)).x, transform.position.y, 0);
                transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * 15);
            }
            else
            {
                transform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector2(xPos, 0)).x, transform.position.y, 0);
            }
            SetEnabled(true);
        }
        else
        {
            SetEnabled(false);
        }
    }

    void SetEnabled(bool shouldBeEnabled)
    {
        GetComponent<SpriteRenderer>().sprite = shouldBeEnabled ? movingSprite : stoppedSprite;
    }

    public void Die()
    {
        Disabled = true;
        var lines = GetComponentsInChildren<LineRenderer>();
        for (int i = 0; i < lines.Length; ++i)
        {
            TimeKeeper.Instance.DeregisterLine(lines[i]);
        }

        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so the transform is still readable for
        // placing the effect.
        Instantiate(deathEffect, transform.position, Quaternion.identity);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        switch(other.gameObject.tag)
        {
            case "Lane":
                // Removing the lane's collider stops it triggering again, and SetCollected lets
                // ChunkSpawner count it as collected rather than as a strike.
                Destroy(other.GetComponent<Collider2D>());
                other.GetComponent<SegmentMutator>().SetCollected();
                break;
            case "Pickup":
                collectSound.clip = pickupSound;
                collectSound.Play();
                break;
            case "Collectable":
                collectSound.clip = collectableSound;
                collectSound.Play();
                break;
        }
    }
}
