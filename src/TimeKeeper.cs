/*
 * Scene singleton that drives the colours of three shared materials and plays the music. Awake
 * saves the materials' starting colours, then applies the selected level's colours and picks a
 * random track. Update fades the foreground between random level colours, and a coroutine sets the
 * width of every line added through RegisterLine. The saved colours are put back on disable and on
 * quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeKeeper : MonoBehaviour {
    
    private static TimeKeeper instance;

    public static TimeKeeper Instance {
        // Null until a TimeKeeper's Awake has run; the first one to run keeps the slot.
        get { return instance; }
    }
    
    public Material lines;
	public Material text;
	public Material background;

	private Color startingLineColor;
	private Color startingTextColor;
	private Color startingBackgroundColor;
    
    public float foregroundFadeDuration;

    private int lastColourIndex;
    private int nextColourIndex;
    private float colourDelta;
    
    public float pulseWidth = 0.1f;
    public List<AudioClip> musicTracks;

    private AudioSource music;
    private List<LineRenderer> pulsingLines;
    
    private LevelStruct currentLevel;
    
    private void Awake()
    {
        // A later copy destroys its own object and stops here, before reading any material.
        if (!instance) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(gameObject);
            return;
        }
        
		startingLineColor = lines.color;
		startingTextColor = text.color;
		startingBackgroundColor = background.color;

        // Failures in this block are swallowed. Update's colour cycle then runs only if a level
        // with two or more foreground colours was read.
        try {
		    currentLevel = Levels.Instance.levels [PlayerData.Player.selectedLevel];
            lastColourIndex = Random.Range(0, currentLevel.foregroundColours.Count);
			SetPrimaryColor(currentLevel.foregroundColours [lastColourIndex]);

			if (currentLevel.foregroundColours.Count > 1) {
				// Picks among the other indices. With 4 colours and last 2, Range gives 0 to 2 and
				// a 2 becomes 3, so the result is 0, 1 or 3, each equally likely.
				nextColourIndex = Random.Range(0, currentLevel.foregroundColours.Count-1);
				if (nextColourIndex >= lastColourIndex) {
					nextColourIndex++;
				}
			}

			SetBackgroundColor (currentLevel.backgroundColour);
		} catch {}

		music = GetComponent<AudioSource> ();
		// Needs an AudioSource on this object and at least one track.
		music.clip = musicTracks [Random.Range (0, musicTracks.Count)];
	
        pulsingLines = new List<LineRenderer>();
	}

	private void Start()
	{
		music.Play ();
        StartCoroutine(StartPulse());
    }

	private void OnDestroy()
	{
		// A duplicate is destroyed in Awake before music is assigned.
		if (music != null)
			music.Stop ();
	}

	private void Update()
	{
		if (currentLevel != null && currentLevel.foregroundColours.Count > 1) {
			SetPrimaryColor(Color.Lerp(currentLevel.foregroundColours[lastColourIndex], currentLevel.foregroundColours[nextColourIndex], colourDelta/foregroundFadeDuration));
			colourDelta += Time.deltaTime;
			if (colourDelta > foregroundFadeDuration) {
				// Subtracting rather than zeroing carries the overshoot into the next fade.
				colourDelta -= foregroundFadeDuration;
				lastColourIndex = nextColourIndex;
				nextColourIndex = Random.Range(0, currentLevel.foregroundColours.Count - 1);
                if (nextColourIndex >= lastColourIndex) {
                    nextColourIndex++;
                }
            }
		}

	}


	IEnumerator StartPulse ()
    {
		while ( true )
        {
			foreach(LineRenderer line in pulsingLines)
            {
				// Reapplied every frame; yielding false waits a frame, as null would.
				line.startWidth = pulseWidth;
            }
			yield return false;
        }
    }


	void OnApplicationQuit () {
		ResetColours ();
	}

	void OnDisable () {
		// A duplicate recorded no starting colours, so only the instance puts them back.
		if (instance == this)
			ResetColours ();
	}

	void ResetColours () {
		lines.color = startingLineColor;
		text.color = startingTextColor;
		background.color = startingBackgroundColor;
	}

	private void SetPrimaryColor (Color color) {
		lines.color = text.color = color;
	}

	private void SetBackgroundColor (Color color) {
		background.color = color;
	}
    
    public void RegisterLine(LineRenderer line)
    {
        // pulsingLines is created in this object's Awake, so that must run before any
        // SegmentSpawner registers.
        pulsingLines.Add(line);
    }
    
    public void DeregisterLine(LineRenderer line)
    {
        pulsingLines.Remove(line);
    }
}
