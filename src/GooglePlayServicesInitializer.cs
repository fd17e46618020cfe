using System;
using UnityEngine;

public class GooglePlayServicesInitializer : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives scene loads. It becomes true once authentication answers, whether or
    /// not it succeeded.
    /// </summary>
    public static bool HasAttemptedLogin = false;
    
    public Action<bool> OnLoginAttempted;

	private static bool isInitialized = false;

    // Better to call this when the app starts than when we need it
    // since there can be some latency
	void Start()
	{
		// The static guard makes the platform initialise once per app run, even if this object is
		// created in every scene.
		if( !isInitialized )
		{
			GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
			
			GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
			GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
			GooglePlayGames.PlayGamesPlatform.Activate();
	
			Social.localUser.Authenticate((bool success) => {
		        HasAttemptedLogin = true;
                OnLoginAttempted?.Invoke(success);
		    });
	
			isInitialized = true;
		}
	}
}
