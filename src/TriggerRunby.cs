using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sends runners across the player's path, timed from the player's current speed.
/// </summary>
public class TriggerRunby : MonoBehaviour {

	//valores a asignar en inspector
	public RunBy_Type type = RunBy_Type.RUN_BY;
	public bool randomXPosition = true;	
	public bool together = false;
	public List<GameObject> _objects;
	public bool autoInitialZPosition = false;
	public CoinsGenerator coinGen;

	private float t1;
	private Vector3 d;
	private Transform coinsTr;
	private bool triggerEntered;
	private Vector3 k;

	private Vector3 trobada;
	private Transform trobadaTR;

	public enum RunBy_Type { 
		GO_TO_AND_STOP,
		RUN_BY
	}

	// Use this for initialization
	void Start () {
		trobadaTR = transform.FindChild("T");
		coinsTr = transform.parent.parent.FindChild("coins/coins");
		triggerEntered = false;
		initialize();
	}
	
	void OnEnable(){
		PlayerController.changedSpeed += OnPlayerChangedSpeed;
	}

	void OnDisable(){
		PlayerController.changedSpeed -= OnPlayerChangedSpeed;
	}

	/// <summary>
	/// Recomputes runner velocities when the player's speed changes so they still reach T together
	/// with the player.
	/// </summary>
	void OnPlayerChangedSpeed(){ //change speed when they came in
		if(!gameObject.activeSelf || _objects.Count == 0 || !triggerEntered)
			return;

		if(type == RunBy_Type.RUN_BY){
			float speed = GlobalData.pc.getRealSpeed();
			Vector3 playerPos = GlobalData.player.transform.position;
			// Time for the player to reach meeting point T, e.g. 20 m at 10 m/s gives 2 s.
			float t = (trobadaTR.position.z - playerPos.z)/speed;

			for(int i =0;i<_objects.Count;i++){
				GameObject go = _objects[i];

				ObjectController oc = go.GetComponent<ObjectController>();
					
				// Only runners still ahead of T are retimed, and only while the player, 2 m back,
				// has not yet reached T or the runner.
				if(_objects[i].transform.position.z > trobadaTR.position.z 
				   && (playerPos.z-2f) < trobadaTR.position.z
				   && (playerPos.z-2f) < _objects[i].transform.position.z
				   ){
					Vector3 speed2 = (trobadaTR.position - _objects[i].transform.position)/t;
					// With random lanes T is in the last runner's lane: each runner keeps its own.
					if(randomXPosition) speed2.x = 0;
					oc.setSpeed(speed2);
				}
			}
		}
	}

	public void initialize(){
		triggerEntered = false;
		if(randomXPosition || autoInitialZPosition){
			for(int i =0;i<_objects.Count;i++){
				GameObject go = _objects[i];
				if(randomXPosition){
					Transform t = transform.FindChild("T");
					Vector3 tPos = t.localPosition;
					// Integer Range(0,3) gives 0, 1 or 2, mapping to lanes -d, 0 and +d where d is
					// the lane spacing.
					float random = Random.Range(0,3);
					Vector3 objPos = go.transform.localPosition;
					objPos.x = random*GlobalData.pc._distanceChangeTrack - GlobalData.pc._distanceChangeTrack;
					tPos.x = random*GlobalData.pc._distanceChangeTrack - GlobalData.pc._distanceChangeTrack;
					// T is moved to the same lane; the runners keep their own lanes (see
					// OnTriggerEnter).
					t.transform.localPosition = tPos;
					go.transform.localPosition = objPos;
				}
				if(autoInitialZPosition){
					Vector3 objPos = go.transform.position;
					// Puts the runner 70 m ahead of the trigger on the world z axis.
					objPos.z = transform.position.z + 70f;
					go.transform.position = objPos;
				}
			}
		}
	}

	void OnTriggerStay(Collider other){
		OnTriggerEnter(other);
	}

	void OnTriggerEnter(Collider other){
		if(triggerEntered)
			return;

		if(other.gameObject.tag == "Player"){
			triggerEntered = true;
			// An empty list still marks the trigger as used.
			if(_objects.Count == 0)
				return;

			d = transform.FindChild("D").position;
			t1 = transform.FindChild("T").localPosition.z;
			trobada = transform.FindChild("T").position;

			if(type == RunBy_Type.RUN_BY){	
				float speed = GlobalData.pc.getRealSpeed();
				Vector3 playerPos = GlobalData.player.transform.position;
				// Every runner gets the velocity that lands it on T's z at the same moment the
				// player arrives; with random lanes it stays in its own lane, where T is only for the
				// last runner.
				float t = (trobada.z - playerPos.z)/speed;

				for(int i =0;i<_objects.Count;i++){
					GameObject go = _objects[i];
					ObjectController oc = go.GetComponent<ObjectController>();
					Vector3 speed2 = (trobada - _objects[i].transform.position)/t;
					if(randomXPosition) speed2.x = 0;
					oc.setSpeed(speed2);
					oc.startRun();
				}
			}else if(type == RunBy_Type.GO_TO_AND_STOP){ //go to!
				for(int i =0;i<_objects.Count;i++){
					GameObject go = _objects[i];

					float speed = GlobalData.pc.getRealSpeed();
					ObjectController oc = go.GetComponent<ObjectController>();
					// The travel time uses T's local z as the distance, not the player's real
					// distance to T.
					float t = t1/speed ;

					Vector3 speed2 = (d-go.transform.position)/t;
					oc.setSpeed(speed2);
					// Runners stop at D after t seconds instead of running past.
					oc.setSecondsUntilStop(t);
					oc.setDestiny(d);
					oc.startRun();
				}
			}
		}
	}
}
