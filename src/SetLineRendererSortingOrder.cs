/*
 * Copies an inspector sorting order onto this object's LineRenderer at start, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetLineRendererSortingOrder : MonoBehaviour {

	public int SortingOrder;

	// Use this for initialization
	void Start () {
		GetComponent<LineRenderer>().sortingOrder = SortingOrder;
	}
	
}
