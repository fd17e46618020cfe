/*
 * Starts the game on the first touch or left click; hasStarted stops later input from starting it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartListener : MonoBehaviour {

	bool hasStarted = false;
	public GameRunner gameManager;

	// Update is called once per frame
	void Update () {
		if (!hasStarted) {
			if (Input.touches.Length > 0 || Input.GetMouseButtonDown(0)) {
				hasStarted = true;
				gameManager.StartGame ();
			}
		}
	}
}
