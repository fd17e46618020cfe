/*
 * Pickup that, on any trigger contact, spawns its effect, adds one to the score, deregisters its
 * child lines from TimeKeeper, hands off to CollectableCollect when one is attached, and destroys
 * itself.
 */
using UnityEngine;

public class Collect : MonoBehaviour
{
    public GameObject pickupEffect;

    LineRenderer [] lines = new LineRenderer[1];

    void Start()
    {
        // The same array is deregistered before destruction, so each registration made here is
        // matched.
        lines = GetComponentsInChildren<LineRenderer>();
        foreach (LineRenderer line in lines)
        {
            TimeKeeper.Instance.RegisterLine(line);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Instantiate(pickupEffect, this.transform.position, Quaternion.identity);
        ScoreKeeper.Instance.IncrementScore();
        foreach (LineRenderer line in lines)
        {
            TimeKeeper.Instance.DeregisterLine(line);
        }
        CollectableCollect collectable = transform.GetComponent<CollectableCollect>();
        if(collectable != null)
        {
            collectable.Collect();
        }
        Destroy(gameObject);
    }
}
