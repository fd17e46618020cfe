/*
 * Copies an inspector sorting order onto this object's TrailRenderer at start.
 */
using UnityEngine;

public class SetTrailRendererSortingOrder : MonoBehaviour {

	public int SortingOrder;

	// Use this for initialization
	void Start () {
		GetComponent<TrailRenderer>().sortingOrder = SortingOrder;
	}
}
