using UnityEngine;

/// <summary>
/// The missions screen: the active missions, the level and the skip rows.
/// </summary>
public class UIMissionController : UIPanelGeneric {

	public UILabel labelLevel;
	public UILabel labelMult;
	public GameObject[] tick;
	public UILabel[] labelDes;

	/// <summary>
	/// One row a mission slot, named "item_skip1" to "item_skip3": the row shows the skip price and
	/// its button is off once the mission is done. The purchase is the store's.
	/// </summary>
	public UIStoreItem[] skipRows;
	public UISkipMissionWindow skipWindow;

	private int skipRow = -1;

	public override void Reset() {
		skipWindow.gameObject.SetActive(false);
		skipRow = -1;

		labelLevel.text = GlobalData.GetAliasName(MissionControl.missionLevel) + " Lv." + MissionControl.missionLevel.ToString();
		labelMult.text = "X" + GlobalData.baseMult.ToString();

		// The same text as the pause panel: the goal, and what is left of it until it is done.
		for(int i=0; i<MissionControl.activeMissions.Length; ++i) {
			MissionControl.Mission m = MissionControl.activeMissions[i];
			string total = m.oneRun ? "run" : "total";
			string aux = m.aux == " " ? string.Empty : LocaleManager.getLiteral(m.aux);
			string desc = LocaleManager.getLiteral("MISSION_"+(int)m.type+"_"+total,"n",m.number.ToString(),"aux",aux);
			if(!m.completed)
				desc += LocaleManager.getLiteral("r_remaining","r",(m.number-m.current).ToString());
			tick[i].SetActive(m.completed);
			labelDes[i].text = desc;
		}

		for(int i = 0; i < skipRows.Length; i++) {
			skipRows[i].Fill();
		}
	}

	private void Update() {
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)) {
			if(visible) {
				if(skipWindow.gameObject.activeSelf) {
					skipWindow.ButtonSkipClose();
				} else {
					ButtonCloseClicked();
				}
			}
		}
	}

	public void ButtonSkip1() { ShowSkipWindow(0); }
	public void ButtonSkip2() { ShowSkipWindow(1); }
	public void ButtonSkip3() { ShowSkipWindow(2); }

	/// <summary>
	/// The window shows the player's coins and cups beside the price before anything is spent. A
	/// done mission's row has its button off, so it is not skipped again.
	/// </summary>
	private void ShowSkipWindow(int row) {
		skipRow = row;
		skipWindow.gameObject.SetActive(true);
		skipWindow.Reset();
	}

	/// <summary>
	/// The store completes the mission (and levels up when it was the last one) when the coins are
	/// enough. Otherwise nothing is spent and the window stays, showing coins short of the price.
	/// </summary>
	public void ButtonSkipConfirmClicked() {
		if(skipRow < 0) return;
		int coins = GlobalData.totalCoins;
		skipRows[skipRow].ButtonBuyClicked();
		if(GlobalData.totalCoins != coins) {
			Reset();
		} else {
			skipWindow.Reset();
		}
	}

	public void ButtonCloseClicked() {
		GlobalData.ui.SetState(UI.STATE.HOME, 0, 0, 0.1f);
	}
}
