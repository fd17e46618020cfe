/*
 * Offers a rewarded video after a round. The button shows only if the ad is ready when the scene
 * starts. A fully watched ad adds 30 percent of the round's orbs to the balance, then swaps the
 * button for a label showing the bonus.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class RewardedCurrencyButton : MonoBehaviour
{
    public Button bonusCurrencyButton;
    public GameObject bonusCurrencyContainer;
    public Text bonusCurrencyText;
    public UpdateScore scoreUpdater;

    private void Start()
    {
        bonusCurrencyButton.onClick.AddListener(OnButtonClicked);
        bonusCurrencyButton.gameObject.SetActive(Advertisement.IsReady("rewardedVideo"));
        bonusCurrencyContainer.SetActive(false);
    }

    private void OnButtonClicked()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            UnityEngine.Analytics.Analytics.CustomEvent("bonus-currency-ad-started");
            
            var options = new ShowOptions
            {
                resultCallback = result => {
                    // Skipped or failed views give nothing.
                    if (result == ShowResult.Finished)
                    {
                        OnRewardedVideoComplete();
                    }
                }
            };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void OnRewardedVideoComplete()
    {
        UnityEngine.Analytics.Analytics.CustomEvent("bonus-currency-ad-completed");
        
        // Truncated to an int, so 17 orbs give 5.1 and then 5.
        var score = (int)(scoreUpdater.orbsWonLastRound * 0.3f);
        // Goes through the TotalOrbs setter, which saves the balance and notifies listeners.
        PlayerData.Player.TotalOrbs += score;
        bonusCurrencyText.text = $"+{score}";
        bonusCurrencyButton.gameObject.SetActive(false);
        bonusCurrencyContainer.SetActive(true);
    }
}
