/*
 * Scene changes for buttons and game over. Each starts the fade panel with a callback that loads
 * the target scene asynchronously through a coroutine on this component. Starting the game and
 * game over also call VolumeTo(0, 0.5) on the music; going home leaves the music as it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
    public FadePanel fadePanel;
    public AudioSource backgroundMusic;

    public void OnStartGameClicked()
    {
        fadePanel.FadeIn(() => {
            StartCoroutine(LoadSceneAsync("game"));
        });
        try {
            // Any exception from VolumeTo is swallowed, so the scene change already started goes
            // on.
            backgroundMusic.VolumeTo(0, 0.5f);
        }
        catch {
        }
    }

    public void OnHomeClicked()
    {
        fadePanel.FadeIn(() => {
            StartCoroutine(LoadSceneAsync("title"));
        }); 
    }

    public void OnGameOver()
    {
        fadePanel.FadeIn(() => {
            StartCoroutine(LoadSceneAsync("results"));
        });
        try {
            backgroundMusic.VolumeTo(0, 0.5f);
        }
        catch {
        }
    }

    IEnumerator LoadSceneAsync(string sceneName)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);

        // Yields one frame at a time until the load reports done.
        while (!async.isDone)
        {
            yield return null;
        }
    }
}
