/*
 * Fires a one-time celebration when any collider enters or stays in the trigger, unless the player
 * is dead. It plays the celebration animation except during a tackle or jump. It also shows the
 * just-beat-GK popup and plays a delayed sound for the character preset. OnEnable rearms it.
 */
using UnityEngine;

public class TriggerCelebration : MonoBehaviour {

	private bool triggerEntered;
	void OnEnable () {
		triggerEntered = false;
	}

	void OnTriggerStay(Collider other) {
		// Stay forwards to Enter so an overlap that already exists when the trigger is enabled
		// still counts, while triggerEntered keeps it to once.
		OnTriggerEnter(other);
	}

	void OnTriggerEnter(Collider other) {
		if (GlobalData.status == PlayerController.STATE.DIE || triggerEntered)
			return;

		triggerEntered = true;
		
		//Configure animation and state
		if (GlobalData.status != PlayerController.STATE.TACKLE && GlobalData.status != PlayerController.STATE.JUMP){
			GlobalData.ac.ResetAllTriggers();
			GlobalData.ac.SetTrigger("celebration");
		}
		
		GlobalData.ui.uiGame.popGK.SetStatus(UIPopGKController.STATE.JUST_BEAT_GK);
		GlobalData.ui.uiGame.popGK.Show(0.2f);
		
		// Presets 1 to 4 each have their own clip; any other value plays no sound.
		if(GlobalData.currentCharacterPreset == 1){
			GlobalData.audioManager.PlayOnceDelayed("celebracion_goal", 0.3f, 1f);
		}else if(GlobalData.currentCharacterPreset == 2) {
			GlobalData.audioManager.PlayOnceDelayed("celebracion_animadora", 0.3f, 1f);
		}else if(GlobalData.currentCharacterPreset == 3) {
			GlobalData.audioManager.PlayOnceDelayed("celebracion_karateka", 0.3f, 1f);
		}else if(GlobalData.currentCharacterPreset == 4) {
			GlobalData.audioManager.PlayOnceDelayed("celebracion_miyagi", 0.3f, 1f);		
		}
	}
}
