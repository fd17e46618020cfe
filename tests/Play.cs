using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.Native;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes as a player would, through its own commands.</summary>
static class Play
{
    public static void Run(string command) { Program.Run(command); }
    public static void Frames(int n) { Program.Run("frames " + n); }

    /// <summary>A clean save and a new Levels, then the title scene.</summary>
    public static void Fresh()
    {
        PlayerPrefs.DeleteAll();
        if (Levels.Instance)
            Object.Destroy(Levels.Instance.gameObject);
        Program.Run("release");
        Program.Boot();
    }

    /// <summary>Opens the game scene from the title's start button.</summary>
    public static void Game()
    {
        Program.Boot();
        Run("press start");
        Frames(40);
    }

    /// <summary>Opens a scene directly, as a scene load does.</summary>
    public static void Open(string scene)
    {
        SceneManager.LoadScene(scene);
        Frames(2);
    }

    public static T Find<T>() where T : Object { return Object.FindObjectsOfType<T>().FirstOrDefault(); }
    public static T Named<T>(string name) where T : Component { return Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name); }
    public static float Alpha(string image) { return Named<Image>(image).color.a; }


    /// <summary>Holds the finger on the lane at the player's height for n frames.</summary>
    public static void Follow(int n, Action<int> eachFrame = null)
    {
        for (int i = 0; i < n; i++)
        {
            var player = Find<PlayerController>();
            float lane = Program.LaneX(player.transform.position.y);
            Run("touch " + Camera.main.WorldToScreenPoint(new Vector3(lane, 0)).x);
            Frames(1);
            if (eachFrame != null) eachFrame(i);
        }
    }

    /// <summary>A signed-in device client made for one test, set as the active platform until disposed.</summary>
    public static NativeClient Client(bool signedIn, Action body)
    {
        var previous = Social.Active;
        var client = new NativeClient(default(GooglePlayGames.BasicApi.PlayGamesClientConfiguration), null);
        if (signedIn) client.Authenticate(ok => { });
        Social.Active = new PlayGamesPlatform(client);
        try { body(); }
        finally { Social.Active = previous; }
        return client;
    }

    public static string Output(Action body)
    {
        var previous = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { body(); }
        finally { Console.SetOut(previous); }
        return writer.ToString();
    }
}
