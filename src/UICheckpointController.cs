/*
 * Sets up the checkpoint buttons so each is unlocked only when lastGKDefeated has reached its
 * goalkeeper threshold; a locked one shows its lock and its button is hidden.
 */
using UnityEngine;

public class UICheckpointController : MonoBehaviour {
	public int[] checkpointCosts;
	public GameObject[] button;
	public UILabel[] labelButton;
	public GameObject[] locked;
	public UILabel labelCups;

	public void UpdateCups() {
		labelCups.text = LocaleManager.formatNumber(GlobalData.totalCups);
	}

	public void Init(int lastGKDefeated) { // gk defeated

		labelCups.text = LocaleManager.formatNumber(GlobalData.totalCups);

		for(int i = 0; i < button.Length; ++i) {
			// Index 0 to 4 maps to thresholds 4, 8, 12, 16 and 19, and later indexes stay -1 and
			// are skipped. For example, lastGKDefeated 10 unlocks buttons 0 and 1 only.
			int gk = -1	;
			if(i == 0) {
				gk = 4;
			} else if(i == 1) {
				gk = 8;
			} else if(i == 2) {
				gk = 12;
			} else if(i == 3) {
				gk = 16;
			} else if(i == 4) {
				gk = 19;
			}
			if(gk == -1) continue;
			button[i].SetActive(true);
			labelButton[i].text = checkpointCosts[i].ToString();
			if(lastGKDefeated >= gk) {
				locked[i].SetActive(false);
			} else {
				locked[i].SetActive(true);
				button[i].SetActive(false);
			}
		}
	}

}
