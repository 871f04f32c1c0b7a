/*
 * Runs a confirmation dialog for buying coin packs or a timed double-coins boost with cups. Fill
 * records the item and coin count and writes the description and price. ButtonConfirm spends the
 * cups through GlobalData and grants the reward, and ButtonClose logs an abandoned purchase. Both
 * buttons hide the dialog, and Fill must run before either because they read the stored item and
 * coins.
 */
using UnityEngine;

public class UIConfirmationCoinsPurchase : MonoBehaviour {
	public UILabel labelDescription;
	public UILabel labelCostButton;

	private ItemCosts.ITEM item;
	/// <summary>
	/// Stays -1 until Fill sets it.
	/// </summary>
	private int coins = -1;

	public void Fill(int numberCoins, ItemCosts.ITEM cost)
    {
		// The five coin-pack items share one text that shows the formatted coin count.
		if(cost == ItemCosts.ITEM.COINS1 || cost == ItemCosts.ITEM.COINS2 || cost == ItemCosts.ITEM.COINS3 || cost == ItemCosts.ITEM.COINS4 || cost == ItemCosts.ITEM.COINS5)
        {
			labelDescription.text = LocaleManager.getLiteral("store_coin_confirm", "n", LocaleManager.formatNumber(numberCoins)); 
		}
        else if(cost == ItemCosts.ITEM.DOUBLE_COINS_1 || cost == ItemCosts.ITEM.DOUBLE_COINS_2 || cost == ItemCosts.ITEM.DOUBLE_COINS_3 || cost == ItemCosts.ITEM.DOUBLE_COINS_4)
        {
			// Each boost item maps to its duration: 10 or 30 minutes, 1 hour or 2 hours.
			if(cost == ItemCosts.ITEM.DOUBLE_COINS_1)
            {
				labelDescription.text = LocaleManager.getLiteral("store_doublecoin_confirm", "n", LocaleManager.formatNumber(10)) + ' ' + LocaleManager.getLiteral("minutes");
			}
            else if(cost == ItemCosts.ITEM.DOUBLE_COINS_2)
            {
				labelDescription.text = LocaleManager.getLiteral("store_doublecoin_confirm", "n",  LocaleManager.formatNumber(30)) + ' ' + LocaleManager.getLiteral("minutes");
			}
            else if(cost == ItemCosts.ITEM.DOUBLE_COINS_3)
            {
				labelDescription.text = LocaleManager.getLiteral("store_doublecoin_confirm", "n",  LocaleManager.formatNumber(1)) + ' ' + LocaleManager.getLiteral("hour_singular");
			}
            else if(cost == ItemCosts.ITEM.DOUBLE_COINS_4)
            {
				labelDescription.text = LocaleManager.getLiteral("store_doublecoin_confirm", "n",  LocaleManager.formatNumber(2)) + ' ' + LocaleManager.getLiteral("hour_plural");
			}

		}
		// The price in cups comes from ItemCosts for any item, including ones that have no
		// description branch.
		labelCostButton.text = LocaleManager.formatNumber(ItemCosts.costs[cost]);
		coins = numberCoins;
		item = cost;
	}

	public void ButtonClose() {
		if (item == ItemCosts.ITEM.COINS1 || item == ItemCosts.ITEM.COINS2 || item == ItemCosts.ITEM.COINS3 || item == ItemCosts.ITEM.COINS4 || item == ItemCosts.ITEM.COINS5) {
			mobileIntegration.trackEvent("Trofeos Recibidos", "Compras No Completadas", "TrofeosRecibidos-NoCompletadas-Shop-Coins-"+coins.ToString(),0);
		} else if (item == ItemCosts.ITEM.DOUBLE_COINS_1 || item == ItemCosts.ITEM.DOUBLE_COINS_2 || item == ItemCosts.ITEM.DOUBLE_COINS_3 || item == ItemCosts.ITEM.DOUBLE_COINS_4) {
			int min = -1;
			if(item == ItemCosts.ITEM.DOUBLE_COINS_1) {
				min = 10;
			} else if(item == ItemCosts.ITEM.DOUBLE_COINS_2) {
				min = 30;
			} else if(item == ItemCosts.ITEM.DOUBLE_COINS_3) {
				min = 60;
			} else {
				// Only DOUBLE_COINS_4 reaches here, since the outer test allows just the four
				// boost items.
				min = 120;
			}
			// Sends an analytics event for an uncompleted purchase, tagged with the coin count or
			// the boost length in minutes.
			mobileIntegration.trackEvent("Trofeos Recibidos", "Compras No Completadas", "TrofeosRecibidos-NoCompletadas-Shop-MultiplicadorCoins-"+min.ToString(),0);
		}
		gameObject.SetActive(false);
	}

	public void ButtonConfirm() {
		// The reward, pop-up and analytics happen only when BuyWithCups returns true; otherwise
		// the dialog just closes.
		if(GlobalData.BuyWithCups(item)) {
			if(item == ItemCosts.ITEM.COINS1 || item == ItemCosts.ITEM.COINS2 || item == ItemCosts.ITEM.COINS3 || item == ItemCosts.ITEM.COINS4 || item == ItemCosts.ITEM.COINS5) {
				GlobalData.AwardCoins(coins);
				GlobalData.ui.uiComon.ShowCustomPopUp(LocaleManager.getLiteral("popup_coin_purchase", "n", coins.ToString()));
				// Store labels are refreshed here for coins; the boost branch does not refresh
				// them.
				GlobalData.ui.uiStore.UpdateCoinsCupsLabels();
				mobileIntegration.trackEvent("Trofeos Gastados", "Shop", "TrofeosGastados-Shop-Comprar-Coins-"+coins.ToString(),ItemCosts.costs[item]);
				mobileIntegration.trackEvent("Coins Recibidas", "Shop", "Shop-Recibir-CompraCoins-"+coins.ToString(),coins);
			} else if (item == ItemCosts.ITEM.DOUBLE_COINS_1 || item == ItemCosts.ITEM.DOUBLE_COINS_2 || item == ItemCosts.ITEM.DOUBLE_COINS_3 || item == ItemCosts.ITEM.DOUBLE_COINS_4) {
				int min = -1;
				if(item == ItemCosts.ITEM.DOUBLE_COINS_1) {
					min = 10;
				} else if(item == ItemCosts.ITEM.DOUBLE_COINS_2) {
					min = 30;
				} else if(item == ItemCosts.ITEM.DOUBLE_COINS_3) {
					min = 60;
				} else {
					min = 120;
				}
				GlobalData.AwardDoubleCoins(min);
				GlobalData.ui.uiComon.ShowCustomPopUp(LocaleManager.getLiteral("popup_doublecoins_purchase"));
				mobileIntegration.trackEvent("Trofeos Gastados", "Shop", "TrofeosGastados-Shop-Multiplicador-Coins-"+min.ToString(), ItemCosts.costs[item]);
			}
		}
		// Cloud state is saved whether or not the purchase went through.
		Keys.SaveCloudState();
		gameObject.SetActive(false);
	}
}
