/*
 * Shows in-game notices one at a time from a first-in, first-out queue. The Show methods only
 * enqueue, and Update dequeues an entry when nothing is on screen, builds the pop-up and slides it
 * in. The slide-in's finish callback starts a real-time wait that calls Hide, and the hide tween's
 * callback clears popUpVisible so the next entry can show. Entering the stats screen drops all
 * queued notices and resets the pop-up to its hidden spot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIComonController : UIPanelGeneric {

	public UIPopUpController spritePopup;
	public UIRateWindow rateWindow;
	public UIGenericPopUpConfirm genericPopup;

	/// <summary>
	/// Payload for one notice; the drink and cup kinds carry their count as text.
	/// </summary>
	public class UIGamePopUp {
		public enum TYPE { NORMAL, STAR, CUP, DRINK };
		public TYPE type;
		public string text;
		public int nStars;
		public string mult;
		public UIGamePopUp(TYPE _type, string _text, int _nStars = 0, string _mult = "") {
			type = _type;
			text = _text;
			nStars = _nStars;
			mult = _mult;
		}
	};

	private Queue<UIGamePopUp> queuePopup = new Queue<UIGamePopUp>();

	//sprite
	private bool init = false;
	private float timeToHideMissionPopup = -1.0f;
	/// <summary>
	/// popUpDown is true only while the slide-in tween runs, while popUpVisible stays true from
	/// dequeue until the hide tween ends.
	/// </summary>
	private bool popUpDown = false;
	private bool popUpVisible = false;
	private bool onStats = false;

	//position
	private Vector3 activeGOMissionCompletedPosition;
	private Vector3 hiddenGOMissionCompletedPosition;

	public override void Reset () {
		// Positions are captured once, from where the sprite sits the first time Reset runs. The
		// hidden spot is above it by the sprite height, plus the top anchor's relative value times
		// 0.3 of the panel height, plus 10.
		if(!init) {
			activeGOMissionCompletedPosition = spritePopup.transform.localPosition;
			hiddenGOMissionCompletedPosition = activeGOMissionCompletedPosition + (Vector3.up * (spritePopup.sprite.height + spritePopup.sprite.topAnchor.relative * myPanel.height * 0.3f+ 10));
			init = true;
		}

		genericPopup.gameObject.SetActive(false);
		rateWindow.gameObject.SetActive(false);
		timeToHideMissionPopup = -1;
		popUpDown = false;
		popUpVisible = false;
		UISprite s = spritePopup.gameObject.GetComponent<UISprite>();
		// Anchors are cleared so the sprite's position is driven only by the tweens.
		s.topAnchor.target = null;
		s.bottomAnchor.target = null;
		
		// A zero-length tween snaps the pop-up straight to the hidden spot.
		TweenPosition.Begin(spritePopup.gameObject, 0.0f, hiddenGOMissionCompletedPosition);
	}

	private void Update() {

		bool wasOnStats = onStats;
		onStats = GlobalData.ui.getState() == UI.STATE.STATS;
		// This runs only on the frame the state switches to STATS, so the reset does not repeat
		// while the screen stays there.
		if(onStats && !wasOnStats)
		{
			queuePopup.Clear();
			Reset();
		}
		if(!popUpVisible && queuePopup.Count > 0) {
			UIGamePopUp p = queuePopup.Dequeue();
			popUpDown = true;
			popUpVisible = true;

			spritePopup.Generate(p);

			TweenPosition t = TweenPosition.Begin(spritePopup.gameObject, 0.5f, activeGOMissionCompletedPosition);
			// ignoreTimeScale lets the slide run while the game is paused.
			t.ignoreTimeScale = true;
			t.onFinished = new List<EventDelegate>(1);
			t.onFinished.Add(new EventDelegate(this, "OnCompleteShow"));
		}
	}

	private void OnCompleteShow(){
		popUpDown = false;
		StartCoroutine(waitForSeconds());
	}

	public void ShowGenericPopUp(	UIGenericPopUpConfirm.POPUP_TYPE popupType, string description, string buttonok = "", string buttonNo = "", string buttonYes = "", 
	                             UIGenericPopUpConfirm.OnClick callback = null) {
		genericPopup.gameObject.SetActive(true);
		genericPopup.ShowPopUp(popupType, description,  buttonok, buttonNo, buttonYes,	 callback);
	}

	IEnumerator waitForSeconds()
	{
		// The pop-up holds for 2.4 s after sliding in, then a 0.35 s hide tween runs before the
		// next one can show. The hold counts real time, like the tweens, so it also ends while
		// the game is paused.
		float timeToHide = Time.realtimeSinceStartup + 2.4f;
		while(Time.realtimeSinceStartup < timeToHide) yield return null;
		Hide();
	}

	private void OnCompleteHide() {
		popUpVisible = false;
		popUpDown = false;
	}

	private void Hide() {
		TweenPosition t = TweenPosition.Begin(spritePopup.gameObject, 0.35f, hiddenGOMissionCompletedPosition);

		t.onFinished = new List<EventDelegate>(1);
		t.ignoreTimeScale = true;
		t.onFinished.Add(new EventDelegate(this, "OnCompleteHide"));
	}

	public void ShowMissionPopup(int i) {

		int t = (int)MissionControl.activeMissions[i].type;
		string time = MissionControl.activeMissions[i].oneRun ? "run" : "total";
		int number = MissionControl.activeMissions[i].number;
		int current = MissionControl.activeMissions[i].current;
		string aux;
		if(MissionControl.activeMissions[i].aux == " ") {
			aux = string.Empty;
		} else {
			aux = LocaleManager.getLiteral(MissionControl.activeMissions[i].aux);
		}
		// The literal key is built as MISSION_<type number>_run or _total; an aux of a single
		// space means no extra word.
		string mision = LocaleManager.getLiteral("MISSION_"+t+"_"+time, "n", number.ToString(), "aux", aux);
		
		// NGUI color tags show the mission line in yellow and the completed line in green, and [-]
		// ends the color.
		string text = LocaleManager.getLiteral("MISSION")+ "\n[ffff00]" + mision.ToUpper() + "\n[00ee22]" + LocaleManager.getLiteral("mission_completed") + "[-]";
		queuePopup.Enqueue(new UIGamePopUp(UIGamePopUp.TYPE.NORMAL, text));
	}

	public void ShowStarsPopUp(int _nStars) {
		string multTxt = string.Empty;
		// Two stars show +5%, three show +10%, and any other count shows no bonus text.
		if(_nStars == 2) {
			multTxt = "+5%";
		}
		if(_nStars == 3) {
			multTxt = "+10%";
		}
		queuePopup.Enqueue(new UIGamePopUp(UIGamePopUp.TYPE.STAR, LocaleManager.getLiteral("gk_defeated_pop"), _nStars, multTxt));
	}

	public void ShowCustomPopUp(string text) {
		queuePopup.Enqueue(new UIGamePopUp(UIGamePopUp.TYPE.NORMAL, text));
	}

	public void ShowDrinkAward(int n) {
		queuePopup.Enqueue(new UIGamePopUp(UIGamePopUp.TYPE.DRINK, n.ToString()));
	}

	public void ShowCupsAward(int n) {
		queuePopup.Enqueue(new UIGamePopUp(UIGamePopUp.TYPE.CUP, n.ToString()));
	}

	public void ShowRateWindow() {
		rateWindow.gameObject.SetActive(true);
		rateWindow.Reset();
	}

	private int numC;
	public void ShowCupsAwardWithDelay(int n, float delay) {
        // Cancelling first means repeated calls within the delay queue only one cup pop-up,
        // carrying the last n.
        CancelInvoke("ShowCupsAwardDelayed");
		numC = n;
		Invoke("ShowCupsAwardDelayed", delay);
	}

	private void ShowCupsAwardDelayed() {
		queuePopup.Enqueue(new UIGamePopUp(UIGamePopUp.TYPE.CUP, numC.ToString()));
	}

	public void OnMissionTweenEnded() {
		// Clears visibility only once the slide-in has finished, which lets the queue advance
		// before the hide tween ends.
		if(popUpVisible && !popUpDown) {
			popUpVisible = false;
		}
	}
}
