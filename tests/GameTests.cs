/*
 * Plays the example game as a player would and checks what shows on screen, what is saved in
 * PlayerPrefs and what the social client receives. Tests start with Game, Program.Boot or Fresh
 * from Play, give input and button presses as text commands to Run, and step frames with Frames or
 * Follow. They then look objects up by type with Find or by name with Named. Client runs an action
 * against a signed-in or signed-out client and returns that client for checking.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>The jobs through the example's scenes, as a player meets them.</summary>
public class GameTests
{
    /// <summary>
    /// Camera height in world units, compared across frames to see the camera climb or stop.
    /// </summary>
    static float CameraY { get { return Camera.main.transform.position.y; } }

    [Fact]
    public void FirstTouchStartsTheRunAndTheCameraClimbsFaster()
    {
        Game();
        Frames(30);
        // No touch yet, so 30 frames leave the camera at 0.
        Assert.Equal(0, CameraY);
        Run("touch 540");
        Frames(60);
        float first = CameraY;
        Frames(60);
        // More than 1.9 units in the first 60 frames and more again in the next 60 means the
        // camera speeds up.
        Assert.True(first > 1.9f && CameraY - first > first);
        Run("release");
    }

    [Fact]
    public void PlayerFollowsTouchAndMouseWithItsSpriteAndHeading()
    {
        Game();
        var player = Find<PlayerController>();
        var sprite = player.GetComponent<SpriteRenderer>();
        Assert.Equal("stopped", sprite.sprite.name);
        player.smoothing = false;
        Run("touch 1020");
        Frames(1);
        // 1020 and 60 lie 480 pixels either side of the 540 centre of the 1080-wide screen and map
        // to +4 and -4.
        Assert.Equal(4, player.transform.position.x, 3);
        Assert.Equal("moving", sprite.sprite.name);
        Assert.True(player.transform.up.x > 0.1f);
        Run("release");
        Frames(1);
        Assert.Equal("stopped", sprite.sprite.name);

        player.smoothing = true;
        Run("mouse 60");
        Frames(1);
        // With smoothing on, one frame covers a quarter of the 8-unit gap from 4 to -4, reaching
        // 2; 60 frames later the player rests at -4.
        Assert.Equal(2, player.transform.position.x, 3);
        Frames(60);
        Assert.Equal(-4, player.transform.position.x, 2);
        Run("release");
    }

    [Fact]
    public void ChunksJoinLanesFitTheLevelCoverTheScreenAndCarryStarsAndTheRune()
    {
        Fresh();
        Run("seed 3");
        Game();
        // Reversed here and put back at the end, since Levels.Instance is shared by the tests.
        Levels.Instance.levels[0].styles.Reverse();
        Find<PlayerController>().smoothing = false;
        var seen = new List<SegmentSpawner>();
        Follow(3000, i => {
            var live = Object.FindObjectsOfType<SegmentSpawner>().OrderBy(c => c.transform.position.y).ToList();
            // A chunk spans y to y + SegmentCount: the highest must reach the screen top, and the
            // lowest must not lie wholly below the screen bottom.
            Assert.True(live.Last().transform.position.y + live.Last().SegmentCount >= Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y);
            Assert.True(live[0].transform.position.y + live[0].SegmentCount >= Camera.main.ScreenToWorldPoint(Vector3.zero).y);
            seen.AddRange(live.Where(c => !seen.Contains(c)));
        });
        Run("release");
        Assert.True(Find<PlayerController>() != null);
        var level = Levels.Instance.levels[0];
        // From the second chunk on, each start equals the previous chunk's end, and each style and
        // difficulty fits level 0.
        for (int i = 1; i < seen.Count; i++)
        {
            Assert.Equal(seen[i - 1].end, seen[i].start);
            Assert.Contains(seen[i].style, level.styles);
            Assert.True(seen[i].difficulty <= level.difficulty);
        }
        // Chunks two to six share one style, and the seventh differs.
        Assert.Single(seen.Skip(1).Take(5).Select(c => c.style).Distinct());
        Assert.NotEqual(seen[5].style, seen[6].style);
        // Each chunk after the first becomes R for a collectable, else n, s or b for stars 0, 1 or
        // 2; the rune comes no earlier than the 16th letter.
        string stars = string.Concat(seen.Skip(1).Select(c => c.collectable != null ? 'R' : "nsb"[(int)c.stars]));
        Assert.StartsWith("nsnsnsnsnsnsnsnbbbb", stars);
        Assert.True(stars.IndexOf('R') >= 15, stars);
        level.styles.Reverse();
    }

    [Fact]
    public void StrikesShowOnTheIndicatorAndThreeMissesEndTheRun()
    {
        Fresh();
        Game();
        Find<PlayerController>().smoothing = false;
        var stable = new List<float> { Alpha("damage") };
        float last = -1;
        // Keeps an alpha only when it repeats on two frames running and differs from the last kept
        // one, which drops the fade steps in between.
        System.Action<int> sample = i => {
            float a = Alpha("damage");
            if (a == last && a != stable.Last()) stable.Add(a);
            last = a;
        };
        Follow(60, sample);
        Run("touch -5000");
        // Waits at most 300 frames for the indicator to leave 0.
        for (int i = 0; stable.Last() == 0 && i < 300; i++) { Frames(1); sample(i); }
        Follow(120, sample);
        Run("touch -5000");
        for (int i = 0; Find<PlayerController>() != null && i < 600; i++) { Frames(1); sample(i); }
        float stoppedAt = CameraY;
        for (int i = 0; i < 20; i++) { Frames(1); sample(i); }
        Run("release");
        // The held levels are 0, a first strike at 0.2 that fades back to 0, then 0.2, 0.5 and 1.
        Assert.Equal(new[] { 0f, 0.2f, 0f, 0.2f, 0.5f, 1f }, stable);
        Assert.Equal(stoppedAt, CameraY);
        Assert.True(Find<PlayerController>() == null);
        Assert.All(Object.FindObjectsOfType<SegmentMutator>(), s => Assert.True(s.GetComponent<Collider2D>() == null));
        Assert.NotNull(Named<DestroyAfterTime>("death effect"));
        // 60 frames on, the spawner remains; 50 frames after that, an UpdateScore exists.
        Frames(60);
        Assert.NotNull(Find<ChunkSpawner>());
        Frames(50);
        Assert.NotNull(Find<UpdateScore>());
    }

    [Fact]
    public void AnOrbPickedUpScoresAndGoes()
    {
        Game();
        var player = Find<PlayerController>();
        int pending = PlayerData.Player.pendingOrbs;
        // A star placed on the player is taken within one frame: it is destroyed, x1 is shown and
        // one more orb is pending.
        var star = Object.Instantiate(Program.starPrefab, player.transform.position, Quaternion.identity);
        Frames(1);
        Assert.True(star == null);
        Assert.Equal("x1", Named<Text>("score").text);
        Assert.Equal(pending + 1, PlayerData.Player.pendingOrbs);
        var sound = player.GetComponent<AudioSource>();
        Assert.Equal("pickup", sound.clip.name);
        Assert.True(sound.isPlaying);
        Assert.NotNull(Named<DestroyAfterTime>("pickup effect"));
    }

    [Fact]
    public void ARunePickedUpIsSavedShownCountedAndReported()
    {
        Fresh();
        Game();
        var rune = Program.runePrefab.GetComponent<CollectableCollect>().collectable;
        System.Action pickUp = () => {
            Object.Instantiate(Program.runePrefab, Find<PlayerController>().transform.position, Quaternion.identity);
            Frames(1);
        };
        // Signed in, progress goes in percent: 100 for one rune, 1 of 5 is 20, and 1 of 8 for
        // level 1 is 12.5.
        var client = Client(true, pickUp);
        Assert.True(PlayerData.Player.GetIsCollectableCollected(0, rune.id));
        Assert.True(Levels.Instance.levels[0].collectables[rune.id].IsCollected);
        Assert.Same(rune.Icon, Named<Image>("rune").sprite);
        Assert.Equal(1, Alpha("rune"));
        Assert.Equal("rune", Find<PlayerController>().GetComponent<AudioSource>().clip.name);
        Assert.Equal(1, PlayerPrefs.GetInt("totalRunes"));
        Assert.Equal(1, PlayerPrefs.GetInt("runes_level_0"));
        Assert.Equal(100, client.achievements["YOUR_ACHIEVEMENT_ID_1_RUNE"]);
        Assert.Equal(20, client.achievements["YOUR_ACHIEVEMENT_ID_5_RUNES"], 3);
        Assert.Equal(12.5, client.achievements["YOUR_ACHIEVEMENT_ID_LVL1_RUNES"], 3);

        // Signed out, the total still rises to 2, but the level count stays at 8 and nothing is
        // reported.
        PlayerPrefs.SetInt("runes_level_0", 8);
        var signedOut = Client(false, pickUp);
        Assert.Equal(2, PlayerPrefs.GetInt("totalRunes"));
        Assert.Equal(8, PlayerPrefs.GetInt("runes_level_0"));
        Assert.Empty(signedOut.achievements);
    }

    [Fact]
    public void ResultsAddTheRoundAndKeepTheBestScore()
    {
        Fresh();
        int balance = PlayerData.Player.TotalOrbs;
        var client = Client(true, () => { PlayerData.Player.pendingOrbs = 5; Open("results"); });
        Assert.Equal("+5", Named<Text>("orbs").text);
        Assert.Equal(balance + 5, PlayerData.Player.TotalOrbs);
        // The balance is saved encrypted under currency, and level index 0 reports to
        // leaderboard_level_1.
        Assert.Equal((balance + 5).ToString(), StringCipher.Decrypt(PlayerPrefs.GetString("currency"), "currency"));
        Assert.Equal(5, PlayerData.Player.GetBestScoreForLevel(0));
        Assert.Equal(5, client.scores["leaderboard_level_1"]);

        // A lower score of 3 keeps the best at 5 and reports nothing.
        var lower = Client(true, () => { PlayerData.Player.pendingOrbs = 3; Open("results"); });
        Assert.Equal(5, PlayerData.Player.GetBestScoreForLevel(0));
        Assert.Empty(lower.scores);
    }

    [Fact]
    public void AFinishedAdAddsThirtyPercentOnceAndASkippedOneNothing()
    {
        Program.Boot();
        PlayerData.Player.pendingOrbs = 17;
        Open("results");
        int balance = PlayerData.Player.TotalOrbs;
        // 30% of 17 is 5.1, so a finished ad adds 5 and removes the button.
        Run("press bonus");
        Assert.Equal(balance + 5, PlayerData.Player.TotalOrbs);
        Assert.Equal("+5", Named<Text>("bonus text").text);
        Assert.Null(Named<Button>("bonus"));

        PlayerData.Player.pendingOrbs = 17;
        Open("results");
        balance = PlayerData.Player.TotalOrbs;
        // Applies to this ad only, since the stub goes back to Finished after each one.
        Advertisement.nextResult = ShowResult.Skipped;
        Run("press bonus");
        Assert.Equal(balance, PlayerData.Player.TotalOrbs);
        Assert.NotNull(Named<Button>("bonus"));
        Assert.Null(Named<Text>("bonus text"));
    }

    [Fact]
    public void TheBalanceTextFollowsTheTotal()
    {
        Program.Boot();
        Assert.Equal(PlayerData.Player.TotalOrbs.ToString(), Named<Text>("balance").text);
        PlayerData.Player.TotalOrbs += 7;
        Assert.Equal(PlayerData.Player.TotalOrbs.ToString(), Named<Text>("balance").text);
    }

    [Fact]
    public void CollectedRunesShowBrighterAndTheNewOnePulsesOnce()
    {
        Fresh();
        // Rune id 2 appears as rune 3, collected and marked newest; a second boot stops the pulse.
        PlayerData.Player.SetCollectableCollected(0, 2);
        PlayerData.Player.collectedCollectableId = 2;
        Program.Boot();
        Assert.Equal(0.8f, Alpha("rune 3"));
        Assert.Equal(0.1f, Alpha("rune 1"));
        Assert.True(Named<Animator>("rune 3").GetBool("ShouldPulse"));
        Program.Boot();
        Assert.False(Named<Animator>("rune 3").GetBool("ShouldPulse"));
    }

    [Fact]
    public void TheAchievementsButtonOpensTheUiSigningInFirst()
    {
        Program.Boot();
        string shown = null;
        // Signed in, the press opens the UI; signed out, it first signs the client in.
        Client(true, () => shown = Output(() => Run("press achievements")));
        Assert.Contains("achievements UI", shown);
        var client = Client(false, () => shown = Output(() => Run("press achievements")));
        Assert.True(client.IsAuthenticated());
        Assert.Contains("achievements UI", shown);
    }

    [Fact]
    public void ScenesChangeWithFadesAndButtons()
    {
        Program.Boot();
        Run("press start");
        Frames(15);
        // 15 frames after start, the fade is partway; by frame 40 the game scene is up.
        Assert.InRange(Alpha("fade"), 0.3f, 0.9f);
        Frames(25);
        Assert.NotNull(Find<ChunkSpawner>());
        Open("results");
        Run("press home");
        // home takes up to 40 frames, while again and back switch scenes within one.
        Frames(40);
        Assert.NotNull(Find<GooglePlayServicesInitializer>());
        Open("results");
        Run("press again");
        Frames(1);
        Assert.NotNull(Find<ChunkSpawner>());
        Open("results");
        Run("press back");
        Frames(1);
        Assert.NotNull(Find<GooglePlayServicesInitializer>());
    }
}
