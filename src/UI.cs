/*
 * Switches between the NGUI screens. SetState records the previous state, requests an interstitial
 * and tracks a page view. It then hides the other screen panels using timeHide and picks the panel
 * to show. Update shows that panel once delayShow has elapsed, passing fTimeShow and
 * disableMainCamera. Reset goes to NONE.
 */
using UnityEngine;

public class UI : MonoBehaviour {
	
	public Camera cameraNGUI;
	public UIGameController uiGame;
	public UIHomeController uiHome;
	public UIMissionController uiMission;
	public UIComonController uiComon;
	public UIMysteryController uiMystery;
	public UIHighScoreController uiHigh;
	public UIStoreController uiStore;
	public UIAchievementsController uiAch;
	public UIStatsController uiStats;
	public UIPanel txSplash;
	public UISprite spLoading;
	private STATE state;
	/// <summary>
	/// Starts as NONE, so getLastState returns NONE until the first SetState.
	/// </summary>
	private UI.STATE lastState = UI.STATE.NONE;
	private UIPanelGeneric panelToShow;
	private float fTimeHide;
	private float fTimeShow;
	
	/// <summary>
	/// -1 means nothing is pending; Update acts only on values of 0 or more.
	/// </summary>
	private float timeToShow = -1;
	
	private bool disableMainCamera;

	public enum STATE {HOME, GAME, MISSIONS, MYSTERY, HIGH_SCORE, STORE, ACHIEVEMENTS, STATS, NONE};

	/// <summary>
	/// The lowercase name means Unity does not call this as its Start message; it only resets
	/// uiComon.
	/// </summary>
	public void start () {
		uiComon.Reset();	
	}

	public STATE getState(){
		return state;
	}

	public STATE getLastState(){
		return lastState;
	}

	public void SetState (STATE newState, float delayShow = 0.0f, float timeHide = 0f, float timeShow = 0f) {
		// lastState is overwritten even when newState equals state, so two calls with the same
		// state make both values equal.
		lastState = state;
		state = newState;
		// Example: delayShow 0.5 at Time.time 10 sets timeToShow to 10.5, and Update shows the
		// panel on the first frame at or after that time.
		timeToShow = Time.time + delayShow;
		fTimeHide = timeHide;
		fTimeShow = timeShow;
		// The interstitial request and the page-view tracking run on every call, NONE included.
		InterstialManager.showInterstitial(InterstialManager.KeyPoint.InterNavigationScreen);
		mobileIntegration.trackPageView(newState.ToString());
		
		switch(state){
		case STATE.HOME:
			disableMainCamera = false;
			// Only HOME and GAME turn GlobalData.camera back on here; the other screens instead
			// pass disableMainCamera true to the panel's Show.
			GlobalData.camera.enabled = true;
			uiGame.Hide(timeHide);
			uiMission.Hide(timeHide);
			uiMystery.Hide(timeHide);
			uiHigh.Hide(timeHide);
			uiStore.Hide(timeHide);
			uiAch.Hide(timeHide);
			uiStats.Hide(timeHide);
			panelToShow = uiHome;
			break;
		case STATE.GAME:
			disableMainCamera = false;
			GlobalData.camera.enabled = true;
			uiHome.Hide(timeHide);
			uiMission.Hide(timeHide);
			uiMystery.Hide(timeHide);
			uiHigh.Hide(timeHide);
			uiStore.Hide(timeHide);
			uiAch.Hide(timeHide);
			uiStats.Hide(timeHide);
			panelToShow = uiGame;
			break;
		case STATE.MISSIONS:
			disableMainCamera = true;
			uiGame.Hide(timeHide);
			uiHome.Hide(timeHide);
			uiMystery.Hide(timeHide);
			uiHigh.Hide(timeHide);
			uiStore.Hide(timeHide);
			uiAch.Hide(timeHide);
			uiStats.Hide(timeHide);
			panelToShow = uiMission;
			break;
		case STATE.MYSTERY:
			disableMainCamera = true;
			uiGame.Hide(timeHide);
			uiMission.Hide(timeHide);
			uiHome.Hide(timeHide);
			uiHigh.Hide(timeHide);
			uiStore.Hide(timeHide);
			uiAch.Hide(timeHide);
			uiStats.Hide(timeHide);
			panelToShow = uiMystery;
			break;
		case STATE.HIGH_SCORE:
			disableMainCamera = true;
			uiGame.Hide(timeHide);
			uiMission.Hide(timeHide);
			uiHome.Hide(timeHide);
			uiMystery.Hide(timeHide);
			uiStore.Hide(timeHide);
			uiAch.Hide(timeHide);
			uiStats.Hide(timeHide);
			panelToShow = uiHigh;
			break;
		case STATE.STORE:
			disableMainCamera = true;
			uiGame.Hide(timeHide);
			uiMission.Hide(timeHide);
			uiHome.Hide(timeHide);
			uiMystery.Hide(timeHide);
			uiHigh.Hide(timeHide);
			uiAch.Hide(timeHide);
			uiStats.Hide(timeHide);
			panelToShow = uiStore;
			break;
		case STATE.ACHIEVEMENTS:
			disableMainCamera = true;
			uiGame.Hide(timeHide);
			uiMission.Hide(timeHide);
			uiHome.Hide(timeHide);
			uiMystery.Hide(timeHide);
			uiHigh.Hide(timeHide);
			uiStore.Hide(timeHide);
			uiStats.Hide(timeHide);
			panelToShow = uiAch;
			break;
		case STATE.STATS:
			disableMainCamera = true;
			uiGame.Hide(timeHide);
			uiMission.Hide(timeHide);
			uiHome.Hide(timeHide);
			uiMystery.Hide(timeHide);
			uiHigh.Hide(timeHide);
			uiStore.Hide(timeHide);
			uiAch.Hide(timeHide);
			panelToShow = uiStats;
			break;
		// NONE hides every panel and drops any panel still waiting to be shown.
		case STATE.NONE:
			timeToShow = -1;
			uiGame.Hide(timeHide);
			uiMission.Hide(timeHide);
			uiHome.Hide(timeHide);
			uiMystery.Hide(timeHide);
			uiHigh.Hide(timeHide);
			uiStore.Hide(timeHide);
			uiAch.Hide(timeHide);
			uiStats.Hide(timeHide);
			break;
		}
	}
	
	private void Update () {
		if(timeToShow >= 0 && Time.time >= timeToShow) {
			// Cleared before Show so each SetState shows its panel only once.
			timeToShow = -1;
			panelToShow.Show(fTimeShow,disableMainCamera);
			// Reset runs right after Show, every time a panel appears.
			panelToShow.Reset();
		}
	}
	
	public void Reset () {
		// Zero delays make every panel hide at once.
		SetState(STATE.NONE, 0.0f, 0.0f, 0.0f);
	}
}
