/*
 * Fills one store entry's labels, button and progress bar from global save data and prices, checks
 * whether the player has enough coins for it, and forwards buy clicks to the store. The public
 * string field name chooses the branch in both Fill and CanBuy: consumable items, real-money and
 * coin packs, five upgrade tracks, and mission skips. For upgrade entries both methods rewrite
 * item to the next level to buy, so ButtonBuyClicked sends whatever item the latest Fill or CanBuy
 * left there. HEADSTART serves as the marker for "no next level" in the upgrade branches.
 */
using UnityEngine;



public class UIStoreItem : MonoBehaviour
{
	/// <summary>
	/// Entry key compared by Fill and CanBuy; it is a field of this class, separate from the
	/// GameObject's own name, so the two can differ.
	/// </summary>
	public string name;

	/// <summary>
	/// Written without a null check for SHIRT, HEADSTART, PLUS5 and the DOUBLE_COINS tiers; the
	/// other real_keys items check for null first.
	/// </summary>
	public UILabel labelCurrent; //soptional

	/// <summary>
	/// Price key into ItemCosts.costs; the upgrade branches overwrite it with the next level's
	/// item, or with HEADSTART at the top level.
	/// </summary>
	public ItemCosts.ITEM item;

	public UILabel labelName; //soptional

	public UILabel labelButton;

    public UIButton button;

    public UISprite spriteProgress;


    /// <summary>
    /// Rebuilds the entry's texts from current data and must be called again after a purchase or
    /// level change, since nothing in this class refreshes by itself. The button is re-enabled
    /// first so a disable from an earlier max-level or skip check does not stick once the state has
    /// changed.
    /// </summary>
    public void Fill()
	{
        // Refreshes the anchors of this object's own UISprite before any label is written; the
        // component must be present on the same GameObject.
        GetComponent<UISprite>().UpdateAnchors();

        if(button != null)
            button.isEnabled = true;

        // Contains, not equality, so any name holding coins_item lands here, and this check runs
        // before every other branch. The [ffff00] prefix is NGUI colour markup for yellow.
        if(name.Contains("coins_item"))
		{
			labelButton.text = "[ffff00]" + LocaleManager.formatNumber(ItemCosts.costs[item]);
            // The three ifs are independent; an item matching none of them leaves labelCurrent
            // untouched.
            if(item == ItemCosts.ITEM.SHIRT)
            {
                labelCurrent.text = LocaleManager.getLiteral("store_current_n", "n", GlobalData.nSamarretes.ToString());
            }
            if (item == ItemCosts.ITEM.HEADSTART)
            {
				labelCurrent.text = LocaleManager.getLiteral("store_current_n", "n", GlobalData.nInitialShoot.ToString());
            }
            if (item == ItemCosts.ITEM.PLUS5)
            {
                labelCurrent.text = LocaleManager.getLiteral("store_current_n", "n", GlobalData.nInitialPlus5.ToString());
            }
        }
		else if(name == "real_keys")
		{
			// Default for items matched by none of the cases below; it is still shown in
			// labelCurrent afterwards.
			int nElements = 10;
			if(item == ItemCosts.ITEM.TIER1_CUPS)
			{
				nElements = 10;
				
				// Cup tiers 1 to 6 read prices from the in-app product list at indexes 0 to 5, so
				// the list must hold at least that many entries in this order; [-] closes the
				// colour tag and \n splits the button text into two lines.
				labelButton.text = "[ffffff]" + LocaleManager.getLiteral("BUY") + "[-]\n[ffff00]" + InAppBase.GetInstance().getProductList()[0].price + "[-]";
			}
			else if(item == ItemCosts.ITEM.TIER2_CUPS)
			{
				nElements = 25;
				labelButton.text = "[ffffff]" + LocaleManager.getLiteral("BUY") + "[-]\n[ffff00]" + InAppBase.GetInstance().getProductList()[1].price + "[-]";
			}
			else if(item == ItemCosts.ITEM.TIER3_CUPS)
			{
				nElements = 60;
				labelButton.text = "[ffffff]" + LocaleManager.getLiteral("BUY") + "[-]\n[ffff00]" + InAppBase.GetInstance().getProductList()[2].price + "[-]";
			}
			else if(item == ItemCosts.ITEM.TIER4_CUPS)
			{
				nElements = 175;
				labelButton.text = "[ffffff]" + LocaleManager.getLiteral("BUY") + "[-]\n[ffff00]" + InAppBase.GetInstance().getProductList()[3].price + "[-]";
			}
			else if(item == ItemCosts.ITEM.TIER5_CUPS)
			{
				nElements = 400;
				labelButton.text = "[ffffff]" + LocaleManager.getLiteral("BUY") + "[-]\n[ffff00]" + InAppBase.GetInstance().getProductList()[4].price + "[-]";
			}
			else if(item == ItemCosts.ITEM.TIER6_CUPS)
			{
				nElements = 1000;
				labelButton.text = "[ffffff]" + LocaleManager.getLiteral("BUY") + "[-]\n[ffff00]" + InAppBase.GetInstance().getProductList()[5].price + "[-]";
			}
			else if(item == ItemCosts.ITEM.COINS1)
			{
				// Coin packs show their coin price from ItemCosts without colour markup.
				nElements = 2500;
				labelButton.text = LocaleManager.formatNumber(ItemCosts.costs[item]);
			}
			else if(item == ItemCosts.ITEM.COINS2)
			{
				nElements = 15000;
				labelButton.text = LocaleManager.formatNumber(ItemCosts.costs[item]);
			}
			else if(item == ItemCosts.ITEM.COINS3)
			{
				nElements = 50000;
				labelButton.text = LocaleManager.formatNumber(ItemCosts.costs[item]);
			}
			else if(item == ItemCosts.ITEM.COINS4)
			{
				nElements = 150000;
				labelButton.text = LocaleManager.formatNumber(ItemCosts.costs[item]);
			}
			else if(item == ItemCosts.ITEM.COINS5)
			{
				nElements = 500000;
				labelButton.text = LocaleManager.formatNumber(ItemCosts.costs[item]);
			}
			else if(item == ItemCosts.ITEM.DOUBLE_COINS_1)
			{
				// Double-coin tiers show a localized duration in labelCurrent instead of a count,
				// which is why the check after this chain excludes them.
				nElements = 10;
				labelButton.text = LocaleManager.formatNumber(ItemCosts.costs[item]);
				labelCurrent.text = LocaleManager.getLiteral("TIER_1_DOUBLECOINS_DURATION");
			}
			else if(item == ItemCosts.ITEM.DOUBLE_COINS_2)
			{
				nElements = 30;
				labelButton.text = LocaleManager.formatNumber(ItemCosts.costs[item]);
				labelCurrent.text = LocaleManager.getLiteral("TIER_2_DOUBLECOINS_DURATION");
			}
			else if(item == ItemCosts.ITEM.DOUBLE_COINS_3)
			{
				nElements = 60;
				labelButton.text = LocaleManager.formatNumber(ItemCosts.costs[item]);
				labelCurrent.text = LocaleManager.getLiteral("TIER_3_DOUBLECOINS_DURATION");
			}
			else if(item == ItemCosts.ITEM.DOUBLE_COINS_4)
			{
				nElements = 120;
				labelButton.text = LocaleManager.formatNumber(ItemCosts.costs[item]);
				labelCurrent.text = LocaleManager.getLiteral("TIER_4_DOUBLECOINS_DURATION");
			}

			// Example: TIER3_CUPS sets nElements to 60, so labelCurrent shows 60 formatted by
			// LocaleManager, while the button shows the price of product index 2.
			if(labelCurrent != null && item != ItemCosts.ITEM.DOUBLE_COINS_1 && item != ItemCosts.ITEM.DOUBLE_COINS_2 && item != ItemCosts.ITEM.DOUBLE_COINS_3 && item != ItemCosts.ITEM.DOUBLE_COINS_4)
				labelCurrent.text = LocaleManager.formatNumber(nElements);
		}
		else if(name == "coins_upgrade_shot")
		{
			// Example: levelPowerShot 3 gives a label ending in Lv.3, picks POWER_SHOOT_LEVEL4 as
			// the next purchase and fills the bar to 3 / 5.0 = 0.6.
			labelName.text = LocaleManager.getLiteral("flying_shot") + " Lv." + GlobalData.levelPowerShot.ToString();

            // HEADSTART means no next level exists; a level outside 1 to 5 also keeps it, leaving
            // the button text unchanged and the button enabled.
            ItemCosts.ITEM newItem = ItemCosts.ITEM.HEADSTART;
            if (GlobalData.levelPowerShot == 1)
            {
                newItem = ItemCosts.ITEM.POWER_SHOOT_LEVEL2;
            }
            else if (GlobalData.levelPowerShot == 2)
            {
                newItem = ItemCosts.ITEM.POWER_SHOOT_LEVEL3;
            }
            else if (GlobalData.levelPowerShot == 3)
            {
                newItem = ItemCosts.ITEM.POWER_SHOOT_LEVEL4;
            }
            else if (GlobalData.levelPowerShot == 4)
            {
                newItem = ItemCosts.ITEM.POWER_SHOOT_LEVEL5;
            }
            else if (GlobalData.levelPowerShot == 5)
            {
                // At level 5 the button shows the max text and is disabled; newItem stays
                // HEADSTART, so the price line below is skipped and does not overwrite it.
                labelButton.text = "[ffff00]" + LocaleManager.getLiteral("MAX_POWER");

                if (button != null)
                    button.isEnabled = false;
            }

            // Dividing by 5.0f forces float division; with an int divisor every level below 5
            // would give 0.
            if(spriteProgress != null)
                spriteProgress.fillAmount = GlobalData.levelPowerShot / 5.0f;

            // Stored so ButtonBuyClicked sends the next-level item; at the top level item becomes
            // HEADSTART.
            item = newItem;
			if(newItem != ItemCosts.ITEM.HEADSTART)
				labelButton.text = "[ffff00]" + LocaleManager.formatNumber(ItemCosts.costs[newItem]);
		}
		else if(name == "coins_upgrade_jump")
		{
			// Same pattern as the shot upgrade, driven by levelJump and the POWER_BOOTS items.
			labelName.text = LocaleManager.getLiteral("power_jump_name") + " Lv." + GlobalData.levelJump.ToString();

            ItemCosts.ITEM newItem = ItemCosts.ITEM.HEADSTART;
            if (GlobalData.levelJump == 1)
            {
                newItem = ItemCosts.ITEM.POWER_BOOTS_LEVEL2;
            }
            else if (GlobalData.levelJump == 2)
            {
                newItem = ItemCosts.ITEM.POWER_BOOTS_LEVEL3;
            }
            else if (GlobalData.levelJump == 3)
            {
                newItem = ItemCosts.ITEM.POWER_BOOTS_LEVEL4;
            }
            else if (GlobalData.levelJump == 4)
            {
                newItem = ItemCosts.ITEM.POWER_BOOTS_LEVEL5;
            }
            else if (GlobalData.levelJump == 5)
            {
                labelButton.text = "[ffff00]" + LocaleManager.getLiteral("MAX_POWER");

                if (button != null)
                    button.isEnabled = false;
            }

            if (spriteProgress != null)
                spriteProgress.fillAmount = GlobalData.levelJump / 5.0f;

            item = newItem;
			if(newItem != ItemCosts.ITEM.HEADSTART)
				labelButton.text = "[ffff00]" + LocaleManager.formatNumber(ItemCosts.costs[newItem]);
		}
		else if(name == "coins_upgrade_magnet")
		{
			// Same pattern, driven by levelMagnet and the POWER_MAGNET items.
			labelName.text = LocaleManager.getLiteral("power_magnet_name") + " Lv." + GlobalData.levelMagnet.ToString();

            ItemCosts.ITEM newItem = ItemCosts.ITEM.HEADSTART;
            if (GlobalData.levelMagnet == 1)
            {
                newItem = ItemCosts.ITEM.POWER_MAGNET_LEVEL2;
            }
            else if (GlobalData.levelMagnet == 2)
            {
                newItem = ItemCosts.ITEM.POWER_MAGNET_LEVEL3;
            }
            else if (GlobalData.levelMagnet == 3)
            {
                newItem = ItemCosts.ITEM.POWER_MAGNET_LEVEL4;
            }
            else if (GlobalData.levelMagnet == 4)
            {
                newItem = ItemCosts.ITEM.POWER_MAGNET_LEVEL5;
            }
            else if (GlobalData.levelMagnet == 5)
            {
                labelButton.text = "[ffff00]" + LocaleManager.getLiteral("MAX_POWER");

                if (button != null)
                    button.isEnabled = false;
            }

            if (spriteProgress != null)
                spriteProgress.fillAmount = GlobalData.levelMagnet / 5.0f;

            item = newItem;
			if(newItem != ItemCosts.ITEM.HEADSTART)
				labelButton.text = "[ffff00]" + LocaleManager.formatNumber(ItemCosts.costs[newItem]);
		}
		else if(name == "coins_upgrade_x2score")
		{
			// Same pattern, driven by levelX2Score and the POWER_X2SCORE items.
			labelName.text = LocaleManager.getLiteral("power_x2score_name") + " Lv." + GlobalData.levelX2Score.ToString();

            ItemCosts.ITEM newItem = ItemCosts.ITEM.HEADSTART;
            if (GlobalData.levelX2Score == 1)
            {
                newItem = ItemCosts.ITEM.POWER_X2SCORE_LEVEL2;
            }
            else if (GlobalData.levelX2Score == 2)
            {
                newItem = ItemCosts.ITEM.POWER_X2SCORE_LEVEL3;
            }
            else if (GlobalData.levelX2Score == 3)
            {
                newItem = ItemCosts.ITEM.POWER_X2SCORE_LEVEL4;
            }
            else if (GlobalData.levelX2Score == 4)
            {
                newItem = ItemCosts.ITEM.POWER_X2SCORE_LEVEL5;
            }
            else if (GlobalData.levelX2Score == 5)
            {
                labelButton.text = "[ffff00]" + LocaleManager.getLiteral("MAX_POWER");

                if (button != null)
                    button.isEnabled = false;
            }

            if (spriteProgress != null)
                spriteProgress.fillAmount = GlobalData.levelX2Score / 5.0f;

            item = newItem;
			if(newItem != ItemCosts.ITEM.HEADSTART)
				labelButton.text = "[ffff00]" + LocaleManager.formatNumber(ItemCosts.costs[newItem]);
		}
		else if(name == "coins_upgrade_x2coin")
		{
			// Same pattern, driven by levelX2Coins and the POWER_X2SCOIN items.
			labelName.text = LocaleManager.getLiteral("power_x2Coin_name") + " Lv." + GlobalData.levelX2Coins.ToString();

            ItemCosts.ITEM newItem = ItemCosts.ITEM.HEADSTART;
            if (GlobalData.levelX2Coins == 1)
            {
                newItem = ItemCosts.ITEM.POWER_X2SCOIN_LEVEL2;
            }
            else if (GlobalData.levelX2Coins == 2)
            {
                newItem = ItemCosts.ITEM.POWER_X2SCOIN_LEVEL3;
            }
            else if (GlobalData.levelX2Coins == 3)
            {
                newItem = ItemCosts.ITEM.POWER_X2SCOIN_LEVEL4;
            }
            else if (GlobalData.levelX2Coins == 4)
            {
                newItem = ItemCosts.ITEM.POWER_X2SCOIN_LEVEL5;
            }
            else if (GlobalData.levelX2Coins == 5)
            {
                labelButton.text = "[ffff00]" + LocaleManager.getLiteral("MAX_POWER");

                if (button != null)
                    button.isEnabled = false;
            }

            if (spriteProgress != null)
                spriteProgress.fillAmount = GlobalData.levelX2Coins / 5.0f;

            item = newItem;
			if(newItem != ItemCosts.ITEM.HEADSTART)
				labelButton.text = "[ffff00]" + LocaleManager.formatNumber(ItemCosts.costs[newItem]);
		}
		else if(name.Contains("item_skip"))
		{
			// Reads the single character after the item_skip prefix as a 1-based mission slot:
			// item_skip2 gives 2 and checks activeMissions[1]. A name without a digit in that
			// position throws here.
			int myMission = int.Parse(name.Substring("item_skip".Length, 1));

            // check the current mission has been completed and we have not completed the last one
			labelButton.text = "[ffff00]" + LocaleManager.formatNumber(GlobalData.GetSkipCost(MissionControl.missionLevel));
            // The price depends on the global missionLevel, not on the slot; a null slot keeps the
            // button enabled unless missionLevel is 40. The button field is used without a null
            // check in this branch.
            if ((MissionControl.activeMissions[myMission - 1] != null && MissionControl.activeMissions[myMission - 1].completed) || MissionControl.missionLevel == 40)
            {
                button.isEnabled = false;
            }
            else
            {
                button.isEnabled = true;
            }
		}
		
	}


	/// <summary>
	/// Returns true only when totalCoins covers the current price. The grandparent check runs
	/// first, so entries under a ScrollPanelMoney panel always return false; mission skips,
	/// real_keys packs, unknown names and upgrades at level 5 fall through to the final false.
	/// </summary>
	public bool CanBuy()
	{
		if(transform.parent.parent.name == "ScrollPanelMoney")
			return false;


		if(name.Contains("coins_item"))
		{
			return GlobalData.totalCoins >= ItemCosts.costs[item];
		}
		else if(name == "coins_upgrade_shot")
		{
			// Repeats Fill's level-to-item mapping and also overwrites item, so CanBuy alone
			// leaves item ready for ButtonBuyClicked. Example: levelPowerShot 4 selects
			// POWER_SHOOT_LEVEL5 and compares totalCoins with its cost; level 5 keeps HEADSTART
			// and returns false.
			ItemCosts.ITEM newItem = ItemCosts.ITEM.HEADSTART;
			if(GlobalData.levelPowerShot == 1)
			{
				newItem = ItemCosts.ITEM.POWER_SHOOT_LEVEL2;
			}
			else if(GlobalData.levelPowerShot == 2)
			{
				newItem = ItemCosts.ITEM.POWER_SHOOT_LEVEL3;
			}
			else if(GlobalData.levelPowerShot == 3)
			{
				newItem = ItemCosts.ITEM.POWER_SHOOT_LEVEL4;
			}
			else if(GlobalData.levelPowerShot == 4)
			{
				newItem = ItemCosts.ITEM.POWER_SHOOT_LEVEL5;
			}

			item = newItem;
			if(newItem != ItemCosts.ITEM.HEADSTART)
				return GlobalData.totalCoins >= ItemCosts.costs[newItem];
		}
		else if(name == "coins_upgrade_jump")
		{
			// The jump, magnet, x2score and x2coin branches repeat this mapping with their own
			// level and items; a change to any track has to be made both here and in Fill.
			ItemCosts.ITEM newItem = ItemCosts.ITEM.HEADSTART;
			if(GlobalData.levelJump == 1)
			{
				newItem = ItemCosts.ITEM.POWER_BOOTS_LEVEL2;
			}
			else if(GlobalData.levelJump == 2)
			{
				newItem = ItemCosts.ITEM.POWER_BOOTS_LEVEL3;
			}
			else if(GlobalData.levelJump == 3)
			{
				newItem = ItemCosts.ITEM.POWER_BOOTS_LEVEL4;
			}
			else if(GlobalData.levelJump == 4)
			{
				newItem = ItemCosts.ITEM.POWER_BOOTS_LEVEL5;
			}
			
			item = newItem;

			if(newItem != ItemCosts.ITEM.HEADSTART)
				return GlobalData.totalCoins >= ItemCosts.costs[newItem];
		}
		else if(name == "coins_upgrade_magnet")
		{
			ItemCosts.ITEM newItem = ItemCosts.ITEM.HEADSTART;
			if(GlobalData.levelMagnet == 1)
			{
				newItem = ItemCosts.ITEM.POWER_MAGNET_LEVEL2;
			}
			else if(GlobalData.levelMagnet == 2)
			{
				newItem = ItemCosts.ITEM.POWER_MAGNET_LEVEL3;
			}
			else if(GlobalData.levelMagnet == 3)
			{
				newItem = ItemCosts.ITEM.POWER_MAGNET_LEVEL4;
			}
			else if(GlobalData.levelMagnet == 4)
			{
				newItem = ItemCosts.ITEM.POWER_MAGNET_LEVEL5;
			}
			
			item = newItem;
			if(newItem != ItemCosts.ITEM.HEADSTART)
				return GlobalData.totalCoins >= ItemCosts.costs[newItem];
		}
		else if(name == "coins_upgrade_x2score")
		{
			ItemCosts.ITEM newItem = ItemCosts.ITEM.HEADSTART;
			if(GlobalData.levelX2Score == 1)
			{
				newItem = ItemCosts.ITEM.POWER_X2SCORE_LEVEL2;
			}
			else if(GlobalData.levelX2Score == 2)
			{
				newItem = ItemCosts.ITEM.POWER_X2SCORE_LEVEL3;
			}
			else if(GlobalData.levelX2Score == 3)
			{
				newItem = ItemCosts.ITEM.POWER_X2SCORE_LEVEL4;
			}
			else if(GlobalData.levelX2Score == 4)
			{
				newItem = ItemCosts.ITEM.POWER_X2SCORE_LEVEL5;
			}
			
			item = newItem;
			if(newItem != ItemCosts.ITEM.HEADSTART)
				return GlobalData.totalCoins >= ItemCosts.costs[newItem];
		}
		else if(name == "coins_upgrade_x2coin")
		{
			ItemCosts.ITEM newItem = ItemCosts.ITEM.HEADSTART;
			if(GlobalData.levelX2Coins == 1)
			{
				newItem = ItemCosts.ITEM.POWER_X2SCOIN_LEVEL2;
			}
			else if(GlobalData.levelX2Coins == 2)
			{
				newItem = ItemCosts.ITEM.POWER_X2SCOIN_LEVEL3;
			}
			else if(GlobalData.levelX2Coins == 3)
			{
				newItem = ItemCosts.ITEM.POWER_X2SCOIN_LEVEL4;
			}
			else if(GlobalData.levelX2Coins == 4)
			{
				newItem = ItemCosts.ITEM.POWER_X2SCOIN_LEVEL5;
			}
			
			item = newItem;
			if(newItem != ItemCosts.ITEM.HEADSTART)
				return GlobalData.totalCoins >= ItemCosts.costs[newItem];
		}

		return false;
	}

	
	public void ButtonBuyClicked()
	{
		// Passes the entry key and the item last set by Fill or CanBuy; for coins_item entries
		// that is the serialized field value.
		GlobalData.ui.uiStore.ButtonBuyClicked(name, item);
	}
}
