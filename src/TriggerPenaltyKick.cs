/*
 * Calls penaltyShootASAP once when the player reaches this box. Arrival is detected either by the
 * spine point lying inside the BoxCollider bounds, checked every frame, or by a trigger contact
 * from the object named Player. initialize rearms it.
 */
using UnityEngine;

public class TriggerPenaltyKick : MonoBehaviour {

	private bool triggerEntered;
	private BoxCollider boxcollider;

	void Start () {
		boxcollider = gameObject.GetComponent<BoxCollider>();
		initialize();
	}

	public void initialize(){
		triggerEntered = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!triggerEntered){
			if(boxcollider.bounds.Contains(GlobalData.spineTR.position)){
				triggerEntered = true;
				GlobalData.pc.penaltyShootASAP();
			}
		}
	}

	void OnTriggerStay(Collider other) {	
		OnTriggerEnter(other);
	}
	
	void OnTriggerEnter(Collider other) {
		if(triggerEntered)
			return;

		// This runs for any collider before the name check, so it can repeat until the player
		// itself arrives.
		if(GlobalData.status == PlayerController.STATE.POWER_UP_SHOOT){
			GlobalData.bc.changePowerShootState(BallController.POWER_SHOOT_STATE.FALLING);
		}
		if(other.gameObject.name == "Player"){
			triggerEntered = true;
			GlobalData.pc.penaltyShootASAP();
		}
	}
}
