/*
 * Shows the player's coin and cup totals and the cost of skipping the current mission level. It
 * hides itself when the close button is pressed.
 */
using UnityEngine;

public class UISkipMissionWindow : MonoBehaviour
{
    public UILabel labelPlayerCoins;
    public UILabel labelPlayerCups;
    public UILabel labelButtonCost;

    public void Reset()
    {
        // Both totals are capped at this value and shown with a leading "+" when above it.
        int maxCoins = 99999999;
        labelPlayerCoins.text = GlobalData.totalCoins > maxCoins 
            ? "+" + LocaleManager.formatNumber(maxCoins) 
            : LocaleManager.formatNumber(GlobalData.totalCoins);

        labelPlayerCups.text = GlobalData.totalCups > maxCoins
            ? "+" + LocaleManager.formatNumber(maxCoins)
            : LocaleManager.formatNumber(GlobalData.totalCups);

        labelButtonCost.text = LocaleManager.formatNumber(GlobalData.GetSkipCost(MissionControl.missionLevel));
    }

    public void ButtonSkipClose()
    {
        this.gameObject.SetActive(false);
    }
}
