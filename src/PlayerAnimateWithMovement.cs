using ByteSheep.Events;
using UnityEngine;

public class PlayerAnimateWithMovement : MonoBehaviour {
    Vector3 velocity;
    Vector3 lastPos;
    Vector3 newScale;

    // Use this for initialization
    void Start () {
        lastPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        // This divides by deltaTime, and a zero velocity normalises to zero, which makes the up
        // lerp shrink toward nothing.
        velocity = (transform.position - lastPos)/Time.deltaTime;
        lastPos = transform.position;

        transform.up = Vector3.Lerp(transform.up, velocity.normalized, Time.deltaTime * 10);
    }
}
