// Stand-in for the Play Games service on a device: sign-in succeeds for a local player; it keeps
// each achievement's highest percent and each leaderboard's best score and prints what it is given.
using System;
using System.Collections.Generic;
using GooglePlayGames.Android;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.Native
{
    public class NativeClient : IPlayGamesClient
    {
        bool signedIn;
        internal readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        internal readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        /// <summary>
        /// Both arguments are ignored and no service is contacted, unlike the plugin's client,
        /// which uses the configuration.
        /// </summary>
        public NativeClient(PlayGamesClientConfiguration configuration, AndroidClient bridge) { }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Debug.Log("play games: signed in as the local player");
            callback(true);
        }

        public bool IsAuthenticated() { return signedIn; }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (signedIn)
            {
                double best;
                achievements[achievementId] = achievements.TryGetValue(achievementId, out best) ? Math.Max(best, progress) : progress;
                Debug.Log("play games: achievement " + achievementId + " " + progress + "%");
            }
            callback(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn)
            {
                long best;
                scores[board] = scores.TryGetValue(board, out best) ? Math.Max(best, score) : score;
                Debug.Log("play games: score " + score + " on " + board);
            }
            callback(signedIn);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("play games: achievements UI");
            foreach (var a in achievements)
                Debug.Log("  " + a.Key + " " + a.Value + "%");
        }
    }
}
