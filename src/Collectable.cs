/*
 * Serializable data for one collectable; level, id and IsCollected are filled in by Levels at
 * startup rather than in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Collectable {
    public Sprite Icon;
    [HideInInspector]
    public bool IsCollected;
    [HideInInspector]
    public int level;
    [HideInInspector]
    public int id;
}
