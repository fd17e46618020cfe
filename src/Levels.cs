/*
 * Singleton that keeps the level list across scenes and syncs it with saved progress. On Awake it
 * sets each level's lock flag and gives each collectable its level index, id and saved collected
 * state. It then subscribes to PlayerData's CollectableCollected event to keep IsCollected
 * current.
 */
using UnityEngine;
using System.Collections.Generic;

public class Levels : MonoBehaviour 
{
    private static Levels instance;
    public static Levels Instance { get { return instance; } }
    public List<LevelStruct> levels;

    void Awake () 
    {
        // A later copy destroys itself before touching data or subscribing, so the event is
        // handled by one instance.
        if (!instance)
            instance = this;
        else if (instance != this) 
        {
            Destroy(gameObject);
            return;
        }

        for(int i = 0; i < levels.Count; ++i)
        {
            var level = levels[i];
            level.isLocked = !PlayerData.Player.GetIsLevelUnLocked(i);

            for(int j = 0; j < level.collectables.Count; ++j)
            {
                // Ids are list positions; CollectableCollect saves with them and
                // OnCollectableCollected indexes back here with them.
                level.collectables[j].level = i;
                level.collectables[j].id = j;
                level.collectables[j].IsCollected = PlayerData.Player.GetIsCollectableCollected(i, j);
            }
        }

        PlayerData.Player.CollectableCollected += OnCollectableCollected;

        DontDestroyOnLoad(gameObject);
    }

    private void OnCollectableCollected(int level, int collectableId)
    {
        levels[level].collectables[collectableId].IsCollected = true;
    }
}
