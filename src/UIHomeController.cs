using UnityEngine;

/// <summary>
/// The home screen: the way into the game, the missions, the store, the achievements and the stats.
/// </summary>
public class UIHomeController : UIPanelGeneric {

	/// <summary>
	/// Set by MissionControl when the daily window should show on home.
	/// </summary>
	public static bool shouldShow = false;

	/// <summary>
	/// The world was built while loading or when the last run was left, so the run starts at once
	/// with the pursuer's intro.
	/// </summary>
	public void ButtonPlayClicked() {
		GlobalData.puc.changeStatus( PursuerController.STATE.FALL );
		GlobalData.cam.startCameraIntro();
		GlobalData.ui.SetState( UI.STATE.GAME, 3.5f,0,0.2f );
	}
}
