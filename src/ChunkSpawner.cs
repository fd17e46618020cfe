using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ChunkSpawner : MonoBehaviour {

    private const string ACH_10_SECS_RED = "YOUR_ACHIEVEMENT_ID_10_SECS_RED";

    public Transform startPosition;
    public SegmentSpawner startChunk;

    public List<SegmentSpawner> chunks;

    private SegmentSpawner lastChunk;
    /// <summary>
    /// Chunks in spawn order, lowest first; index 0 is always the next to be removed.
    /// </summary>
    private List<SegmentSpawner> spawnedChunks;
    /// <summary>
    /// Segments of every chunk in spawnedChunks, joined in the same order, so each chunk owns a run
    /// of SegmentCount entries.
    /// </summary>
    private List<SegmentMutator> segments;
    /// <summary>
    /// Kept in 0..3 by the checks in Update; reaching 3 ends the game.
    /// </summary>
    private int numStrikes;
    private float totalTimeInRed;
    public UnityEngine.UI.Image damageIndicator;
    private GameRunner runner;
    private int chunksWithinStage;
    private int stageCount;
    /// <summary>
    /// Sets the spacing between bonuses and also how many chunks a bonus stage lasts; it grows by
    /// one each time a bonus starts.
    /// </summary>
    private int stagesUntilNextBonus = 3;
    private bool isBonus;
    /// <summary>
    /// Flipped on every spawned chunk, so regular stages get small stars on alternate chunks.
    /// </summary>
    private bool showStarsNext;
    public PlayerController player;
    private LevelStruct currentLevel;
    private SegmentSpawner.Style currentStyle;
    public SceneChanger sceneChanger;
    public GameObject collectablePrefab;
    private bool needsToShowCollectable;
    /// <summary>
    /// Upper bound of the random roll in Update; a roll below 0.1 places the collectable, so a
    /// larger bound makes it rarer.
    /// </summary>
    private float chanceToShowCollectable;

    void Awake ()
    {
        spawnedChunks = new List<SegmentSpawner>();
        segments = new List<SegmentMutator>();
        numStrikes = 0;
        runner = GetComponent<GameRunner>();
        UpdateStrikeView();

        currentLevel = Levels.Instance.levels[PlayerData.Player.selectedLevel];
        currentStyle = currentLevel.styles[Random.Range(0, currentLevel.styles.Count)];

        List<int> collectableIdsToUnlock = new List<int>();
        for(int i = 0; i < currentLevel.collectables.Count; ++i)
        {
            if(!currentLevel.collectables[i].IsCollected)
            {
                collectableIdsToUnlock.Add(i);
            }
        }
        if(collectableIdsToUnlock.Count > 0)
        {
            // With 3 uncollected the bound is 6, giving each eligible chunk a 0.1/6 chance; with 1
            // left it is 8, the rarest case. Eight uncollected would give 1, which is overridden
            // to 0.4 for a 1-in-4 chance.
            chanceToShowCollectable = 9 - collectableIdsToUnlock.Count;
            if(collectableIdsToUnlock.Count == 8)
            {
                chanceToShowCollectable = 0.4f;
            }
            // One uncollected collectable is picked uniformly and written onto the prefab, so
            // whichever chunk later gets the prefab carries it; only one chunk gets it because
            // needsToShowCollectable is cleared on use.
            var collectableToUnlock = currentLevel.collectables[collectableIdsToUnlock[Random.Range(0, collectableIdsToUnlock.Count)]];
            collectablePrefab.GetComponent<CollectableCollect>().collectable = collectableToUnlock;
            var icon = collectablePrefab.transform.Find("icon");
            icon.GetComponent<SpriteRenderer>().sprite = collectableToUnlock.Icon;
        }
        needsToShowCollectable = collectableIdsToUnlock.Count > 0;

        // The start chunk is placed first so Update has a lastChunk and a front chunk from its
        // first frame.
        lastChunk = Instantiate(startChunk.gameObject, startPosition.position, Quaternion.identity).GetComponent<SegmentSpawner>();
        spawnedChunks.Add(lastChunk);
        segments.AddRange(lastChunk.segments);
    }

    void Update()
    {
        // Top edge of the newest chunk, taking each segment as one world unit tall; a chunk at y
        // 10 with 5 segments ends at 15, where the next one is placed.
        float lastPosition =  lastChunk.transform.position.y + lastChunk.SegmentCount;

        // Keeps spawning until the top edge is above the top of the screen, so several chunks can
        // be added in one frame.
        while (lastPosition < Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y)
        {
            SegmentSpawner.Lane start = lastChunk.end;
            // A candidate must start in the lane the previous chunk ended in, use the stage's
            // current style, and not exceed the level's difficulty.
            List<SegmentSpawner> availableChunks = chunks.Where(x => x.start == start && x.style == currentStyle && currentLevel.difficulty >= x.difficulty).ToList();
            if(availableChunks.Count == 0)
                Debug.Log("No available chunks");
            lastChunk = Instantiate(availableChunks[Random.Range(0, availableChunks.Count)], new Vector2(0, lastPosition), Quaternion.identity);
            // Priority is collectable (only once stageCount exceeds 2), then big stars in a bonus,
            // then starting a bonus, then alternating small stars. A chunk given the collectable
            // has no stars set here.
            if(stageCount > 2 && needsToShowCollectable && Random.Range(0f, chanceToShowCollectable) < 0.1f)
            {
                needsToShowCollectable = false;
                lastChunk.collectable = collectablePrefab;
            }
            else if(isBonus)
            {
                lastChunk.stars = StarType.BIG;
            }
            else if(stageCount % (stagesUntilNextBonus + 1) == stagesUntilNextBonus)
            {
                lastChunk.stars = StarType.BIG;
                stagesUntilNextBonus++;
                isBonus = true;
                stageCount = 0;
            }
            else if (showStarsNext)
            {
                lastChunk.stars = StarType.SMALL;
            }
            else
            {
                lastChunk.stars = StarType.NONE;
            }

            // Toggled whichever branch ran, including bonus and collectable chunks.
            showStarsNext = !showStarsNext;

            chunksWithinStage++;
            spawnedChunks.Add(lastChunk);
            segments.AddRange(lastChunk.segments);
            // Advances the top edge so the loop condition tests the chunk just added.
            lastPosition = lastChunk.transform.position.y + lastChunk.SegmentCount;

            // A regular stage lasts 5 chunks; a bonus stage lasts stagesUntilNextBonus chunks,
            // already incremented when it began, so 4 for the first bonus.
            if((isBonus == false && chunksWithinStage >= 5) || (isBonus && chunksWithinStage >= stagesUntilNextBonus))
            {
                if(currentLevel.styles.Count > 1)
                {
                    // This picks among Count - 1 indices and shifts up past the current style's
                    // index, so the style always changes to another of the level's styles.
                    int newStyleIndex = Random.Range(0, currentLevel.styles.Count - 1);
                    if(newStyleIndex >= currentLevel.styles.IndexOf(currentStyle))
                    {
                        newStyleIndex = newStyleIndex + 1;
                    }
                    currentStyle = currentLevel.styles[newStyleIndex];
                }
                chunksWithinStage = 0;
                // Counts finished stages, which feeds both the bonus test and the collectable
                // gate.
                stageCount++;
                if(isBonus)
                    isBonus = false;
            }
        }

        // Top edge of the oldest chunk; once it is below the bottom of the screen the whole chunk
        // is off screen.
        float firstPosition = spawnedChunks[0].transform.position.y + spawnedChunks[0].SegmentCount;
        while (firstPosition < Camera.main.ScreenToWorldPoint(Vector3.zero).y)
        {
            // Its segments are removed first, while spawnedChunks[0] still names it, taking the
            // front SegmentCount entries of segments as that chunk's own.
            segments.RemoveRange(0, spawnedChunks[0].SegmentCount);
            Destroy(spawnedChunks[0].gameObject);
            spawnedChunks.RemoveAt(0);
            firstPosition = spawnedChunks[0].transform.position.y + spawnedChunks[0].SegmentCount;
        }

        foreach(var segment in segments)
        {
            // A segment is judged once, as it passes 45% of screen height; IsRedeemed stops it
            // being counted again on later frames.
            if(segment.transform.position.y < Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.45f)).y && !segment.IsRedeemed)
            {
                segment.IsRedeemed = true;
                // An uncollected segment adds a strike and is marked collected, but not once 3
                // strikes are reached; a collected one removes a strike, down to 0.
                if(segment.IsCollected == false && numStrikes < 3)
                {
                    segment.IsCollected = true;
                    IncreaseStrikes();
                }
                else if (segment.IsCollected == true && numStrikes > 0)
                {
                    DecreaseStrikes();
                }
            }
        }

        // Accumulates seconds spent with at least one strike, read by EndGame.
        if (numStrikes > 0)
        {
            totalTimeInRed += Time.deltaTime;
        }
    }

    private void IncreaseStrikes()
    {
        ++numStrikes;
        UpdateStrikeView();
        // On the third strike the camera stops and every segment's collider is destroyed, so no
        // further contacts can mark segments collected before EndGame finishes.
        if(numStrikes == 3)
        {
            runner.StopGame();
            foreach (var segment in segments)
            {
                Destroy(segment.GetComponent<Collider2D>());
            }
            StartCoroutine(EndGame());
        }
    }

    private void DecreaseStrikes()
    {
        --numStrikes;
        UpdateStrikeView();
    }

    private void UpdateStrikeView()
    {
        // Indicator opacity rises with strikes through 0, 0.2, 0.5 and 1, each faded over 0.2
        // seconds.
        switch(numStrikes)
        {
            case 0:
                TweenUtils.FadeImageTo(damageIndicator, 0f, 0.2f);
                break;
            case 1:
                TweenUtils.FadeImageTo(damageIndicator, 0.2f, 0.2f);
                break;
            case 2:
                TweenUtils.FadeImageTo(damageIndicator, 0.5f, 0.2f);
                break;
            case 3:
                TweenUtils.FadeImageTo(damageIndicator, 1f, 0.2f);
                break;
        }
    }

    private IEnumerator EndGame()
    {
        // Reported only after at least 10 seconds in total with strikes and while signed in; the
        // result callback is ignored.
        if (totalTimeInRed >= 10f && Social.localUser.authenticated == true) {
            Social.ReportProgress(ACH_10_SECS_RED, 100, (bool success) => {
            });
        }

        player.Die();
        // The scene change comes 1.5 seconds after the player dies.
        yield return new WaitForSeconds(1.5f);
        sceneChanger.OnGameOver();
    }
}
