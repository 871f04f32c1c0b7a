/*
 * Runs a debug overlay that counts real play time while in the game state and while the player is
 * not dead, and shows it as hh:mm:ss. It also keeps a coin tally and shows the input object only
 * on the home screen.
 */
using UnityEngine;

public class UIEconomyDebug : MonoBehaviour {

	public UILabel labelTemps;
	public UILabel labelCoins;

	private float time;
	private int nCoins;

	public GameObject inputPorter;
	public UILabel labelInput;

	public void Reset() {
		time = 0;
		nCoins = 0;
	}

	private void Start () {
		nCoins = 0;
	}
	// Update is called once per frame
	private void Update () {
		int t = Mathf.FloorToInt(time);
		// For example, 3725 s gives 01:02:05.
		int h = t/3600;
		int m = (t%3600)/60;
		int s = (t%3600)%60;

		labelTemps.text = h.ToString("00")+":"+m.ToString("00")+":"+s.ToString("00");

		if(GlobalData.ui.getState() == (UI.STATE.GAME) && GlobalData.status != PlayerController.STATE.DIE) time += Time.unscaledDeltaTime;
		// The first scene block's total coin count is added on every game frame, not once per
		// block.
		if(GlobalData.wgen.getSceneBlocs() != null && GlobalData.wgen.getSceneBlocs().Count > 0 && GlobalData.wgen.getSceneBlocs()[0] != null && GlobalData.ui.getState() == (UI.STATE.GAME)) nCoins += GlobalData.wgen.getSceneBlocs()[0].GetTotalCoins();
		labelCoins.text = nCoins.ToString();

		if(GlobalData.ui.getState() == (UI.STATE.HOME)) {
			if(!inputPorter.activeSelf) {
				inputPorter.SetActive(true);
			}
		} else {
			if(inputPorter.activeSelf) {
				inputPorter.SetActive(false);
			}
		}
	}
}
