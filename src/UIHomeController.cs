using UnityEngine;

/// <summary>
/// The home screen: the way into the game, the missions, the store, the achievements and the stats.
/// </summary>
public class UIHomeController : UIPanelGeneric {

	/// <summary>
	/// Set by MissionControl when the daily window should show on home.
	/// </summary>
	public static bool shouldShow = false;

	public GameObject dailyWindow;
	/// <summary>
	/// One view a day of the streak, in order. MissionControl wraps the streak after five days.
	/// </summary>
	public UIChallengeDayView[] days;

	public override void Reset() {
		// The daily window shows once for each launch that MissionControl counted.
		if(shouldShow) {
			shouldShow = false;
			ShowDailyWindow();
		} else {
			dailyWindow.SetActive(false);
		}
	}

	/// <summary>
	/// consecutiveDaysUserEnter counts the days after the first, so today is the view at that index
	/// and every day up to it is ticked: a launch on the second day in a row ticks two.
	/// </summary>
	private void ShowDailyWindow() {
		dailyWindow.SetActive(true);
		for(int i = 0; i < days.Length; ++i) {
			days[i].Fill(i == MissionControl.consecutiveDaysUserEnter, (i + 1).ToString(), 0, i <= MissionControl.consecutiveDaysUserEnter);
		}
	}

	private void Update() {
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)) {
			if(visible && GlobalData.ui.getState() == UI.STATE.HOME) {
				// The back key closes the daily window first; on home itself it leaves the game.
				if(dailyWindow.activeSelf) {
					ButtonCloseDailyClicked();
				} else {
					Application.Quit();
				}
			}
		}
	}

	public void ButtonCloseDailyClicked() {
		dailyWindow.SetActive(false);
	}

	/// <summary>
	/// The world was built while loading or when the last run was left, so the run starts at once
	/// with the pursuer's intro.
	/// </summary>
	public void ButtonPlayClicked() {
		GlobalData.puc.changeStatus( PursuerController.STATE.FALL );
		GlobalData.cam.startCameraIntro();
		GlobalData.ui.SetState( UI.STATE.GAME, 3.5f,0,0.2f );
	}

	public void ButtonMissionsClicked() {
		GlobalData.ui.SetState(UI.STATE.MISSIONS, 0, 0, 0.1f);
	}

	/// <summary>
	/// The store opens on its coins tab. The go-home tutorial after a run (tutorialUpgradeState 1)
	/// leads here, and the store starts the upgrade tutorial when it finds state 2.
	/// </summary>
	public void ButtonStoreClicked() {
		if(GlobalData.tutorialUpgradeState == 1) {
			GlobalData.tutorialUpgradeState = 2;
		}
		UIStoreController.meAccess = false;
		UIStoreController.RealAccess = false;
		GlobalData.ui.SetState(UI.STATE.STORE, 0, 0, 0.1f);
	}

	/// <summary>
	/// The player's look: the store opens on its "me" tab.
	/// </summary>
	public void ButtonStoreMeClicked() {
		UIStoreController.meAccess = true;
		UIStoreController.RealAccess = false;
		GlobalData.ui.SetState(UI.STATE.STORE, 0, 0, 0.1f);
	}

	/// <summary>
	/// The cups counter: the store opens on its trophies tab.
	/// </summary>
	public void ButtonStoreCupsClicked() {
		UIStoreController.meAccess = false;
		UIStoreController.RealAccess = true;
		GlobalData.ui.SetState(UI.STATE.STORE, 0, 0, 0.1f);
	}

	public void ButtonAchievementsClicked() {
		GlobalData.ui.SetState(UI.STATE.ACHIEVEMENTS, 0, 0, 0.1f);
	}

	/// <summary>
	/// From home the stats screen has no replay button and its close does not reset the level.
	/// </summary>
	public void ButtonStatsClicked() {
		UIStatsController.fromGame = false;
		GlobalData.ui.SetState(UI.STATE.STATS, 0, 0, 0.1f);
	}
}
