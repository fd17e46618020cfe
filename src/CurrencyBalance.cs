/*
 * Mirrors the shared orb balance into a Text. Start subscribes to balance changes and paints the
 * current value at once. OnDestroy unsubscribes, since the PlayerData singleton outlives this
 * component.
 */
using GooglePlayGames;
using ByteSheep.Events;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyBalance : MonoBehaviour
{
    public Text currencyBalanceText;

    private void Start()
    {
        PlayerData.Player.TotalOrbsUpdated += OnTotalOrbsUpdated;
        OnTotalOrbsUpdated(PlayerData.Player.TotalOrbs);
    }

    private void OnTotalOrbsUpdated(int totalOrbs)
    {
        currencyBalanceText.text = totalOrbs.ToString();
    }

    private void OnDestroy()
    {
        PlayerData.Player.TotalOrbsUpdated -= OnTotalOrbsUpdated;
    }
}
