using GooglePlayGames.Android;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;
using GooglePlayGames.OurUtils;
using UnityEngine;
using Logger = GooglePlayGames.OurUtils.Logger;

namespace GooglePlayGames
{
    class PlayGamesClientFactory
    {

        /// <summary>
        /// Inside the editor a DummyClient simulates game services without calling external code.
        /// Every other platform, not only Android, gets a NativeClient over an AndroidClient.
        /// </summary>
        internal static IPlayGamesClient GetPlatformPlayGamesClient(PlayGamesClientConfiguration config)
        {
            // If we're in Editor mode, then use the Dummy client (a version of the client API
            // that simulates game services locally without actually invoking any external
            //  code)
            if (Application.isEditor)
            {
                Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
                return new DummyClient();
            }

            Logger.d("Creating Android IPlayGamesClient Client");
            return new NativeClient(config,
                new AndroidClient());
        }
     }
}
