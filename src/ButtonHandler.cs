using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The handlers are public, so a Button's onClick in the scene can reach them.
/// </summary>
public class ButtonHandler : MonoBehaviour
{
    public void OnPlayAgainClicked()
    {
        SceneManager.LoadScene("game");
    }

    public void OnBackClicked()
    {
        SceneManager.LoadScene("title");
    }
}
