/*
 * Per-segment state: PlayerController sets IsCollected on contact, and ChunkSpawner sets
 * IsRedeemed once the segment is scored, so each segment is judged only once.
 */
using UnityEngine;

[System.Serializable]
public class SegmentInfo
{
    public float x;
    public StarType star;
}

public class SegmentMutator : MonoBehaviour 
{
    [HideInInspector]
    public bool IsCollected = false;
    [HideInInspector]
    public GameObject Star = null;
    public bool HasStar = false;
    [HideInInspector]
    public bool IsRedeemed = false;

	public void SetCollected()
    {
        IsCollected = true;
    }
}
