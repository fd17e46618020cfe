/*
 * Player state held in a lazily created singleton. The orb balance is kept encrypted in
 * PlayerPrefs under "currency"; unlock flags, best scores and collectable flags go straight
 * through PlayerPrefs. The balance, unlock and collectable setters invoke their callbacks after
 * the change, so subscribers read current values. pendingOrbs, selectedLevel and
 * collectedCollectableId live only in memory, for other scenes to read.
 */
using System;
using UnityEngine;

public class PlayerData
{
    const string IS_LEVEL_UNLOCKED_PREFIX = "is-level-unlocked-";
    const string BEST_LEVEL_SCORE_PREFIX = "level-best-score-";
    
    const string COLLECTABLE_LEVEL_PREFIX = "level-";
    const string COLLECTABLE_PREFIX = "-collectable-";


    private static PlayerData player;

    public Action<int> TotalOrbsUpdated;
    public Action LockedLevelsUpdated;
    public Action<int, int> CollectableCollected;

    private int totalOrbs;
    /// <summary>
    /// Each set raises TotalOrbsUpdated and saves balance plus pendingOrbs, so orbs not yet added
    /// are kept in the save: a balance of 100 with 20 pending stores 120.
    /// </summary>
    public int TotalOrbs { get { return totalOrbs; } set { totalOrbs = value; TotalOrbsUpdated?.Invoke(totalOrbs); PlayerPrefs.SetString("currency", StringCipher.Encrypt((totalOrbs + pendingOrbs).ToString(), "currency")); } }

    public int pendingOrbs;

    public int selectedLevel;
    
    public int collectedCollectableId = -1;

    private PlayerData()
    {
        try {
		    // Any failure reading or parsing the saved balance leaves it at 0.
		    totalOrbs = int.Parse(StringCipher.Decrypt(PlayerPrefs.GetString("currency"), "currency"));
		} catch {
		    totalOrbs = 0;
		}
	}
	
	public static PlayerData Player
	{
	    get
	    {
	        if (player == null)
	        {
	            player = new PlayerData();
            }
	        
	        return player;
        }
    }

    public bool GetIsLevelUnLocked(int levelNum)
    {
        // Level 0 is always open; any other level needs a stored 1.
        if (levelNum == 0)
        {
            return true;
        }
        return PlayerPrefs.GetInt(IS_LEVEL_UNLOCKED_PREFIX + levelNum) == 1;
    }

    public void SetIsLevelUnLocked(int levelNum, bool isUnlocked)
    {
        PlayerPrefs.SetInt(IS_LEVEL_UNLOCKED_PREFIX + levelNum, isUnlocked ? 1 : 0);
        LockedLevelsUpdated?.Invoke();

        if (isUnlocked)
        {
            // The event name counts from 1, so unlocking level 2 logs level-unlocked-3.
            UnityEngine.Analytics.Analytics.CustomEvent($"level-unlocked-{levelNum + 1}");
        }
    }

    public int GetBestScoreForLevel(int levelNum)
    {
        return PlayerPrefs.GetInt(BEST_LEVEL_SCORE_PREFIX + levelNum);
    }

    public void SetBestScoreForLevel(int levelNum, int score)
    {
        // Overwrites whatever is stored; comparing with the old best is left to the caller.
        PlayerPrefs.SetInt(BEST_LEVEL_SCORE_PREFIX + levelNum, score);
    }

    public void SetCollectableCollected(int level, int collectableId) {
        // For level 2, collectable 1, the key is level-2-collectable-1.
        PlayerPrefs.SetInt(COLLECTABLE_LEVEL_PREFIX + level + COLLECTABLE_PREFIX + collectableId, 1);
        CollectableCollected?.Invoke(level, collectableId);
    }

    public bool GetIsCollectableCollected(int level, int collectableId) {
        bool collected = false;

        try {
            collected = PlayerPrefs.GetInt(COLLECTABLE_LEVEL_PREFIX + level + COLLECTABLE_PREFIX + collectableId) == 1;
        } catch {
        }

        return collected;
    }
}
