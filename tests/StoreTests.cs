/*
 * Tests of the store run against a launched game: each test starts the game inside Isolated.Run,
 * waits three seconds, grants coins or cups, opens the store through a Home button, clicks rows by
 * object path with Host.Run, then checks GlobalData and the row labels. Tests of saved state use
 * two isolated sessions on one prefs file from Isolated.NewPrefs. The first session buys and
 * quits, the second relaunches and reads the values back, and the file is deleted afterwards. Cup
 * purchases for money go through Phone, whose recorded Calls and pending purchase the tests
 * inspect, complete or cancel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests {
	/// <summary>
	/// Read from GlobalData.ui on every use, so it always gives the controller of the running
	/// session.
	/// </summary>
	static UIStoreController Store { get { return GlobalData.ui.uiStore; } }
	/// <summary>
	/// GameObject.Find returns null for an unknown name, and then GetComponent throws, so a renamed
	/// row fails the test with an exception.
	/// </summary>
	static UIStoreItem Row(string name) { return GameObject.Find(name).GetComponent<UIStoreItem>(); }

	/// <summary>Home's Store button (or its Me or cups button); the store opens on that tab.</summary>
	static void OpenStore(string button = "ButtonStoreClicked") {
		// The click command must answer with an empty string; any other reply fails the test
		// before the wait.
		Assert.Equal("", Host.Run("click " + button));
		Host.Wait(1);
		Assert.True(Store.visible);
	}

	/// <summary>
	/// Every 25-cup button, whether in the store, save-me or the checkpoint, must leave this id as
	/// Phone's pending purchase.
	/// </summary>
	const string Cups25 = "com.melrotia.strikersoccerbrasil.25_cups_";

	[Fact]
	public void CoinsBuyAnUpgradeItemsAMissionSkipAndAGoldenBall() {
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			// 5000 coins cover all four buys: 500 for the upgrade, 400 for the shirt, 300 for the
			// skip and 1000 for the golden ball, leaving 2800.
			GlobalData.AwardCoins(5000);
			OpenStore();
			int shirts = GlobalData.nSamarretes;
			// The second session checks the literal 300, so this assert ties that literal to the
			// skip cost at the current mission level.
			int skip = GlobalData.GetSkipCost(MissionControl.missionLevel);
			Assert.Equal(300, skip);

			Host.Run("click coins_upgrade_jump/ButtonBuyClicked");
			Assert.Equal(2, GlobalData.levelJump);
			Assert.Equal("Super jump Lv.2", Row("coins_upgrade_jump").labelName.text);
			// After the buy, the row shows level 2 and the next level's price, 3,500, with its
			// colour tag.
			Assert.Equal("[ffff00]3,500", Row("coins_upgrade_jump").labelButton.text);

			Host.Run("click coins_item_shirt/ButtonBuyClicked");
			Assert.Equal(shirts + 1, GlobalData.nSamarretes);
			Assert.Equal("You have: " + (shirts + 1), Row("coins_item_shirt").labelCurrent.text);

			Host.Run("click item_skip2/ButtonBuyClicked");
			Assert.True(MissionControl.activeMissions[1].completed);
			Assert.False(Row("item_skip2").button.isEnabled);

			// 5000 - 500 - 400 - 300 leaves 3800 after the first three buys.
			Assert.Equal(5000 - 500 - 400 - skip, GlobalData.totalCoins);
			Assert.Equal(LocaleManager.formatNumber(GlobalData.totalCoins), Store.labelCoins.text);

			// The golden ball charges 1000 and switches the UI to the mystery screen in its store
			// mode, leaving 2800.
			Host.Run("click coins_item_goldenball/ButtonBuyClicked");
			Assert.Equal(UI.STATE.MYSTERY, GlobalData.ui.getState());
			Assert.True(UIMysteryController.isGoldenBallStore);
			Assert.Equal(5000 - 500 - 400 - skip - 1000, GlobalData.totalCoins);
			// Quitting ends this session; the next one reads the same prefs file and expects every
			// purchase above to be there.
			Host.Quit();
		}, prefs);
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			Assert.Equal(2, GlobalData.levelJump);
			Assert.Equal(5000 - 500 - 400 - 300 - 1000, GlobalData.totalCoins);
			Assert.True(MissionControl.activeMissions[1].completed);
			// Opened again, the header's cups label keeps its width.
			OpenStore();
			// The width is taken on the first opening and compared after a close and a second
			// opening.
			int width = Store.labelCups.width;
			Host.Run("click ButtonClose");
			Host.Wait(1);
			OpenStore();
			Assert.Equal(width, Store.labelCups.width);
		}, prefs);
		// Deleted only after both sessions, since they share the file.
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void CupsBuyCoinsAndADoubleCoinsBonusThatRunsOut() {
		Isolated.Run(this, () => {
			// A player past the first run's tutorial, which slows the game's time (and the bonus').
			PlayerPrefs.SetInt("TUTORIAL_COMPLETED", 1);
			Host.Launch();
			Host.Wait(3);
			GlobalData.AwardCups(20);
			OpenStore("ButtonStoreCupsClicked");

			// The buy button only opens the confirmation; the coins arrive on ButtonConfirm. Cups
			// stay at 20 after this buy, while the double-coins buy takes 6 (20 to 14).
			Host.Run("click COINS1/ButtonBuyClicked");
			Assert.Equal("Buy 2,500 coins?", Store.confirmCoinsPurchase.labelDescription.text);
			Host.Run("click confirmCoinsPurchase/ButtonConfirm");
			Assert.Equal(2500, GlobalData.totalCoins);
			Assert.Equal(20, GlobalData.totalCups);
			Assert.Equal("2,500", Store.labelCoins.text);
			Assert.False(Store.confirmCoinsPurchase.gameObject.activeSelf);

			Host.Run("click DOUBLE_COINS_1/ButtonBuyClicked");
			Host.Run("click confirmCoinsPurchase/ButtonConfirm");
			Assert.Equal(14, GlobalData.totalCups);
			Assert.Equal(2, GlobalData.doubleCoinsMult);
			Host.Wait(1);
			// One second after buying, the timer reads nine minutes and fifty-odd seconds; the
			// pattern allows any second from 50 to 59.
			Assert.Matches("^00:09:5[0-9]$", Store.labelDoubleDTimer.text);

			// The HUD shows it in the next run.
			Host.Run("click ButtonHomeClicked");
			Host.Run("click ButtonPlayClicked");
			Host.Wait(6);
			UILabel hud = GlobalData.ui.uiGame.labelDoubleCoins;
			Assert.True(hud.gameObject.activeInHierarchy);
			Assert.Equal("X2", hud.text);

			// Ten minutes of play are not waited for: the bonus is let down to its last second.
			GlobalData.secondsLeftDoubleCoins = 1f;
			// Two seconds let the last second run out: the multiplier returns to 1 and the HUD
			// label is hidden.
			Host.Wait(2);
			Assert.Equal(1, GlobalData.doubleCoinsMult);
			Assert.False(hud.gameObject.activeSelf);
		});
	}

	[Fact]
	public void CupsForMoneyStayUnpaidUntilTheStoreCompletesThem() {
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			// The prices and the restore at start.
			Assert.Contains(Phone.Calls, c => c.method == "setProductsIAB");
			Assert.Contains(Phone.Calls, c => c.method == "restorePurchasesIAB");
			OpenStore("ButtonStoreCupsClicked");
			// The price text comes from the product list set at start and must contain the
			// formatted local price.
			Assert.Contains("0,89 €", Row("TIER1_CUPS").labelButton.text);

			int cups = GlobalData.totalCups;
			// Buying only leaves a pending purchase with Phone; three seconds later the cups have
			// not changed.
			Host.Run("click TIER2_CUPS/ButtonBuyClicked");
			Assert.Equal(Cups25, Phone.PendingPurchase);
			Host.Wait(3);
			Assert.Equal(cups, GlobalData.totalCups);

			// Completing the pending purchase must succeed; after 1.5 seconds the 25 cups are
			// added, the header label follows, and the last IAB call is the message read.
			Assert.True(Phone.CompletePurchase());
			Host.Wait(1.5f);
			Assert.Equal(cups + 25, GlobalData.totalCups);
			Assert.Equal(LocaleManager.formatNumber(cups + 25), Store.labelCups.text);
			Assert.Equal("unityMessageReadIAB", Phone.Calls.Last(c => c.method.EndsWith("IAB")).method);

			// Save-me's and the checkpoint's buy buttons ask for the same 25 cups.
			GlobalData.ui.uiGame.uiSaveMe.ButtonBuyCupsClicked();
			Assert.Equal(Cups25, Phone.PendingPurchase);
			// Cancelling clears the save-me purchase so the checkpoint button can start its own.
			// Its purchase is never completed, so the cups stay at cups + 25.
			Assert.True(Phone.CancelPurchase());
			GlobalData.ui.uiGame.ButtonBuyCupsGK();
			Assert.Equal(Cups25, Phone.PendingPurchase);
			Host.Wait(3);
			Assert.Equal(cups + 25, GlobalData.totalCups);
		});
	}

	[Fact]
	public void AStyleIsBoughtChosenSavedAndWornInTheNextRun() {
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			// 3000 coins buy the red style at 2000, leaving the 1000 checked below.
			GlobalData.AwardCoins(3000);
			OpenStore("ButtonStoreMeClicked");
			UIMeController me = Store.me;
			Assert.Equal("Mark", me.labelName.text);
			Assert.Equal("Classic", me.labelStyle.text);

			// Selecting row 1 previews it: its name, its cost, and its texture on the preview
			// mesh. Buying it also makes it the chosen style.
			Host.Run("click styles/1/ButtonClicked");
			Assert.Equal("Red", me.labelStyle.text);
			Assert.Equal("[ffff00]2,000", me.labelCost.text);
			Assert.Equal("red", me.preview.skinnedMeshRenderers[0].material.mainTexture.name);
			Host.Run("click me/ButtonBuyClicked");
			Assert.Equal(1000, GlobalData.totalCoins);
			Assert.Equal(1, GlobalData.currentCharacterStyle);
			Assert.False(me.goBuy.activeSelf);
			Assert.True(me.goChosen.activeSelf);

			// Back to the classic one, and the bought one chosen again.
			Host.Run("click styles/0/ButtonClicked");
			Host.Run("click me/ButtonChooseClicked");
			Assert.Equal(0, GlobalData.currentCharacterStyle);
			Host.Run("click styles/1/ButtonClicked");
			// A style already bought shows no buy button, and choosing it spends nothing.
			Assert.False(me.goBuy.activeSelf);
			Host.Run("click me/ButtonChooseClicked");
			Assert.Equal(1, GlobalData.currentCharacterStyle);
			Assert.Equal(1000, GlobalData.totalCoins);

			// Leaving the tab frees the preview.
			Host.Run("click ButtonCoinsClicked");
			Assert.Null(me.preview.skinnedMeshRenderers[0].material.mainTexture);
			Host.Quit();
		}, prefs);
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			Host.Run("click ButtonPlayClicked");
			Host.Wait(6);
			Assert.Equal(PlayerController.STATE.RUN, GlobalData.status);
			// In the second session the saved style 1 is worn on the character's mesh in the run.
			SkinnedMeshRenderer mark = GameObject.Find("Player/C_Mark/mesh").GetComponent<SkinnedMeshRenderer>();
			Assert.True(mark.enabled);
			Assert.Equal("red", mark.material.mainTexture.name);
		}, prefs);
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void TheFirstJumpUpgradeAfterTheGoHomeTutorialIsFree() {
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			// The stats screen as a run's end opens it (fromGame): it shows the go-home tutorial.
			UIStatsController.fromGame = true;
			GlobalData.ui.SetState(UI.STATE.STATS);
			Host.Wait(1);
			// The go-home tutorial moves the upgrade tutorial to state 1; opening the store moves
			// it on to 3, where the jump upgrade is offered free.
			Assert.Equal(1, GlobalData.tutorialUpgradeState);
			Host.Run("click Stats/ButtonCloseClicked");
			Host.Wait(1);
			OpenStore();
			Assert.Equal(3, GlobalData.tutorialUpgradeState);
			Assert.Equal("Free", Row("coins_upgrade_jump").labelButton.text);

			Host.Run("click coins_upgrade_jump/ButtonBuyClicked");
			Assert.Equal(2, GlobalData.levelJump);
			// No coins were granted, so a balance of 0 after the level rise shows nothing was
			// charged.
			Assert.Equal(0, GlobalData.totalCoins);
			Assert.True(GlobalData.DidTutorialUpgrade());
			Assert.Equal("[ffff00]3,500", Row("coins_upgrade_jump").labelButton.text);
			Host.Quit();
		}, prefs);
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			Assert.Equal(2, GlobalData.levelJump);
			Assert.True(GlobalData.DidTutorialUpgrade());
			// Once only: the next one costs coins.
			OpenStore();
			// Still with no coins, this buy is refused and the level stays at 2.
			Host.Run("click coins_upgrade_jump/ButtonBuyClicked");
			Assert.Equal(2, GlobalData.levelJump);
		}, prefs);
		System.IO.File.Delete(prefs);
	}

	// A refused purchase spends, awards and reports nothing.
	[Fact]
	public void TooFewCoinsOrCupsBuyNothing() {
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			// 300 coins are too few for the jump upgrade, which costs 500.
			GlobalData.AwardCoins(300);
			int cups = GlobalData.totalCups;
			OpenStore();
			// Cleared so that only the calls made by the refused buys below are checked.
			Phone.Calls.Clear();

			// Coins: nothing spent or reported, and the trophies tab opens.
			Host.Run("click coins_upgrade_jump/ButtonBuyClicked");
			Assert.Equal(1, GlobalData.levelJump);
			Assert.Equal(300, GlobalData.totalCoins);
			Assert.DoesNotContain(Phone.Calls, c => c.method == "trackEvent" && c.args[0].ToString() == "Coins Gastadas");
			Assert.False(Store.realButton.isEnabled);
			Assert.True(Store.scrollViewReal.gameObject.activeSelf);

			// Cups for coins: no confirmation.
			Host.Run("click COINS2/ButtonBuyClicked");
			Assert.False(Store.confirmCoinsPurchase.gameObject.activeSelf);
			Assert.Equal(cups, GlobalData.totalCups);

			// A style for coins, and one for cups.
			Host.Run("click ButtonMeClicked");
			Host.Run("click styles/1/ButtonClicked");
			Host.Run("click me/ButtonBuyClicked");
			// Style 1 costs 2000 coins, which the 300 cannot cover. The refusal again opens the
			// tab checked here.
			Assert.False(GlobalData.characterData.characters[0].styles[1].purchased);
			Assert.True(Store.scrollViewReal.gameObject.activeSelf);
			Host.Run("click ButtonMeClicked");
			Host.Run("click styles/2/ButtonClicked");
			Host.Run("click me/ButtonBuyClicked");
			Assert.False(GlobalData.characterData.characters[0].styles[2].purchased);
			Assert.Equal(300, GlobalData.totalCoins);
			Assert.Equal(cups, GlobalData.totalCups);
			Assert.Equal(0, GlobalData.currentCharacterStyle);
		});
	}

	// GlobalData.LoadCurrentCostume: a saved style the character does not have.
	[Fact]
	public void AnOutOfRangeSavedStyleFallsBackToTheDefault() {
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => {
			Host.Launch();
			// Preset 2 is saved with style 5, which it does not have; the next session loads it
			// back as style 0, with the classic texture on the C_Cheerleader mesh.
			GlobalData.currentCharacterPreset = 2;
			GlobalData.currentCharacterStyle = 5;
			GlobalData.SaveCurrentCostume();
			Host.Quit();
		}, prefs);
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(1);
			Assert.Equal(0, GlobalData.currentCharacterStyle);
			Assert.Equal("classic", GameObject.Find("Player/C_Cheerleader/mesh").GetComponent<SkinnedMeshRenderer>().material.mainTexture.name);
		}, prefs);
		System.IO.File.Delete(prefs);
	}
}
