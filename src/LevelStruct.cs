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
    /// ChunkSpawner only spawns chunks whose style is in this list. When switching styles, it
    /// expects consecutive values.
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
