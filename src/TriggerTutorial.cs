/*
 * Runs one tutorial step the first time a Player-tagged collider is in its trigger. It can show
 * localized text, and then it either ends the tutorial or marks the shirt as available. When an
 * input action is set, it also slows time to a quarter and shows the swipe hint for that action.
 */
using UnityEngine;

public class TriggerTutorial : MonoBehaviour {

	[Header("Should the trigger end tutorial?")]
	public bool endTutorial = false;
	[Header("Should the trigger show invincible shirt?")]
	public bool shirtAvailable = false;
	[Header("Should the trigger show some thext?")]
	public bool showInfo = false;
	private bool triggerEntered;
	[Header("Action to make")]
	public InputManager.INPUT action = InputManager.INPUT.NONE;
	public string textInfo = string.Empty;
	public float timeHideInfo = 1.1f;

	// Use this for initialization
	void Start () {
		initialize();
	}

	public void initialize(){
		triggerEntered = false;
	}

	void OnTriggerStay(Collider other){
		OnTriggerEnter(other);
	}

	void OnTriggerEnter(Collider other){
		// Stay forwards here too, so a player already inside the trigger still fires the step, but
		// only once.
		if(triggerEntered || other.collider.tag != "Player")
			return;
		
		triggerEntered = true;
		if(showInfo){
			GlobalData.ui.uiGame.infoTutorial.Show(LocaleManager.getLiteral(textInfo),timeHideInfo);
		}
		if(endTutorial){
			GlobalData.wgen.TutorialFinished();
		}else{
			if(shirtAvailable){
				GlobalData.shirtAvailableTutorial = true;
			}
			if(action != InputManager.INPUT.NONE){
				// Time runs at a quarter speed while the hint is up, and
				// ReduceTimescaleProgressive is raised at the same moment.
				Time.timeScale = 0.25f;
				GlobalData.ReduceTimescaleProgressive = true;
				GlobalData.ui.uiGame.ShowSwipeGUI(action, true);
				// TAP_SHIRT also shows the drink prompt.
				if(action == InputManager.INPUT.TAP_SHIRT){
					GlobalData.ui.uiGame.ShowDrink(true);
				}
			}
		}
	}
}
