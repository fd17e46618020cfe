using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelStruct 
{
    public Sprite icon;
    public List<Color> foregroundColours;
    public Color backgroundColour;
    public float startSpeed = 1;
    public string leaderboardId = string.Empty;
    public string unlockAchievementId = string.Empty;
    /// <summary>
    /// ChunkSpawner spawns each stage's chunks in one style from this list, and changes to another
    /// entry at each stage change.
    /// </summary>
    public List<SegmentSpawner.Style> styles;
    public SegmentSpawner.Difficulty difficulty;
    public int cost;
    public List<Collectable> collectables;

    /// <summary>
    /// This is recomputed from PlayerData in Levels.Awake, so an Inspector value is ignored.
    /// </summary>
    [HideInInspector]
    public bool isLocked;
}
