/*
 * Destroys its GameObject timeTillDestroy seconds after Start.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {
    public float timeTillDestroy;

    void Start ()
    {
        Destroy(gameObject, timeTillDestroy);
    }
}
