/*
 * Scene singleton holding the orb count. IncrementScore updates the on-screen counter and
 * PlayerData's pendingOrbs, and the HUD collectable icon is exposed for CollectableCollect.
 */
using UnityEngine;

public class ScoreKeeper : MonoBehaviour
{
    private static ScoreKeeper instance;

    public static ScoreKeeper Instance
    {
        get
        {
            return instance;
        }
    }

    public UnityEngine.UI.Text scoreCounter;
    private int score;

    public UnityEngine.UI.Image collectableIndicator;

    void Awake()
    {
        if (!instance)
            instance = this;
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    void OnDestroy()
    {
        // Clears the static only when it points to this instance, so a destroyed duplicate doesn't
        // clear the live one.
        if (instance == this)
            instance = null;
    }

    public void IncrementScore()
    {
        score++;
        scoreCounter.text = "x" + score;

        PlayerData.Player.pendingOrbs++;
    }
}
