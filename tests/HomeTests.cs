/*
 * Checks the home screen and what it leads to: moving between screens and back, the store's tabs
 * and upgrade tutorial, the daily-login window, missions completed in a run or skipped for coins,
 * and the stock spent from the power slots at a run's start, with pause. Launch and Play wait
 * fixed seconds for the game to get there. Offered and ClickSlot find a power slot waiting for a
 * press and click its button by scene path. Tests over several launches share one prefs file from
 * NewPrefs, and AfterTutorial makes a first launch that later launches find as a returning
 * player's save.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests {
	/// <summary>
	/// Three seconds lets the preload finish and the home screen come up.
	/// </summary>
	static void Launch() {
		Host.Launch();
		Host.Wait(3);
	}

	/// <summary>A first launch that leaves the tutorial done and the given stock saved, as a later launch finds it.</summary>
	static void AfterTutorial(Action stock) {
		Launch();
		Keys.SetInt("TUTORIAL_COMPLETED", 1);
		stock();
		Host.Quit();
	}

	static void Play() {
		Host.Run("click ButtonPlayClicked");
		// Five seconds lets the run start before the state is checked.
		Host.Wait(5);
		Assert.Equal(UI.STATE.GAME, GlobalData.ui.getState());
	}

	static UIPower Offered(UIPower.TYPE type) {
		// Returns null when no active slot of that type is waiting, which is how a missing offer
		// is asserted.
		return GlobalData.ui.uiGame.tablepower.GetComponentsInChildren<UIPower>().FirstOrDefault(p => p.gameObject.activeSelf && p.getPower() == type && p.GetState() == UIPower.STATUS.WAITING_FOR_PRESS);
	}

	static void ClickSlot(UIPower slot) {
		Assert.Equal("", Host.Run("click " + Scene.PathOf(slot.transform) + "/button"));
	}

	static void Shown(UI.STATE state, UIPanelGeneric panel) {
		// One second lets the screen change before its state and visibility are checked.
		Host.Wait(1);
		Assert.Equal(state, GlobalData.ui.getState());
		Assert.True(panel.visible);
	}

	[Fact]
	public void HomeButtonsReachEachScreenAndCloseReturnsHome() {
		Isolated.Run(this, () => {
			Launch();
			UI ui = GlobalData.ui;
			Shown(UI.STATE.HOME, ui.uiHome);

			Host.Run("click ButtonMissionsClicked");
			Shown(UI.STATE.MISSIONS, ui.uiMission);
			// Opening a screen hides home rather than stacking on it.
			Assert.False(ui.uiHome.visible);
			Host.Run("key escape");
			Shown(UI.STATE.HOME, ui.uiHome);

			Host.Run("click ButtonStoreClicked");
			Shown(UI.STATE.STORE, ui.uiStore);
			Host.Run("click ButtonClose");
			Shown(UI.STATE.HOME, ui.uiHome);

			Host.Run("click ButtonAchievementsClicked");
			Shown(UI.STATE.ACHIEVEMENTS, ui.uiAch);
			Host.Run("key escape");
			Shown(UI.STATE.HOME, ui.uiHome);

			// Preset to true so the test sees the home button clear it and hide the replay button.
			UIStatsController.fromGame = true;
			Host.Run("click ButtonStatsClicked");
			Shown(UI.STATE.STATS, ui.uiStats);
			Assert.False(UIStatsController.fromGame);
			Assert.False(ui.uiStats.buttonReplay.activeSelf);
			Host.Run("click ButtonCloseClicked");
			Shown(UI.STATE.HOME, ui.uiHome);
			// Back on home the back key leaves the game, once the screens above have gone.
			Assert.DoesNotContain("Application.Quit", Debug.Lines);
			Host.Run("key escape");
			Assert.True(EngineLoop.Quitting);
		});
		// The UI's Reset while a chosen screen waits to show hides every screen and shows none.
		Isolated.Run(this, () => {
			Launch();
			Host.Run("click ButtonPlayClicked");
			// Called before any wait, while the game screen is still queued to show.
			GlobalData.ui.Reset();
			Host.Wait(4);
			Assert.Equal(UI.STATE.NONE, GlobalData.ui.getState());
			Assert.False(GlobalData.ui.uiHome.visible || GlobalData.ui.uiGame.visible);
		});
	}

	[Fact]
	public void StoreFromHomeOpensTheAskedTabAndTheUpgradeTutorial() {
		Isolated.Run(this, () => {
			Launch();
			UIStoreController store = GlobalData.ui.uiStore;
			// The cups button opens the store on the real-money tab, not the coins tab.
			Host.Run("click ButtonStoreCupsClicked");
			Shown(UI.STATE.STORE, store);
			Assert.True(store.scrollViewReal.gameObject.activeSelf);
			Assert.False(store.scrollViewCoins.gameObject.activeSelf);
			Host.Run("click ButtonClose");
			Host.Wait(1);

			// The go-home tutorial after a run leaves state 1; the store from home starts the upgrade tutorial.
			GlobalData.tutorialUpgradeState = 1;
			Host.Run("click ButtonStoreClicked");
			Shown(UI.STATE.STORE, store);
			// Opening the store moves the tutorial from 1 to 3 and shows the coins tab.
			Assert.Equal(3, GlobalData.tutorialUpgradeState);
			Assert.True(store.scrollViewCoins.gameObject.activeSelf);
			Assert.False(UIStoreController.meAccess || UIStoreController.RealAccess);
		});
	}

	/// <summary>
	/// Writes a past visit date in the format and cipher the game reads, so a launch sees its last
	/// visit as that many days ago.
	/// </summary>
	static string Day(int daysAgo) {
		return EncDec.Encrypt(DateTime.Today.AddDays(-daysAgo).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), "runforrest");
	}

	static int Ticks() {
		// Fails unless the daily window is open, then counts the days whose tick is showing.
		UIHomeController home = GlobalData.ui.uiHome;
		Assert.True(home.dailyWindow.activeSelf);
		return home.days.Count(d => d.spriteTick.enabled);
	}

	[Fact]
	public void NextDayLaunchCountsTwoDaysAndAGapCountsOne() {
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => {
			Launch();
			// A first launch shows one tick; the stored date is then set to yesterday.
			Assert.Equal(1, Ticks());
			Keys.SetString("day_entered", Day(1));
			Host.Quit();
		}, prefs);
		Isolated.Run(this, () => {
			Launch();
			// Yesterday's visit counts one consecutive day, stored encrypted as "1", and shows two
			// ticks, with the second day's coin label in the selected colour.
			Assert.Equal(1, MissionControl.consecutiveDaysUserEnter);
			Assert.Equal("1", EncDec.Decrypt(Keys.GetString("CONSECUTIVE_DAY_NUM", "0"), "runforrest"));
			Assert.Equal(2, Ticks());
			Assert.True(GlobalData.ui.uiHome.days[1].labelCoins.color == GlobalData.ui.uiHome.days[1].colorLabelCoinsSelected);
			// Today's day has the blue marker; each day shows its coins.
			Assert.Equal(new[] { "", "challenge_daymarker_bkg", "", "", "" }, GlobalData.ui.uiHome.days.Select(d => d.spriteBG.spriteName));
			Assert.All(GlobalData.ui.uiHome.days, d => Assert.Equal("0", d.labelCoins.text));
			// The window closes with the back key and shows no more this launch.
			Host.Run("key escape");
			Assert.False(GlobalData.ui.uiHome.dailyWindow.activeSelf);
			Host.Run("click ButtonMissionsClicked");
			Host.Wait(1);
			Host.Run("click ButtonCloseClicked");
			Host.Wait(1);
			Assert.False(GlobalData.ui.uiHome.dailyWindow.activeSelf);
			// A visit three days back breaks the chain: the next launch counts 0 and shows one
			// tick.
			Keys.SetString("day_entered", Day(3));
			Host.Quit();
		}, prefs);
		Isolated.Run(this, () => {
			Launch();
			// This launch stored today's date, so the next launch on the same prefs sees no new
			// day.
			Assert.Equal(0, MissionControl.consecutiveDaysUserEnter);
			Assert.Equal(1, Ticks());
			Host.Quit();
		}, prefs);
		Isolated.Run(this, () => {
			// A second launch the same day counts nothing and shows no window.
			Launch();
			Assert.Equal(0, MissionControl.consecutiveDaysUserEnter);
			Assert.False(GlobalData.ui.uiHome.dailyWindow.activeSelf);
		}, prefs);
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void CompletingMissionsInARunShowsThePopUpAndTheThirdLevelsUp() {
		Isolated.Run(this, () => {
			Launch();
			Play();
			// Jumping 25 times meets the first mission's target exactly.
			MissionControl.UpdateMission(MissionControl.MISSION_TYPE.JUMP, 25);
			Assert.True(MissionControl.activeMissions[0].completed);
			Host.Wait(1);
			Assert.Contains("Mission completed!", GlobalData.ui.uiComon.spritePopup.labelTotal.text);
			Assert.Contains("JUMP 25 TIMES", GlobalData.ui.uiComon.spritePopup.labelTotal.text);

			MissionControl.UpdateMission(MissionControl.MISSION_TYPE.COINS, 500);
			MissionControl.UpdateMission(MissionControl.MISSION_TYPE.GRAB_POWER, 2);
			Assert.True(MissionControl.activeMissions.All(m => m.completed));
			// During a run the level waits for the run to end.
			Assert.Equal(1, MissionControl.missionLevel);

			// Leaving the run from the pause panel ends it.
			Host.Run("key escape");
			Host.Run("click ButtonHome");
			Host.Run("click ButtonExitConfirmationYES");
			Shown(UI.STATE.HOME, GlobalData.ui.uiHome);
			// Ending the run applies the level-up: level 2, base multiplier 2, both saved
			// encrypted, and all three missions replaced by unfinished ones.
			Assert.Equal(2, MissionControl.missionLevel);
			Assert.Equal(2f, GlobalData.baseMult);
			Assert.Equal("2", EncDec.Decrypt(Keys.GetString("mission_level", ""), "runforrest"));
			Assert.Equal("2", EncDec.Decrypt(Keys.GetString("base_mult", ""), "runforrest"));
			Assert.False(MissionControl.activeMissions.Any(m => m.completed));

			Host.Run("click ButtonMissionsClicked");
			Shown(UI.STATE.MISSIONS, GlobalData.ui.uiMission);
			UIMissionController missions = GlobalData.ui.uiMission;
			Assert.Equal("Benchwarmer Lv.2", missions.labelLevel.text);
			Assert.Equal("X2", missions.labelMult.text);
			Assert.Equal("Tackle 20 rivals (20 left)", missions.labelDes[0].text);
		});
	}

	[Fact]
	public void SkippingAMissionSpendsCoinsOrShowsWhatIsShort() {
		Isolated.Run(this, () => {
			Launch();
			// 500 coins: enough for the 300 skip, not for the 600 one afterwards.
			GlobalData.AwardCoins(500);
			Host.Run("click ButtonMissionsClicked");
			Host.Wait(1);
			UIMissionController missions = GlobalData.ui.uiMission;
			// The price label carries a colour tag before the number.
			Assert.Equal("[ffff00]300", missions.skipRows[1].labelButton.text);

			Host.Run("click ButtonSkip2");
			Assert.True(missions.skipWindow.gameObject.activeSelf);
			Assert.Equal("500", missions.skipWindow.labelPlayerCoins.text);
			Host.Run("click ButtonSkipConfirmClicked");
			Assert.False(missions.skipWindow.gameObject.activeSelf);
			// 500 - 300 leaves 200, the mission is done, and its skip button is disabled.
			Assert.Equal(200, GlobalData.totalCoins);
			Assert.True(MissionControl.activeMissions[1].completed);
			Assert.True(missions.tick[1].activeSelf);
			Assert.False(missions.skipRows[1].button.isEnabled);
			// On the missions screen the tick shows it: no pop-up.
			Host.Wait(1);
			Assert.True(string.IsNullOrEmpty(GlobalData.ui.uiComon.spritePopup.labelTotal.text));

			// A done mission opens no window; too few coins spend nothing and leave the window showing them.
			Host.Run("click ButtonSkip2");
			Assert.False(missions.skipWindow.gameObject.activeSelf);
			Host.Run("click ButtonSkip1");
			// 600 against 200 coins: confirming spends nothing and the window stays open.
			Assert.Equal("[ffff00]600", missions.skipRows[0].labelButton.text);
			Host.Run("click ButtonSkipConfirmClicked");
			Assert.True(missions.skipWindow.gameObject.activeSelf);
			Assert.Equal(200, GlobalData.totalCoins);
			Assert.False(MissionControl.activeMissions[0].completed);
			// Back closes the skip window first, leaving the missions screen open.
			Host.Run("key escape");
			Assert.False(missions.skipWindow.gameObject.activeSelf);
			Assert.Equal(UI.STATE.MISSIONS, GlobalData.ui.getState());
		});
	}

	[Fact]
	public void PlusFiveSpendsOneAndRaisesTheMultiplier() {
		string prefs = Isolated.NewPrefs();
		// The first launch saves one plus-five, so the next launch starts as a returning player.
		Isolated.Run(this, () => AfterTutorial(() => GlobalData.AwardPlus5(1)), prefs);
		Isolated.Run(this, () => {
			Launch();
			Play();
			UIPower plus5 = Offered(UIPower.TYPE.INITIAL_PLUS_FIVE);
			Assert.NotNull(plus5);
			ClickSlot(plus5);
			Assert.Equal(0, GlobalData.nInitialPlus5);
			// Spending it adds 5 to the base multiplier and saves the new count of 0.
			Assert.Equal(GlobalData.baseMult + 5, GlobalData.scoreMult);
			Assert.Equal("0", EncDec.Decrypt(Keys.GetString("N_I_PLUS", ""), "SAVE_KEY_PLACEHOLDER"));
			Host.Quit();
		}, prefs);
		Isolated.Run(this, () => {
			// None left: no button is offered, and the HUD's handler changes nothing.
			Launch();
			Assert.Equal(0, GlobalData.nInitialPlus5);
			Play();
			// With none in stock the slot is not offered, and calling the handler directly does
			// not change the multiplier.
			Assert.Null(Offered(UIPower.TYPE.INITIAL_PLUS_FIVE));
			float mult = GlobalData.scoreMult;
			GlobalData.ui.uiGame.ButtonPlus5Multiplier();
			Assert.Equal(mult, GlobalData.scoreMult);
			Assert.Equal(0, GlobalData.nInitialPlus5);
		}, prefs);
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void DrinkShotAndCheckpointSpendTheirStock() {
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => AfterTutorial(() => {
			// Saves one shot and achievements for goalkeepers 1 to 8 at level 3 each before the
			// launch being tested.
			GlobalData.AwardInitialShoot(1);
			for (int gk = 1; gk <= 8; gk++) GlobalData.SetAchievement(gk, true, 3);
		}), prefs);
		Isolated.Run(this, () => {
			Launch();
			Assert.Equal(3, GlobalData.nSamarretes);
			// The next launch starts with 3 drinks and 5 cups.
			Assert.Equal(5, GlobalData.totalCups);
			Play();
			UIGameController game = GlobalData.ui.uiGame;

			ClickSlot(Offered(UIPower.TYPE.DRINK));
			Assert.Equal(2, GlobalData.nSamarretes);
			Assert.True(GlobalData.samarretaActive);

			ClickSlot(Offered(UIPower.TYPE.INITIAL_SHOT));
			Assert.Equal(0, GlobalData.nInitialShoot);

			// Checkpoints: goalkeeper 9 costs 10 cups, more than the 5 there are; goalkeeper 5 costs 5.
			ClickSlot(Offered(UIPower.TYPE.CHECKPOINT));
			Assert.True(game.checkPoint.gameObject.activeSelf);
			// The checkpoint window freezes time while it is open; goalkeeper 5 is unlocked and
			// goalkeeper 9 is locked.
			Assert.Equal(0f, Time.timeScale);
			Assert.False(game.checkPoint.locked[1].activeSelf);
			Assert.True(game.checkPoint.locked[2].activeSelf);
			Host.Run("click ButtonGK2");
			Assert.True(game.goNotEnoughGK.activeSelf);
			// The choice that costs too much opens the not-enough window and keeps all 5 cups.
			Assert.Equal(5, GlobalData.totalCups);
			Host.Run("click ButtonCloseNotEnoughGK");
			Assert.False(game.goNotEnoughGK.activeSelf);
			Host.Run("click ButtonGK1");
			// Goalkeeper 5 takes all 5 cups, sets the penalty number, and restores time.
			Assert.Equal(0, GlobalData.totalCups);
			Assert.Equal(5, GlobalData.penaltyNum);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(game.checkPoint.gameObject.activeSelf);
			Host.Quit();
		}, prefs);
		Isolated.Run(this, () => {
			// A relaunch reads the spent stock back from the prefs.
			Launch();
			Assert.Equal(2, GlobalData.nSamarretes);
			Assert.Equal(0, GlobalData.nInitialShoot);
			Assert.Equal(0, GlobalData.totalCups);
		}, prefs);
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void PauseStopsTimeAndResumeRestoresIt() {
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => AfterTutorial(() => { }), prefs);
		Isolated.Run(this, () => {
			// The game server's settings name the video networks.
			using (GameServer server = GameServer.Start()) {
				Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
				Launch();
			}
			Play();
			UIGameController game = GlobalData.ui.uiGame;
			Host.Run("key escape");
			Assert.Equal(0f, Time.timeScale);
			Assert.True(game.uiPause.gameObject.activeSelf);
			Assert.Equal("Jump 25 times (25 left)", game.uiPause.labelDes[0].text);
			float z = GlobalData.player.transform.position.z;
			Host.Wait(1);
			// With time stopped, a second of frames leaves the player where he was.
			Assert.Equal(z, GlobalData.player.transform.position.z);
			// The pause button hides with the pause: pressed again, it does not freeze the run for good.
			Host.Run("click ButtonPause");

			Host.Run("click ButtonResum");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(game.uiPause.gameObject.activeSelf);
			Host.Wait(0.5f);
			// After resuming, half a second moves the player forward.
			Assert.True(GlobalData.player.transform.position.z > z);

			// The video gives a drink; the home button asks first, and no keeps the run.
			Host.Run("click ButtonPause");
			int drinks = GlobalData.nSamarretes;
			Host.Run("click ButtonVideoForFrink");
			Host.Wait(1);
			// The video adds one drink to the stock.
			Assert.Equal(drinks + 1, GlobalData.nSamarretes);
			Host.Run("click ButtonHome");
			Assert.True(game.uiPause.confirmatiomWindow.activeSelf);
			// Answering no keeps the run; escape then leaves the pause and restores time.
			Host.Run("click ButtonExitConfirmationNO");
			Assert.False(game.uiPause.confirmatiomWindow.activeSelf);
			Assert.Equal(UI.STATE.GAME, GlobalData.ui.getState());
			Host.Run("key escape");
			Assert.Equal(1f, Time.timeScale);
		}, prefs);
		System.IO.File.Delete(prefs);
	}
}
