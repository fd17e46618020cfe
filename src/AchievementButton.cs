/*
 * On each click of the attached Button, logs an analytics event and opens the achievements screen,
 * running sign-in first when needed and opening it whatever the sign-in result.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

public class AchievementButton : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnButtonClicked);
    }

    void OnButtonClicked()
    {
        UnityEngine.Analytics.Analytics.CustomEvent("achievements-button-clicked");

        if (Social.localUser.authenticated) {
            Social.ShowAchievementsUI();
        } else {
            Social.localUser.Authenticate((bool success) => {
                Social.ShowAchievementsUI();
            });
        }
    }
}
