using UnityEngine;

/// <summary>
/// The home screen: the way into the game, the missions, the store, the achievements and the stats.
/// </summary>
public class UIHomeController : UIPanelGeneric {

	/// <summary>
	/// Set by MissionControl when the daily window should show on home.
	/// </summary>
	public static bool shouldShow = false;
}
