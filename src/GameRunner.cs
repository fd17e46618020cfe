/*
 * Scrolls the camera upward while running, starting at the selected level's startSpeed and adding
 * acceleration each second. StartGame and StopGame switch this on and off and send analytics
 * events.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameRunner : MonoBehaviour 
{
    public Camera camera;
    public float acceleration = 0.0f;

    bool isRunning = false;
    float currentSpeed;

    public void StartGame()
    {
        // Speed is reset to the level's start value on every StartGame.
        currentSpeed = Levels.Instance.levels[PlayerData.Player.selectedLevel].startSpeed;
        ResumeCameraMove();

        UnityEngine.Analytics.Analytics.CustomEvent("game-started");
        UnityEngine.Analytics.Analytics.CustomEvent("level-started-" + (PlayerData.Player.selectedLevel + 1));
    }

    public void StopGame()
    {
        PauseCameraMove();

        // The reported score is PlayerData's pendingOrbs.
        UnityEngine.Analytics.Analytics.CustomEvent("game-completed", new Dictionary<string, object>{{"score", PlayerData.Player.pendingOrbs}});
        UnityEngine.Analytics.Analytics.CustomEvent("level-completed-" + (PlayerData.Player.selectedLevel + 1), new Dictionary<string, object>{{"score", PlayerData.Player.pendingOrbs}});
    }

	void Update () 
    {
        if (isRunning)
        {
            // Movement scales with frame time, so speed is in world units per second; speed 2 for
            // 0.5 seconds moves 1 unit.
            camera.transform.position += new Vector3(0, currentSpeed * Time.deltaTime, 0);
            currentSpeed += acceleration * Time.deltaTime;
        }
    }

    void PauseCameraMove()
    {
        isRunning = false;
    }

    void ResumeCameraMove()
    {
        isRunning = true;
    }
}
