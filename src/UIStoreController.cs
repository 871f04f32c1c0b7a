/*
 * Runs the store panel, which has three views: coin items, cup offers (the real view) and the me
 * sub-panel. The Button*Clicked methods switch between these views by toggling the scroll views
 * and disabling the button of the view being shown. Reset rebuilds the panel each time it opens:
 * it refreshes the balances, refills the active items, collapses the descriptions, sets up the
 * upgrade tutorial and re-chains the badge anchors, then uses the static meAccess and RealAccess
 * flags to jump to one view. ButtonBuyClicked routes a purchase by the item string and the ITEM
 * value, then refreshes the labels and items. Update handles the back or menu key and redraws the
 * double-coins countdown.
 */
using UnityEngine;

public class UIStoreController : UIPanelGeneric
{

	public UISprite		    itemFacebookConnect;
	public UILabel			labelCupsReal;
	public UIConfirmationCoinsPurchase confirmCoinsPurchase;

	/// <summary>
	/// One-shot request that Reset reads and clears to open the real view. It is ignored while
	/// meAccess is set. The login callback in ButtonBuyClicked sets it just before calling Reset.
	/// </summary>
	public static bool		RealAccess;
	public UILabel labelCoins;
	public UILabel labelCups;

	public UISprite headerBG;


	public UIScrollView scrollViewCoins = null;
	public UIScrollView scrollViewReal = null;

	public UIMeController me = null;
	public UIStoreItem[] items = null;
	public UISprite[] expands = null;

	public UIButton meButton = null;
	public UIButton coinsButton = null;
	public UIButton realButton = null;

	public UITutorialStoreUpgrade tutorialUpgrade = null;

	public UISprite spritePastillaFBConnect;
	public UISprite spritePAstillaInvite;

	public UILabel labelCupsTitle;

	public UILabel 	labelDoubleDTimer;

	public UISprite spriteHeaderCoin;

	public UISprite spriteHeaderCup;

	public UISprite spriteVideoReward;

	public UILabel labelKeys;

	private void OnEnable()
	{
		// The handler is added only while the panel is enabled and removed in OnDisable, so a
		// disabled panel's items are not refilled by price changes.
		InAppsRunner.eventPricesShoulUpdate += UpdatePrices;
	}
	private void OnDisable()
	{
		InAppsRunner.eventPricesShoulUpdate -= UpdatePrices;
	}


	/// <summary>
	/// Unlike the other refill loops, this one also skips null slots, so a missing entry in items
	/// is tolerated here.
	/// </summary>
	private void UpdatePrices()
	{
		for(int i = 0; i < items.Length; i++)
		{
			if(items[i] == null || !items[i].gameObject.activeSelf)
			{
				continue;
			}
			items[i].Fill();
		}
	}


	/// <summary>
	/// Reset checks this before RealAccess. If both are set, the me view opens, and RealAccess
	/// stays set until a later Reset.
	/// </summary>
	public static bool meAccess = false;
	/// <summary>
	/// Zero means the width has not been captured yet.
	/// </summary>
	private int labelCupsWidth = 0;
	/// <summary>
	/// Writes both totals as formatted numbers. Then it re-anchors the two labels first, followed
	/// by the header sprites and the background.
	/// </summary>
	public void UpdateCoinsCupsLabels(){
		labelCoins.text = LocaleManager.formatNumber(GlobalData.totalCoins);
		labelCups.text = LocaleManager.formatNumber(GlobalData.totalCups);
		labelCups.UpdateAnchors();
		labelCoins.UpdateAnchors();
		spriteHeaderCoin.UpdateAnchors();
		spriteHeaderCup.UpdateAnchors();
		headerBG.UpdateAnchors();

		// Widened after the anchors are updated to twice the width it had the first time, so
		// repeated calls do not widen it further.
		if(labelCupsWidth == 0) labelCupsWidth = labelCups.width;
		labelCups.width = labelCupsWidth*2;
		
	}

	public override void Reset()
	{
		UpdateCoinsCupsLabels();
		confirmCoinsPurchase.gameObject.SetActive(false);
		// The coins view is activated before the items are filled, and the real view is hidden
		// only after its scroll position is reset. A real view left open is therefore reset before
		// it is hidden.
		scrollViewCoins.gameObject.SetActive(true);
		/*
		 * cargar lo necesairo para los items de cada pestanya
		 */
		meButton.isEnabled = true;
		// A disabled tab button marks the current view, so Reset always starts on the coins view.
		coinsButton.isEnabled = false;
		realButton.isEnabled = true;
		for(int i = 0; i < items.Length; i++)
		{
			if(!items[i].gameObject.activeSelf)
			{
				continue;
			}
			items[i].Fill();
		}
		if(scrollViewCoins.gameObject.activeSelf == true)
		{
			scrollViewCoins.ResetPosition();
		}
		if(scrollViewReal.gameObject.activeSelf == true)
		{
			scrollViewReal.ResetPosition();
		}

		for(int i = 0; i < expands.Length; i++)
		{
			// 200 is the collapsed ratio. ExpandGBButtonclicked treats anything above 100 as
			// collapsed.
			expands[i].aspectRatio = 200f;
			expands[i].UpdateAnchors();
		}
		me.gameObject.SetActive(false);
		scrollViewReal.gameObject.SetActive(false);


		// The tutorial starts only if the upgrade tutorial is not done and its state is 2. Moving
		// the state to 3 is what lets ButtonBuyClicked finish it on a jump upgrade.
		if(GlobalData.DidTutorialUpgrade() == false && GlobalData.tutorialUpgradeState == 2)
		{
			GlobalData.tutorialUpgradeState = 3;
			tutorialUpgrade.gameObject.SetActive(true);
			tutorialUpgrade.Enable();
		}
		else
		{
			// The tutorial object is active in both branches. Only Enable or Disable decides its
			// behaviour.
			tutorialUpgrade.gameObject.SetActive(true);
			tutorialUpgrade.Disable();
		}

		// The connect badge shows only if the login cups were never given and the user is not
		// logged in. It is chained under the invite badge, and the cups title goes 20 units under
		// it. Otherwise the title anchors 20 units under the invite badge.
		bool	givenCups = Keys.GetInt("GIVEN_CUPS_FOR_LOGIN_FB", 0) == 1;
		if (!givenCups && !FacebookCore.instance.isLoggedIn ()) 
		{
			spritePastillaFBConnect.gameObject.SetActive(true);
			spritePastillaFBConnect.topAnchor.target = spritePAstillaInvite.transform;
			spritePastillaFBConnect.topAnchor.absolute = 0;

			labelCupsTitle.topAnchor.target = spritePastillaFBConnect.transform;
			labelCupsTitle.topAnchor.absolute = -20;
		} 
		else if(givenCups || FacebookCore.instance.isLoggedIn())
		{
			spritePastillaFBConnect.gameObject.SetActive(false);

			labelCupsTitle.topAnchor.target = spritePAstillaInvite.transform;
			labelCupsTitle.topAnchor.absolute = -20;
		}

		// These checks run after the coins view has been set up, so a requested view overrides it.
		if(meAccess)
		{
			meAccess = false;
			ButtonMeClicked();
		}
		else if(RealAccess)
		{
			RealAccess = false;
			ButtonRealClicked();
		}

		// Only a negative value hides the timer here. Zero still shows it, but Update hides it at
		// zero or below.
		if(GlobalData.secondsLeftDoubleCoins < 0){
			labelDoubleDTimer.transform.parent.gameObject.SetActive(false);
			labelDoubleDTimer.text = string.Empty;
		}else{
			labelDoubleDTimer.transform.parent.gameObject.SetActive(true);
		}

		// When a rewarded video is available, its badge is inserted between the keys label and the
		// invite badge. Otherwise the invite badge anchors directly to the keys label.
		if(AdVideoManager.isAwardedVideoAvailable())
		{
			spriteVideoReward.gameObject.SetActive(true);
			spriteVideoReward.topAnchor.target = labelKeys.transform;
			spriteVideoReward.topAnchor.absolute = 0;

			spritePAstillaInvite.topAnchor.target = spriteVideoReward.transform;
			spritePAstillaInvite.topAnchor.absolute = 0;
		}
		else
		{
			spriteVideoReward.gameObject.SetActive(false);

			spritePAstillaInvite.topAnchor.target = labelKeys.transform;
			spritePAstillaInvite.topAnchor.absolute = 0;
		}
			
	}


	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
		{
			if(visible)
			{
				ButtonClose();
			}
		}

		// The countdown is refreshed only while the target frame rate is above 1.
		if(Application.targetFrameRate > 1)
		{
			if(GlobalData.secondsLeftDoubleCoins <= 0)
			{
				labelDoubleDTimer.text = string.Empty;
				labelDoubleDTimer.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				labelDoubleDTimer.transform.parent.gameObject.SetActive(true);

				// Each part comes from the floored total. For example, 3725.9 seconds floors to
				// 3725, giving 1 hour, then 125 % 3600 = 125, so 2 minutes and 5 seconds:
				// "01:02:05". The format "00" pads but does not cap, so 100 hours prints three
				// digits.
				int hours = Mathf.FloorToInt(GlobalData.secondsLeftDoubleCoins) / 3600;
				int minutes = (Mathf.FloorToInt(GlobalData.secondsLeftDoubleCoins) % 3600) / 60;
				int seconds = (Mathf.FloorToInt(GlobalData.secondsLeftDoubleCoins) % 3600) % 60;
				labelDoubleDTimer.text = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
			}
		}
	}

	public void ButtonClose()
	{
		GlobalData.ui.SetState(UI.STATE.HOME, 0, 0, 0);
	}


	/// <summary>
	/// The item string picks the branch and t picks the offer within it. Whatever branch runs, the
	/// balances and active items are refreshed at the end.
	/// </summary>
	public void ButtonBuyClicked(string item, ItemCosts.ITEM t)
	{
		/*
		 * buy item
		 */

		if(GlobalData.DidTutorialUpgrade() == false &&
		   GlobalData.tutorialUpgradeState == 3 &&
		   item.Contains("coins_upgrade") &&
		   item.Contains("jump"))
		{
			// During tutorial state 3, a jump upgrade is granted without calling Buy, so no coins
			// are spent. The level is clamped to 1..5, the powers are saved, and the tutorial is
			// marked done.
			GlobalData.levelJump++;
			GlobalData.levelJump = Mathf.Clamp(GlobalData.levelJump, 1, 5);

			GlobalData.SavePowers();
			GlobalData.DoneTutorialUpgrade();

			for(int i = 0; i < items.Length; i++)
			{
				if(!items[i].gameObject.activeSelf)
				{
					continue;
				}
				items[i].Fill();
			}

			tutorialUpgrade.Disable();
		}
		else if(item == "real_keys")
		{

			// Every option in the real-keys branch is selected by t alone.
			if(t == ItemCosts.ITEM.CONNECT_FACEBOOK)
			{
				mobileIntegration.trackEvent("Social", "Conectar", "Social-Conectar-Shop", 6000);
				// On a successful login, both scores are sent. The 15 cups are granted only if the
				// persisted key is still 0, and setting it to 1 stops a second grant. RealAccess
				// is set before Reset so the panel reopens on the real view.
				FacebookCore.instance.Login("user_friends", delegate(bool result) {
					if (result) {
						CloudScore.GetInstance().SendScore(GlobalData.highScore, 0);
						int maxGkDef = GlobalData.GetMaxGKDefeated();
						CloudScore.GetInstance().SendScore(maxGkDef, 1);
						if(Keys.GetInt("GIVEN_CUPS_FOR_LOGIN_FB", 0) == 0)
						{
							GlobalData.AwardCups(15);
							GlobalData.ui.uiComon.ShowCupsAward(15);
							Keys.SetInt("GIVEN_CUPS_FOR_LOGIN_FB", 1);
							mobileIntegration.trackEvent("Trofeos Recibidos", "Social Conectar", "TrofeosRecibidos-Social-Shop-Conectar-Facebook", 15);
						}
						RealAccess = true;
						meAccess = false;
						Reset();
						Keys.SaveCloudState();
					}
				});
			}
			else if(t == ItemCosts.ITEM.INVITE_FRIEND)
			{
				mobileIntegration.trackEvent("Social", "Invitar", "Social-Invitar-Shop", 400);
				(FacebookCore.GetInstance() as FacebookRunner).Invite();
			}
			else if(t == ItemCosts.ITEM.WATCH_VIDEO)
			{
				if(AdVideoManager.isAwardedVideoAvailable())
				{
					// The callback grants 1 cup and calls Reset. Because RealAccess is not set
					// here, it then calls ButtonRealClicked directly to return to the real view.
					AdVideoManager.ShowAwardedVideo(delegate(string name, int n) {
						Debug.Log("Award cup for viewing video");
						mobileIntegration.trackEvent("Trofeos Recibidos", "Ver Video", "TrofeosRecibidos-Shop-Video", 1);
						GlobalData.AwardCups(1);
						GlobalData.ui.uiComon.ShowCupsAward(1);
						Reset();
						ButtonRealClicked();
					});
				}
			}
			else if(t == ItemCosts.ITEM.TIER1_CUPS)
			{
				Debug.Log("purchase tier 1 "+InAppBase.GetInstance().getProductList());
				Debug.Log("purchase tier 2 "+InAppBase.GetInstance().getProductList()[0]);
				// The cup tiers map in order to product list positions 0 to 5, from TIER1 up to
				// TIER6.
				InAppBase.GetInstance().RequestPurchase(InAppBase.GetInstance().getProductList()[0].name_id);
			}
			else if(t == ItemCosts.ITEM.TIER2_CUPS)
			{
				InAppBase.GetInstance().RequestPurchase(InAppBase.GetInstance().getProductList()[1].name_id);
			}
			else if(t == ItemCosts.ITEM.TIER3_CUPS)
			{
				InAppBase.GetInstance().RequestPurchase(InAppBase.GetInstance().getProductList()[2].name_id);
			}
			else if(t == ItemCosts.ITEM.TIER4_CUPS)
			{
				InAppBase.GetInstance().RequestPurchase(InAppBase.GetInstance().getProductList()[3].name_id);
			}
			else if(t == ItemCosts.ITEM.TIER5_CUPS)
			{
				InAppBase.GetInstance().RequestPurchase(InAppBase.GetInstance().getProductList()[4].name_id);
			}
			else if(t == ItemCosts.ITEM.TIER6_CUPS)
			{
				InAppBase.GetInstance().RequestPurchase(InAppBase.GetInstance().getProductList()[5].name_id);
			}
			else if(t == ItemCosts.ITEM.COINS1)
			{
				// If the cups do not cover the cost, nothing happens. Otherwise the confirmation
				// opens with a coin amount for each pack, rising from 2500 for COINS1 to 500000
				// for COINS5.
				if (GlobalData.totalCups >= ItemCosts.costs[t]) 
				{
					confirmCoinsPurchase.gameObject.SetActive(true);
					confirmCoinsPurchase.Fill(2500, t);
				}
			}
			else if(t == ItemCosts.ITEM.COINS2)
			{
				if (GlobalData.totalCups >= ItemCosts.costs[t]) 
				{
					confirmCoinsPurchase.gameObject.SetActive(true);
					confirmCoinsPurchase.Fill(15000, t);
				}
			}
			else if(t == ItemCosts.ITEM.COINS3)
			{
				if (GlobalData.totalCups >= ItemCosts.costs[t]) 
				{
					confirmCoinsPurchase.gameObject.SetActive(true);
					confirmCoinsPurchase.Fill(50000, t);
				}
			}
			else if(t == ItemCosts.ITEM.COINS4)
			{
				if (GlobalData.totalCups >= ItemCosts.costs[t]) 
				{
					confirmCoinsPurchase.gameObject.SetActive(true);
					confirmCoinsPurchase.Fill(150000, t);
				}
			}
			else if(t == ItemCosts.ITEM.COINS5)
			{
				if (GlobalData.totalCups >= ItemCosts.costs[t]) 
				{
					confirmCoinsPurchase.gameObject.SetActive(true);
					confirmCoinsPurchase.Fill(500000, t);
				}
			}
			else if(t == ItemCosts.ITEM.DOUBLE_COINS_1 || 
			t == ItemCosts.ITEM.DOUBLE_COINS_2 || t == ItemCosts.ITEM.DOUBLE_COINS_3 ||
				t == ItemCosts.ITEM.DOUBLE_COINS_4)
			{
				if (GlobalData.totalCups >= ItemCosts.costs[t]) 
				{
					confirmCoinsPurchase.gameObject.SetActive(true);
					// Double-coins offers pass 0 as the amount, and only t tells them apart.
					confirmCoinsPurchase.Fill(0, t);
				}
			}
		}
		else if(item.Contains("coins_item"))
		{
			if(t == ItemCosts.ITEM.SHIRT)
			{
				// The flag is set before Buy runs, so it stays set even if the purchase fails.
				GlobalData.buyDrinkFromStore = true;
			}
			// A failed Buy sends the user to the real view.
			if(GlobalData.Buy(t))
			{
				if(t == ItemCosts.ITEM.GOLDEN_BALL)
				{
					UIMysteryController.isGoldenBallStore = true;
					mobileIntegration.trackEvent("Objetos recibidos", "Store",  "ObjetosRecibidos-Store-Objeto-SurpriseBall", ItemCosts.costs[ItemCosts.ITEM.GOLDEN_BALL]);
					// The golden ball leaves the store for the mystery state and sets the flag
					// that state reads first.
					GlobalData.ui.SetState(UI.STATE.MYSTERY, 0, 0, 0);
				}
				else if(t == ItemCosts.ITEM.HEADSTART)
				{
					GlobalData.AwardInitialShoot(1);
					mobileIntegration.trackEvent("Objetos recibidos", "Store",  "ObjetosRecibidos-Store-Objeto-SuperBolaVoladora", ItemCosts.costs[ItemCosts.ITEM.HEADSTART]);
					Keys.SaveCloudState();
				}
				else if(t == ItemCosts.ITEM.PLUS5)
				{
					GlobalData.AwardPlus5(1);
					mobileIntegration.trackEvent("Objetos recibidos", "Store",  "ObjetosRecibidos-Store-Objeto-5PuntosExtra", ItemCosts.costs[ItemCosts.ITEM.PLUS5]);
					Keys.SaveCloudState();
				}
				else if(t == ItemCosts.ITEM.SHIRT)
				{
					GlobalData.AwardShirt(1);
					mobileIntegration.trackEvent("Objetos recibidos", "Store",  "ObjetosRecibidos-Store-Objeto-EnergyDrink", ItemCosts.costs[ItemCosts.ITEM.SHIRT]);
					Keys.SaveCloudState();
				}
			}
			else
			{
				ButtonRealClicked();
			}

		}
		else if(item.Contains("coins_upgrade"))
		{
			if(GlobalData.Buy(t))
			{

				// Substrings are tested in this order and only the first match is raised. Each
				// level is clamped to 1..5, so buying at level 5 spends coins without raising it.
				if(item.Contains("shot"))
				{
					GlobalData.levelPowerShot++;
					GlobalData.levelPowerShot = Mathf.Clamp(GlobalData.levelPowerShot, 1, 5);
					Keys.SaveCloudState();
				}
				else if(item.Contains("jump"))
				{
					GlobalData.levelJump++;
					GlobalData.levelJump = Mathf.Clamp(GlobalData.levelJump, 1, 5);
					Keys.SaveCloudState();
				}
				else if(item.Contains("magnet"))
				{
					GlobalData.levelMagnet++;
					GlobalData.levelMagnet = Mathf.Clamp(GlobalData.levelMagnet, 1, 5);
					Keys.SaveCloudState();
				}
				else if(item.Contains("x2score"))
				{
					GlobalData.levelX2Score++;
					GlobalData.levelX2Score = Mathf.Clamp(GlobalData.levelX2Score, 1, 5);
					Keys.SaveCloudState();
				}
				else if(item.Contains("x2coin"))
				{
					GlobalData.levelX2Coins++;
					GlobalData.levelX2Coins = Mathf.Clamp(GlobalData.levelX2Coins, 1, 5);
					Keys.SaveCloudState();
				}
				// This runs after every successful upgrade purchase, including one whose string
				// matched none of the names.
				GlobalData.SavePowers();
			}
			else
			{
				ButtonRealClicked();
			}
		}
		else if(item.Contains("item_skip"))
		{
			bool ret = GlobalData.Buy(ItemCosts.ITEM.SKIP_MISSION);
			if(ret)
			{
				// The single character right after "item_skip" is the one-based mission slot. For
				// example, "item_skip2" gives which = 2, so SetCompleted(1) is called. Buy has
				// already charged before the parse.
				int which = int.Parse(item.Substring("item_skip".Length, 1));
				mobileIntegration.trackEvent("Coins Gastadas", "Completar Mision", "CoinsGastadas-Store-Mision-nivel-"+MissionControl.missionLevel.ToString()+"-"+which.ToString(), GlobalData.GetSkipCost(MissionControl.missionLevel));
				MissionControl.SetCompleted(which-1);

				MissionControl.CheckLevelUp();
				Keys.SaveCloudState();
			}
			else
			{
				ButtonRealClicked();
			}
		}

		// Unlike UpdateCoinsCupsLabels, this refresh sets only the text and does not update any
		// anchors.
		labelCoins.text = LocaleManager.formatNumber(GlobalData.totalCoins);
		labelCups.text = LocaleManager.formatNumber(GlobalData.totalCups);
		for(int i = 0; i < items.Length; i++)
		{
			if(!items[i].gameObject.activeSelf)
			{
				continue;
			}
			items[i].Fill();
		}
	}

	public void ButtonCoinsClicked()
	{
		// The me panel is released before it is deactivated. ButtonRealClicked and
		// ButtonHomeClicked follow the same order.
		if(me.gameObject.activeSelf)
		{
			me.Release();
		}
		scrollViewReal.gameObject.SetActive(false);
		me.gameObject.SetActive(false);
		scrollViewCoins.gameObject.SetActive(true);

		scrollViewCoins.ResetPosition();

		// Switching views always closes a pending coin-purchase confirmation.
		confirmCoinsPurchase.gameObject.SetActive(false);

		meButton.isEnabled = true;
		coinsButton.isEnabled = false;
		realButton.isEnabled = true;

	}

	/// <summary>
	/// Mirror of ButtonCoinsClicked: the real view is shown, its scroll position is reset, and only
	/// its button is disabled.
	/// </summary>
	public void ButtonRealClicked()
	{
		if(me.gameObject.activeSelf)
		{
			me.Release();
		}
		meButton.isEnabled = true;
		coinsButton.isEnabled = true;
		realButton.isEnabled = false;

		me.gameObject.SetActive(false);
		scrollViewCoins.gameObject.SetActive(false);
		scrollViewReal.gameObject.SetActive(true);
		scrollViewReal.ResetPosition();

		confirmCoinsPurchase.gameObject.SetActive(false);
	}

	public void ButtonHomeClicked()
	{
		if(me.gameObject.activeSelf)
		{
			me.Release();
		}
		GlobalData.ui.SetState(UI.STATE.HOME, 0, 0, 0);
	}

	public void ExpandGBButtonclicked()
	{
		// The index is the segment after the first underscore in the hit collider's name. For
		// example, a name "x_3" selects expands[3].
		int index =  int.Parse(UICamera.lastHit.collider.name.Split('_')[1]);

		if(expands[index].aspectRatio > 100f)
		{
			ExpandDescription(index);
		}
		else
		{
			CollapseDescription(index);
		}	
	}

	public void ButtonMeClicked()
	{
		// This early return keeps me.Reset from running again while the me panel is already shown.
		if(me.gameObject.activeSelf)
		{
			return;
		}
		confirmCoinsPurchase.gameObject.SetActive(false);
		scrollViewReal.gameObject.SetActive(false);
		scrollViewCoins.gameObject.SetActive(false);

		meButton.isEnabled = false;
		coinsButton.isEnabled = true;
		realButton.isEnabled = true;

		me.gameObject.SetActive(true);
		me.Reset();


	}

	void ExpandDescription(int index)
	{
		// 4.2 is the expanded ratio. After changing it, the panel is refreshed so the layout
		// updates.
		expands[index].aspectRatio = 4.2f;
		myPanel.Refresh();
	}

	void CollapseDescription(int index)
	{
		// Restores the collapsed ratio that Reset also applies.
		expands[index].aspectRatio = 200f;
		myPanel.Refresh();
	}
} //class
