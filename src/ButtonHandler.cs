using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The handlers are private and have no callers in this class.
/// </summary>
public class ButtonHandler : MonoBehaviour
{
    private void OnPlayAgainClicked()
    {
        SceneManager.LoadScene("game");
    }

    private void OnBackClicked()
    {
        SceneManager.LoadScene("title");
    }
}
