/*
 * Tests single game parts outside a full play-through. Each test boots the program or opens a
 * scene through the Play helpers, builds or tweaks objects directly, steps frames with Frames, and
 * then checks the result. PlayerPrefs, PlayerData.Player, Levels.Instance, Social.Active,
 * Application.isEditor and the Gizmos lists are static and shared between tests, so tests that
 * change them put them back in finally blocks. These tests depend on running one at a time, which
 * Play's assembly attribute enforces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;
using UnityEngine;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

/// <summary>The jobs that need no whole scene, and the rules they rest on.</summary>
public class PartTests
{
    [Fact]
    public void AChunkBuildsItsSegmentsLineStarsRuneAndGizmos()
    {
        Program.Boot();
        // The stars and collectable are set before Frames(1), and the assertions after it expect
        // every chunk's segments and line to be built by then.
        var chunk = Object.Instantiate(Program.chunks[1], Vector3.zero, Quaternion.identity);
        chunk.stars = StarType.SMALL;
        // This chunk sits at y 20 and is given the rune prefab as its collectable. The later
        // checks show it then gets no Collect children, and that a single CollectableCollect
        // appears at (0, 23).
        var rune = Object.Instantiate(Program.chunks[1], new Vector3(0, 20), Quaternion.identity);
        rune.collectable = Program.runePrefab;
        var single = Object.Instantiate(Program.chunks[2], new Vector3(0, 40), Quaternion.identity);
        Frames(1);

        Assert.Equal(6, chunk.segments.Count);
        var line = chunk.GetComponent<LineRenderer>();
        Assert.Equal(17, line.positionCount);
        Assert.Equal(new Vector3(-4, 6), line.GetPosition(16));
        // Only segments 1 and 3 carry stars, which matches the two Collect children counted next.
        Assert.Equal(new[] { false, true, false, true, false, false }, chunk.segments.Select(s => s.HasStar));
        Assert.Equal(2, chunk.GetComponentsInChildren<Collect>().Length);
        Assert.Empty(rune.GetComponentsInChildren<Collect>());
        Assert.Equal(new Vector3(0, 23), Object.FindObjectsOfType<CollectableCollect>().Single().transform.position);
        // The chunk at y 40 has four segments and five line points, and its last point is (4, 44).
        Assert.Equal(4, single.segments.Count);
        Assert.Equal(5, single.GetComponent<LineRenderer>().positionCount);
        Assert.Equal(new Vector3(4, 44), single.GetComponent<LineRenderer>().GetPosition(4));

        // The Gizmos lists are static and keep growing, so they are cleared first. The counts that
        // follow then cover only the three chunks drawn by this broadcast.
        Gizmos.lines.Clear();
        Gizmos.spheres.Clear();
        Engine.Broadcast("OnDrawGizmos");
        Assert.Equal(16, Gizmos.lines.Count);
        Assert.Equal(7, Gizmos.spheres.Count);
        Assert.Equal(new Vector3(4, 2), Gizmos.spheres[0]);
    }

    [Fact]
    public void PlayGamesSignsInOnceThroughTheFactorysClient()
    {
        Program.Boot();
        var platform = PlayGamesPlatform.instance;
        Assert.IsType<NativeClient>(platform.client);
        Assert.Same(platform, Social.Active);
        Assert.True(GooglePlayServicesInitializer.HasAttemptedLogin);
        Assert.True(Social.localUser.authenticated);
        // Boot has already run once above, so a second call must not sign in again.
        Assert.DoesNotContain("signed in", Output(Program.Boot));

        // Application.isEditor is static, and it is reset in finally so later tests do not get a
        // DummyClient.
        Application.isEditor = true;
        try { Assert.IsType<DummyClient>(PlayGamesClientFactory.GetPlatformPlayGamesClient(new PlayGamesClientConfiguration())); }
        finally { Application.isEditor = false; }
    }

    /// <summary>
    /// PlayerData's non-public constructor is called through Activator, so a fresh instance reads
    /// the save again instead of reusing PlayerData.Player.
    /// </summary>
    static PlayerData NewStart() { return (PlayerData)Activator.CreateInstance(typeof(PlayerData), true); }

    [Fact]
    public void ProgressIsSavedAndReadBackAndLevelsApplyIt()
    {
        PlayerPrefs.DeleteAll();
        var data = PlayerData.Player;
        // The handlers are detached so saving here does not reach other objects. They are put back
        // at the end of the test.
        var subscribers = data.CollectableCollected;
        data.CollectableCollected = null;
        int pending = data.pendingOrbs;
        data.pendingOrbs = 2;
        // The saved balance includes the pending orbs: 40 plus 2 is stored as 42. Then pendingOrbs
        // is restored.
        data.TotalOrbs = 40;
        data.pendingOrbs = pending;
        Assert.Equal("42", StringCipher.Decrypt(PlayerPrefs.GetString("currency"), "currency"));
        Assert.Equal(42, NewStart().TotalOrbs);
        // Level 0 counts as unlocked even when its stored flag is 0.
        PlayerPrefs.SetInt("is-level-unlocked-0", 0);
        Assert.True(data.GetIsLevelUnLocked(0));
        Assert.False(data.GetIsLevelUnLocked(1));
        data.SetIsLevelUnLocked(1, true);
        data.SetBestScoreForLevel(1, 9);
        data.SetCollectableCollected(1, 3);
        Assert.Equal(9, data.GetBestScoreForLevel(1));

        if (Levels.Instance)
            Object.Destroy(Levels.Instance.gameObject);
        Open("empty");
        var owner = new GameObject("levels");
        // The owner stays inactive so the levels list is filled before Levels wakes up on
        // SetActive(true).
        owner.SetActive(false);
        var levels = owner.AddComponent<Levels>();
        levels.levels = Enumerable.Range(0, 3).Select(i => new LevelStruct { collectables = Enumerable.Range(0, 4).Select(j => new Collectable()).ToList() }).ToList();
        try
        {
            owner.SetActive(true);
            // Level 1 is unlocked by the earlier SetIsLevelUnLocked(1, true), while level 2 stays
            // locked.
            Assert.Equal(new[] { false, false, true }, levels.levels.Select(l => l.isLocked));
            Assert.Equal(new[] { false, false, false, true }, levels.levels[1].collectables.Select(c => c.IsCollected));
            // Each collectable gets its level and id from its position, so index 3 of level 1 is
            // the one that SetCollectableCollected(1, 3) marked.
            Assert.Equal(1, levels.levels[1].collectables[3].level);
            Assert.Equal(3, levels.levels[1].collectables[3].id);
            // A save made after activation still reaches the live Levels.
            data.SetCollectableCollected(2, 0);
            Assert.True(levels.levels[2].collectables[0].IsCollected);
        }
        finally
        {
            data.CollectableCollected = subscribers;
            Object.Destroy(owner);
            Frames(1);
        }
    }

    [Fact]
    public void DamagedSaveResetsTheBalanceAndEachEncryptionDiffers()
    {
        // A stored value that does not decrypt resets the balance to 0.
        PlayerPrefs.SetString("currency", "damaged");
        Assert.Equal(0, NewStart().TotalOrbs);
        // The same text and key give different ciphertexts each time, yet both decrypt to the same
        // text.
        string once = StringCipher.Encrypt("17", "currency"), again = StringCipher.Encrypt("17", "currency");
        Assert.NotEqual(once, again);
        Assert.Equal("17", StringCipher.Decrypt(again, "currency"));
    }

    [Fact]
    public void TimeKeeperColoursMaterialsCyclesPulsesAndRestores()
    {
        Program.Boot();
        Open("empty");
        var level = Levels.Instance.levels[0];
        var lines = new Material();
        var text = new Material();
        var background = new Material { color = new Color(0, 0, 0) };
        var owner = new GameObject("time keeper");
        // The keeper's fields are set while the owner is inactive, before the component activates.
        owner.SetActive(false);
        owner.AddComponent<AudioSource>();
        var keeper = owner.AddComponent<TimeKeeper>();
        keeper.lines = lines;
        keeper.text = text;
        keeper.background = background;
        keeper.foregroundFadeDuration = 1;
        keeper.musicTracks = new List<AudioClip> { new AudioClip() };
        owner.SetActive(true);
        var line = owner.AddComponent<LineRenderer>();
        keeper.RegisterLine(line);

        Color first = lines.color;
        Assert.Contains(first, level.foregroundColours);
        Assert.Equal(first, text.color);
        Assert.Equal(level.backgroundColour, background.color);
        Frames(62);
        // After 62 frames the line colour must be within 0.1, summed over r, g and b, of some
        // other foreground colour.
        Assert.Contains(level.foregroundColours, c => !c.Equals(first) && Math.Abs(c.r - lines.color.r) + Math.Abs(c.g - lines.color.g) + Math.Abs(c.b - lines.color.b) < 0.1f);
        Assert.Equal(keeper.pulseWidth, line.startWidth);
        Assert.True(owner.GetComponent<AudioSource>().isPlaying);
        // After a copy of the keeper is made and a frame runs, the background must still show the
        // level colour.
        Object.Instantiate(owner, Vector3.zero, Quaternion.identity);
        Frames(1);
        Assert.Equal(level.backgroundColour, background.color);
        // Deactivating the keeper puts the lines back to white and the background back to its
        // starting black.
        owner.SetActive(false);
        Assert.Equal(new Color(1, 1, 1), lines.color);
        Assert.Equal(new Color(0, 0, 0), background.color);
        Object.Destroy(owner);
        Frames(1);
    }

    [Fact]
    public void DisplayHelpersScaleSortAndDestroy()
    {
        Open("empty");
        var camera = new GameObject("camera").AddComponent<Camera>();
        camera.orthographicSize = 8;
        var background = new GameObject("background");
        background.AddComponent<SpriteRenderer>().sprite = new Sprite { size = new Vector2(2, 1) };
        background.AddComponent<ScaleToScreen>();
        var line = new GameObject("line").AddComponent<LineRenderer>();
        line.gameObject.AddComponent<SetLineRendererSortingOrder>().SortingOrder = 3;
        var trail = new GameObject("trail").AddComponent<TrailRenderer>();
        trail.gameObject.AddComponent<SetTrailRendererSortingOrder>().SortingOrder = 4;
        var effect = new GameObject("effect");
        effect.AddComponent<DestroyAfterTime>().timeTillDestroy = 0.5f;
        Frames(1);
        // The width of 4.5 follows from the camera's orthographic size of 8 and the 2 by 1 sprite.
        Assert.Equal(4.5f, background.transform.localScale.x, 3);
        Assert.Equal(3, line.sortingOrder);
        Assert.Equal(4, trail.sortingOrder);
        // The two checks fall on either side of the 0.5 second timer.
        Frames(25);
        Assert.True(effect != null);
        Frames(10);
        Assert.True(effect == null);
        // Reopening the empty scene clears this test's objects.
        Open("empty");
    }
}
