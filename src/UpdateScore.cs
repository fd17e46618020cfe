/*
 * On the results screen, moves the round's pending orbs into the balance and shows them as +N.
 * When they beat the level's best score, it saves the new best and reports it.
 */
using GooglePlayGames;
using ByteSheep.Events;
using UnityEngine;
using UnityEngine.UI;

public class UpdateScore : MonoBehaviour
{
    public Text pendingOrbs;

    [HideInInspector]
    public int orbsWonLastRound;

    public FadePanel panel;

    private void Start()
    {
        PlayerData data = PlayerData.Player;

        orbsWonLastRound = data.pendingOrbs;

        pendingOrbs.text = "+" + data.pendingOrbs;
        // pendingOrbs is zeroed before the round is added, because the TotalOrbs setter saves the
        // total with pendingOrbs in it.
        data.pendingOrbs = 0;
        data.TotalOrbs += orbsWonLastRound;

        LevelStruct level = Levels.Instance.levels[PlayerData.Player.selectedLevel];

        // Only a strictly higher score is stored. The leaderboard report is skipped when no user
        // is signed in, and its result is ignored.
        if ( orbsWonLastRound > PlayerData.Player.GetBestScoreForLevel(PlayerData.Player.selectedLevel) ) {
            PlayerData.Player.SetBestScoreForLevel(PlayerData.Player.selectedLevel, orbsWonLastRound);

            if (Social.localUser.authenticated) {
                Social.ReportScore(orbsWonLastRound, level.leaderboardId, (bool success) => {});
            }
        }
    }
}
