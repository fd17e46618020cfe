// Stand-in for the Google Play Games plugin's platform: Activate takes its client from the game's
// PlayGamesClientFactory and becomes Social.Active, so Social.* reach that client.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        internal static PlayGamesPlatform instance;
        static PlayGamesClientConfiguration configuration;
        internal readonly IPlayGamesClient client;

        internal PlayGamesPlatform(IPlayGamesClient client) { this.client = client; }

        public static bool DebugLogEnabled { get { return OurUtils.Logger.DebugLogEnabled; } set { OurUtils.Logger.DebugLogEnabled = value; } }

        public static void InitializeInstance(PlayGamesClientConfiguration config) { configuration = config; }

        public static PlayGamesPlatform Activate()
        {
            if (instance == null)
                instance = new PlayGamesPlatform(PlayGamesClientFactory.GetPlatformPlayGamesClient(configuration));
            Social.Active = instance;
            return instance;
        }

        /// <summary>
        /// The platform serves as its own local user here; the plugin returns a separate local-user
        /// object.
        /// </summary>
        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return client.IsAuthenticated(); } }
        public void Authenticate(Action<bool> callback) { client.Authenticate(callback); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { client.ReportProgress(achievementID, progress, callback); }
        public void ReportScore(long score, string board, Action<bool> callback) { client.ReportScore(score, board, callback); }
        public void ShowAchievementsUI() { client.ShowAchievementsUI(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }

    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback);
        bool IsAuthenticated();
        void ReportProgress(string achievementId, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
    }

    /// <summary>The editor's local simulation: sign-in and reports answer false.</summary>
    public class DummyClient : IPlayGamesClient
    {
        public void Authenticate(Action<bool> callback) { OurUtils.Logger.d("DummyClient: sign-in is not available in the editor"); callback(false); }
        public bool IsAuthenticated() { return false; }
        public void ReportProgress(string achievementId, double progress, Action<bool> callback) { callback(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
        public void ShowAchievementsUI() { OurUtils.Logger.d("DummyClient: no achievements UI in the editor"); }
    }
}

namespace GooglePlayGames.Android
{
    /// <summary>The device's bridge, which the NativeClient sits on; nothing is called on it here.</summary>
    public class AndroidClient { }
}

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static bool DebugLogEnabled;
        public static void d(string msg) { if (DebugLogEnabled) Debug.Log(" *** [Play Games Plugin] " + msg); }
    }
}
