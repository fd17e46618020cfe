/*
 * Records the pickup of a level's collectable. It marks it collected in PlayerData, shows its icon
 * in the score HUD, sends analytics events, bumps rune counters stored in PlayerPrefs and, when
 * signed in, reports progress toward total-count and per-level achievements. ChunkSpawner sets the
 * collectable field on the prefab before spawning, and Collect calls Collect() on pickup.
 */
using UnityEngine;

public class CollectableCollect : MonoBehaviour {

    private const string ACH_1_RUNE = "YOUR_ACHIEVEMENT_ID_1_RUNE";
    private const string ACH_5_RUNES = "YOUR_ACHIEVEMENT_ID_5_RUNES";
    private const string ACH_20_RUNES = "YOUR_ACHIEVEMENT_ID_20_RUNES";
    private const string ACH_48_RUNES = "YOUR_ACHIEVEMENT_ID_48_RUNES";

    private const string ACH_LVL1_RUNES = "YOUR_ACHIEVEMENT_ID_LVL1_RUNES";
    private const string ACH_LVL2_RUNES = "YOUR_ACHIEVEMENT_ID_LVL2_RUNES";
    private const string ACH_LVL3_RUNES = "YOUR_ACHIEVEMENT_ID_LVL3_RUNES";
    private const string ACH_LVL4_RUNES = "YOUR_ACHIEVEMENT_ID_LVL4_RUNES";
    private const string ACH_LVL5_RUNES = "YOUR_ACHIEVEMENT_ID_LVL5_RUNES";
    private const string ACH_LVL6_RUNES = "YOUR_ACHIEVEMENT_ID_LVL6_RUNES";

    [HideInInspector]
    public Collectable collectable;

    public void Collect()
    {
        PlayerData.Player.SetCollectableCollected(collectable.level, collectable.id);
        PlayerData.Player.collectedCollectableId = collectable.id;

        var collectableIndicator = ScoreKeeper.Instance.collectableIndicator;
        collectableIndicator.sprite = collectable.Icon;
        // Opaque white lets the icon show in its own colours.
        collectableIndicator.color = new Color(1f, 1f, 1f, 1f);

        UnityEngine.Analytics.Analytics.CustomEvent("collectible_collected");
        // The level number in the event name is one-based.
        UnityEngine.Analytics.Analytics.CustomEvent("collectible_collected_level-" + (collectable.level + 1));

        // Running totals persist across sessions in PlayerPrefs, counted separately from
        // PlayerData's flags.
        int totalCollected = PlayerPrefs.GetInt("totalRunes", 0) + 1;
        PlayerPrefs.SetInt("totalRunes", totalCollected);
        // Capped at 8 per level; a stored 3 becomes 4, which reports 50% below.
        int levelCollected = Mathf.Min(PlayerPrefs.GetInt("runes_level_" + collectable.level, 0) + 1, 8);
        PlayerPrefs.SetInt("runes_level_" + collectable.level, levelCollected);

        if (Social.localUser.authenticated == true) {
            Social.ReportProgress(ACH_1_RUNE, 100, (bool success) => {
            });

            // Progress is a capped percentage: 3 runes gives 60% toward 5, 15% toward 20 and 6.25%
            // toward 48.
            Social.ReportProgress(ACH_5_RUNES, Mathf.Min((totalCollected / 5f) * 100f, 100f), (bool success) => {
            });

            Social.ReportProgress(ACH_20_RUNES, Mathf.Min((totalCollected / 20f) * 100f, 100f), (bool success) => {
            });

            Social.ReportProgress(ACH_48_RUNES, Mathf.Min((totalCollected / 48f) * 100f, 100f), (bool success) => {
            });

            string achievementId = string.Empty;
            // Levels 0 to 5 map to the six per-level achievements; there is no case for higher
            // levels.
            switch(collectable.level)
            {
                case 0:
                    achievementId = ACH_LVL1_RUNES;
                    break;
                case 1:
                    achievementId = ACH_LVL2_RUNES;
                    break;
                case 2:
                    achievementId = ACH_LVL3_RUNES;
                    break;
                case 3:
                    achievementId = ACH_LVL4_RUNES;
                    break;
                case 4:
                    achievementId = ACH_LVL5_RUNES;
                    break;
                case 5:
                    achievementId = ACH_LVL6_RUNES;
                    break;
            }
            float percent = Mathf.Min((levelCollected / 8f) * 100f, 100f);

            Social.ReportProgress(achievementId, percent, (bool success) => {
            });
        }
    }
}
