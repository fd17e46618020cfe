// The Unity player's part, and no more: it keeps the shared assets (materials, blank sprites and
// clips, prefabs as inactive GameObjects), builds the objects and Inspector values of the scenes
// "title", "game" and "results" as each loads, and runs frames from commands typed on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SegmentSpawner;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Program
{
    /// <summary>
    /// Each Engine.Frame call advances game time by this step, so "frames 60" moves the game on by
    /// one second.
    /// </summary>
    public const float FrameTime = 1f / 60;

    /// <summary>
    /// Shared assets, made once by MakeAssets and handed to scene objects by the Build methods;
    /// lineMaterial also tells Boot whether they exist yet.
    /// </summary>
    static Material lineMaterial, textMaterial, backgroundMaterial;
    static Sprite blank, moving, stopped;
    static List<Sprite> runeIcons;
    static List<AudioClip> music;
    static AudioClip pickupSound, runeSound;
    /// <summary>
    /// Made by Prefab, so they stay inactive and survive scene loads; startChunk and chunks are the
    /// chunk prefabs handed to each game scene's ChunkSpawner.
    /// </summary>
    public static GameObject segmentPrefab, starPrefab, runePrefab, pickupEffect, deathEffect;
    public static SegmentSpawner startChunk;
    public static List<SegmentSpawner> chunks;

    /// <summary>
    /// Runs one command per line of standard input until the input ends, then sends
    /// OnApplicationQuit to every live script.
    /// </summary>
    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
            Run(line);
        Engine.Broadcast("OnApplicationQuit");
    }

    /// <summary>Makes the shared assets once, then opens the title scene and runs its first frame.</summary>
    public static void Boot()
    {
        // Only the first Boot makes assets; a second MakeAssets would also add Build to
        // sceneLoaded again and build every scene twice.
        if (lineMaterial == null)
            MakeAssets();
        SceneManager.LoadScene("title");
        // Engine.Frame loads a pending scene only at the end of a frame and sends Start at the
        // beginning of one, so the second frame is the first in which the title's scripts run
        // Start and Update.
        Engine.Frame(FrameTime);
        Engine.Frame(FrameTime);
    }

    public static void Run(string command)
    {
        // Splits into at most two parts, the command word and the rest: "press play again" gives
        // "press" and "play again", and a blank line gives one empty word that falls to the empty
        // case.
        string[] words = command.Trim().Split(new[] { ' ' }, 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "frames":
                // Counts down from N, so zero or a negative N runs no frame.
                for (int i = int.Parse(arg); i > 0; i--)
                    Engine.Frame(FrameTime);
                break;
            case "touch":
                // One touch at the given screen x with y 0; it stays until release replaces it
                // with no touches.
                Input.touches = new[] { new Touch { position = new Vector2(float.Parse(arg), 0) } };
                break;
            case "mouse":
                // Like touch, only x comes from the argument, with y 0.
                Input.mousePosition = new Vector3(float.Parse(arg), 0);
                Input.SetMouse(true);
                break;
            case "release":
                Input.touches = new Touch[0];
                Input.SetMouse(false);
                break;
            case "press":
                // FindObjectsOfType skips inactive objects, so only a button in the current
                // scene's live objects is found; a component's name is its object's name, so NAME
                // is the name given to Press, and the first match wins.
                Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == arg);
                if (button == null)
                    Console.WriteLine("no button " + arg);
                else
                    button.onClick.Invoke();
                break;
            case "seed":
                Random.InitState(int.Parse(arg));
                break;
            case "show":
                Show();
                break;
            case "":
                break;
            default:
                Console.WriteLine("commands: frames N, touch X, mouse X, release, press NAME, seed N, show");
                break;
        }
    }

    /// <summary>What a person would see: the texts, the images' alpha, and where the player and the lane are.</summary>
    static void Show()
    {
        // Objects come in creation order, so each scene's lines keep the order in which the Build
        // methods make them.
        foreach (var text in Object.FindObjectsOfType<Text>())
            Console.WriteLine("text " + text.name + ": " + text.text);
        foreach (var image in Object.FindObjectsOfType<Image>())
            Console.WriteLine("image " + image.name + ": alpha " + image.color.a.ToString("0.00"));
        // Only the game scene has a player, so this line is left out elsewhere.
        var player = Object.FindObjectsOfType<PlayerController>().FirstOrDefault();
        if (player != null)
            Console.WriteLine("player x: " + ScreenX(player.transform.position.x) + ", lane x: " + ScreenX(LaneX(player.transform.position.y)));
    }

    static string ScreenX(float worldX)
    {
        // NaN, as LaneX gives where no chunk covers the height, prints as none; other values are
        // projected through the main camera and rounded, with Math.Round sending a half to the
        // even neighbour (2.5 prints 2).
        return float.IsNaN(worldX) ? "none" : Math.Round(Camera.main.WorldToScreenPoint(new Vector3(worldX, 0)).x).ToString();
    }

    /// <summary>The x of the drawn path at the given height, or NaN where no chunk is.</summary>
    public static float LaneX(float y)
    {
        // Takes the first rising segment of any chunk's line that spans y, searching chunks in
        // creation order.
        foreach (var line in Object.FindObjectsOfType<SegmentSpawner>().Select(s => s.GetComponent<LineRenderer>()))
            for (int i = 0; i + 1 < line.positionCount; i++)
            {
                Vector3 a = line.GetPosition(i), b = line.GetPosition(i + 1);
                // b.y > a.y keeps the division below from being by zero and skips falling
                // segments.
                if (a.y <= y && y <= b.y && b.y > a.y)
                    return a.x + (b.x - a.x) * (y - a.y) / (b.y - a.y);
            }
        return float.NaN;
    }

    static void MakeAssets()
    {
        lineMaterial = new Material { name = "lines" };
        textMaterial = new Material { name = "text" };
        backgroundMaterial = new Material { name = "background" };
        blank = new Sprite { name = "blank" };
        moving = new Sprite { name = "moving" };
        stopped = new Sprite { name = "stopped" };
        // Eight rune sprites, "rune 1" to "rune 8"; their count sets the number of rune images and
        // level collectables built later.
        runeIcons = Enumerable.Range(1, 8).Select(i => new Sprite { name = "rune " + i }).ToList();
        music = new List<AudioClip> { new AudioClip { name = "track 1" }, new AudioClip { name = "track 2" } };
        pickupSound = new AudioClip { name = "pickup" };
        runeSound = new AudioClip { name = "rune" };

        pickupEffect = Prefab("pickup effect", "Untagged");
        pickupEffect.AddComponent<DestroyAfterTime>().timeTillDestroy = 0.5f;
        deathEffect = Prefab("death effect", "Untagged");
        deathEffect.AddComponent<DestroyAfterTime>().timeTillDestroy = 1.5f;
        segmentPrefab = Prefab("segment", "Lane");
        segmentPrefab.AddComponent<SegmentMutator>();
        // Triggers so that the engine's overlap test reports them; the player's Rigidbody2D
        // supplies the body that test requires of one side.
        Trigger(segmentPrefab, 0.3f, 1);
        starPrefab = Prefab("star", "Pickup");
        starPrefab.AddComponent<Collect>().pickupEffect = pickupEffect;
        Trigger(starPrefab, 0.5f, 0.5f);
        runePrefab = Prefab("rune", "Collectable");
        runePrefab.AddComponent<Collect>().pickupEffect = pickupEffect;
        runePrefab.AddComponent<CollectableCollect>();
        Trigger(runePrefab, 0.5f, 0.5f);
        // The icon is a child of the rune prefab, so every rune copy carries its own
        // SpriteRenderer; it gets no Awake while the prefab is inactive.
        Make("icon", runePrefab).AddComponent<SpriteRenderer>();

        // The start chunk has no points: an empty string splits to no entries.
        startChunk = Chunk(Style.NONE, Difficulty.EASY, Lane.MIDDLE, Lane.MIDDLE, "");
        // "4s 0b -4s", for example, becomes three points with x 4, 0 and -4 and stars SMALL, BIG,
        // SMALL.
        chunks = new List<SegmentSpawner>
        {
            Chunk(Style.SLOPE, Difficulty.EASY, Lane.LEFT, Lane.RIGHT, "0s 4b"),
            Chunk(Style.SLOPE, Difficulty.EASY, Lane.MIDDLE, Lane.LEFT, "4s 0b -4s"),
            Chunk(Style.SLOPE, Difficulty.EASY, Lane.MIDDLE, Lane.RIGHT, "4s"),
            Chunk(Style.SLOPE, Difficulty.MEDIUM, Lane.RIGHT, Lane.MIDDLE, "0b -4s 0s"),
            Chunk(Style.ZIGZAG, Difficulty.EASY, Lane.LEFT, Lane.MIDDLE, "4s -4b 0s"),
            Chunk(Style.ZIGZAG, Difficulty.MEDIUM, Lane.MIDDLE, Lane.RIGHT, "-4s 4b"),
            Chunk(Style.ZIGZAG, Difficulty.EASY, Lane.RIGHT, Lane.LEFT, "0s 4b -4s"),
            Chunk(Style.SLOPE, Difficulty.HARD, Lane.MIDDLE, Lane.MIDDLE, "-4b 4b 0b"),
            Chunk(Style.NONE, Difficulty.EASY, Lane.LEFT, Lane.LEFT, "0s -4s"),
        };
        // Subscribed once, after every asset it uses exists, so each later load builds its scene
        // from these.
        SceneManager.sceneLoaded += Build;
    }

    static GameObject Prefab(string name, string tag)
    {
        // Inactive right after creation, so none of the scripts added next receive Awake or
        // Update, and FindObjectsOfType never returns the prefab itself.
        var prefab = new GameObject(name) { tag = tag };
        prefab.SetActive(false);
        // Keeps the prefab through scene loads, which remove every other root object.
        Object.DontDestroyOnLoad(prefab);
        return prefab;
    }

    static void Trigger(GameObject owner, float width, float height)
    {
        var collider = owner.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = true;
    }

    /// <summary>A chunk prefab; points are "x" and a star tier letter (n, s, b), e.g. "0s 4b".</summary>
    static SegmentSpawner Chunk(Style style, Difficulty difficulty, Lane start, Lane end, string points)
    {
        // Named from the enums, e.g. "chunk SLOPE LEFT-RIGHT".
        var chunk = Prefab("chunk " + style + " " + start + "-" + end, "Untagged").AddComponent<SegmentSpawner>();
        chunk.style = style;
        chunk.difficulty = difficulty;
        chunk.start = start;
        chunk.end = end;
        chunk.segmentPrefab = segmentPrefab;
        chunk.lineMaterial = lineMaterial;
        chunk.starPrefab = starPrefab;
        chunk.pointData = points.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(p => new SegmentInfo { x = float.Parse(p.Substring(0, p.Length - 1)), star = (StarType)"nsb".IndexOf(p[p.Length - 1]) }).ToList();
        return chunk;
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        var made = new GameObject(name);
        if (parent != null)
            made.transform.parent = parent.transform;
        return made;
    }

    static Text Label(string name, GameObject parent = null)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    static Image Picture(string name, float alpha)
    {
        var image = Make(name).AddComponent<Image>();
        // White with the given alpha; 0 hides an image until something fades it in.
        image.color = new Color(1, 1, 1, alpha);
        return image;
    }

    static Button Press(string name, UnityAction onClick)
    {
        var button = Make(name).AddComponent<Button>();
        // A null action adds no listener; the achievements and bonus buttons are built this way.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Runs inside the engine's scene load, which holds back Awake until this returns, so every
    /// field set after AddComponent below is in place when the scripts wake.
    /// </summary>
    static void Build(Scene scene, LoadSceneMode mode)
    {
        // Every load prints its name, even one with nothing to build.
        Console.WriteLine("scene: " + scene.name);
        if (scene.name == "title")
            BuildTitle();
        else if (scene.name == "game")
            BuildGame();
        else if (scene.name == "results")
            BuildResults();
    }

    static AudioSource MakeTimeKeeper()
    {
        var music = Make("time keeper").AddComponent<AudioSource>();
        var keeper = music.gameObject.AddComponent<TimeKeeper>();
        keeper.lines = lineMaterial;
        keeper.text = textMaterial;
        keeper.background = backgroundMaterial;
        keeper.foregroundFadeDuration = 3;
        // Program.music is the static list of tracks; the local music here is the new AudioSource.
        keeper.musicTracks = Program.music;
        return music;
    }

    static SceneChanger MakeSceneChanger(AudioSource music)
    {
        var changer = Make("scene changer").AddComponent<SceneChanger>();
        // The fade image starts transparent; FadePanel.FadeIn raises it to opaque.
        changer.fadePanel = Picture("fade", 0).gameObject.AddComponent<FadePanel>();
        changer.backgroundMusic = music;
        return changer;
    }

    static void MakeBalanceAndRunes()
    {
        var balance = Label("balance");
        // The label's CurrencyBalance points back at the same Text.
        balance.gameObject.AddComponent<CurrencyBalance>().currencyBalanceText = balance;
        // One image per rune icon, eight in all, named "rune 1" to "rune 8", each opaque with an
        // Animator.
        Make("runes").AddComponent<DisplayCollectables>().collectables = runeIcons.Select((icon, i) => {
            var image = Picture("rune " + (i + 1), 1);
            image.gameObject.AddComponent<Animator>();
            return image;
        }).ToList();
    }

    static void BuildTitle()
    {
        // A single level, whose collectables are one per rune icon.
        Make("levels").AddComponent<Levels>().levels = new List<LevelStruct> { new LevelStruct {
            foregroundColours = new List<Color> { new Color(1, 0.3f, 0.3f), new Color(0.3f, 1, 0.5f), new Color(0.3f, 0.6f, 1) },
            backgroundColour = new Color(0.1f, 0.1f, 0.15f),
            startSpeed = 2,
            leaderboardId = "leaderboard_level_1",
            styles = new List<Style> { Style.SLOPE, Style.ZIGZAG },
            difficulty = Difficulty.MEDIUM,
            collectables = runeIcons.Select(icon => new Collectable { Icon = icon }).ToList(),
        } };
        Make("play games").AddComponent<GooglePlayServicesInitializer>();
        var music = MakeTimeKeeper();
        MakeBalanceAndRunes();
        Press("achievements", null).gameObject.AddComponent<AchievementButton>();
        // The start button calls the scene changer, which holds this scene's music source.
        Press("start", MakeSceneChanger(music).OnStartGameClicked);
    }

    static void BuildGame()
    {
        var music = MakeTimeKeeper();
        var camera = Make("Main Camera").AddComponent<Camera>();
        // Orthographic size 8 shows 16 world units from bottom to top; the camera sits 10 units
        // behind the z 0 plane where the player ends up.
        camera.orthographicSize = 8;
        camera.transform.position = new Vector3(0, 0, -10);

        var player = Make("player", camera.gameObject).AddComponent<PlayerController>();
        // Parenting kept the player at the world origin, giving local (0, 0, 10); this local (0,
        // -1, 10) puts it at world (0, -1, 0), and as a child it moves with the camera.
        player.transform.localPosition = new Vector3(0, -1, 10);
        player.smoothing = true;
        player.movingSprite = moving;
        player.stoppedSprite = stopped;
        player.deathEffect = deathEffect;
        player.pickupSound = pickupSound;
        player.collectableSound = runeSound;
        player.gameObject.AddComponent<SpriteRenderer>();
        player.gameObject.AddComponent<AudioSource>();
        // The player's box together with a Rigidbody2D is what lets its overlaps with the trigger
        // prefabs register.
        player.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<PlayerAnimateWithMovement>();
        var line = Make("line", player.gameObject);
        line.AddComponent<LineRenderer>();
        line.AddComponent<SetLineRendererSortingOrder>().SortingOrder = 2;
        var trail = Make("trail", player.gameObject);
        trail.AddComponent<TrailRenderer>();
        trail.AddComponent<SetTrailRendererSortingOrder>().SortingOrder = 1;

        var score = Make("score keeper").AddComponent<ScoreKeeper>();
        score.scoreCounter = Label("score");
        // Starts at "x0" before any score.
        score.scoreCounter.text = "x0";
        score.collectableIndicator = Picture("rune", 0);

        var runner = Make("runner").AddComponent<GameRunner>();
        runner.camera = camera;
        runner.acceleration = 0.1f;
        var spawner = runner.gameObject.AddComponent<ChunkSpawner>();
        spawner.startPosition = Make("start position").transform;
        // World y -1.25, a quarter unit below the player's world y of -1.
        spawner.startPosition.position = new Vector3(0, -1.25f);
        spawner.startChunk = startChunk;
        spawner.chunks = chunks;
        spawner.damageIndicator = Picture("damage", 0);
        spawner.player = player;
        spawner.collectablePrefab = runePrefab;
        Make("start listener").AddComponent<StartListener>().gameManager = runner;

        var background = Make("background");
        background.AddComponent<SpriteRenderer>().sprite = blank;
        background.AddComponent<ScaleToScreen>();
        // Set last, with the same music source that the time keeper made at the top.
        spawner.sceneChanger = MakeSceneChanger(music);
    }

    static void BuildResults()
    {
        var music = MakeTimeKeeper();
        var changer = MakeSceneChanger(music);
        var score = Make("score").AddComponent<UpdateScore>();
        score.pendingOrbs = Label("orbs");
        // The score shares the scene changer's fade panel.
        score.panel = changer.fadePanel;

        var bonus = Make("bonus reward").AddComponent<RewardedCurrencyButton>();
        bonus.bonusCurrencyButton = Press("bonus", null);
        bonus.bonusCurrencyContainer = Make("bonus container");
        // The bonus text sits inside the bonus container.
        bonus.bonusCurrencyText = Label("bonus text", bonus.bonusCurrencyContainer);
        bonus.scoreUpdater = score;
        MakeBalanceAndRunes();

        var handler = Make("button handler").AddComponent<ButtonHandler>();
        Press("again", handler.OnPlayAgainClicked);
        Press("back", handler.OnBackClicked);
        // Home goes to the scene changer; again and back go to the button handler.
        Press("home", changer.OnHomeClicked);
    }
}
