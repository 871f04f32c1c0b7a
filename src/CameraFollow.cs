/*
 * Moves a camera rig each LateUpdate by a branch chosen from GlobalData.status. In DIE it closes
 * in on and turns toward the player. In POWER_UP_SHOOT it tracks the target using the ball
 * offsets. In ordinary running states it follows x, adjusts height through yOffset and eases
 * zOffset back to its original value. In PENALTY with ball-follow on, it chases the ball and can
 * report a goal. Start caches the original values that init later restores, so Start must run
 * before init; the penalty sequence is driven from outside through StartPenaltyCam,
 * setTimeToLookBallPenalty, BallFinished and the Xarxa getters.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public Camera cam;
	public Transform _target; 
	public float zOffset = -9.0f;
	public float yOffset = 4.1f;
	public float _dampingX = 0.5f; 
	public float _dampingY = 10.0f; 
	private Vector3 _position;
	public Vector3 _rotation =Vector3.zero;
	public float zOffsetBall; 
	public float yOffsetBall;
	private Transform playerTr;
	private float originalYOffset;
	private float originalZOffset;
	private float originalYBallOffset;
	private float originalZBallOffset;
	public float offsetZDamping = 3.5f;
	private Vector3 fakePosition;
	private float zoom;
	private float zoomWanted;
	private Vector3 initialPosition;
	private Quaternion initialQuaterion;
	private float initialZOffset;
	private float initialYOffset;
	private float originalDampingX;
	private float realzOffset;
	public static float cameraOffsetZWhenDie = 3.0f;
	public static float cameraOffsetYWhenDie = 2.0f;
	private Animator anim;
	private Transform camTR;
	private float startingZOff;

	private Animation myAnimation;
	private bool bPenaltyFollowBall;
	private bool bPlayTembleque;
	private float originalOffsetZDamping;
	/// <summary>
	/// Writes zOffset directly, but in running states LateUpdate eases zOffset back toward
	/// originalZOffset at offsetZDamping, so the new value decays over time.
	/// </summary>
	public void setStartingZoff ( float value) {
		zOffset = value;
	}
	private float fakePosY;
	private bool fakeP;
	public GameObject back_plane;
	private Vector3 back_plane_original_localpos;
	private bool penaltyXarxa;
	private bool ballFinished;
	private float timeToLookBallPenalty;
	private Vector3 posBeforeShoot;
	private Quaternion rotBeforeShoot;
	public void RestoreBackPlaneLocalPosition () {
		back_plane.transform.localPosition = back_plane_original_localpos;
	}
	/// <summary>
	/// Puts the rig back to the state cached in Start, so it depends on Start having set camTR,
	/// myAnimation and the originals. It also switches off the penalty goalkeeper camera and resets
	/// the main camera viewport to full screen.
	/// </summary>
	public void init() {
		_dampingX = originalDampingX;
		bPenaltyFollowBall = false;
		// The root is zeroed while its child camTR gets back its world pose from Start.
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.Euler(0.0f,0.0f,0.0f);
		camTR.position = initialPosition;
		camTR.rotation = initialQuaterion;
		zoom = 0.0f;
		zoomWanted = 0.0f;
		zOffset = initialZOffset;
		yOffset = initialYOffset;
		_target = GlobalData.player.transform;
		bPlayTembleque = false;
		ballFinished = false;
		myAnimation.Stop ();
		GlobalData.pc.gkc.cameraPenaltyGK.enabled = false;
		UnityEngine.Camera.main.rect = new Rect (0.0f, 0.0f, 1.0f, 1.0f);
		offsetZDamping = originalOffsetZDamping;
		restoreOffsets ();
		// transform.position was zeroed above, so the jump reference height restarts at 0.
		fakePosY = transform.position.y;
		fakeP = false;
		back_plane.transform.localPosition = back_plane_original_localpos;
		back_plane.transform.GetChild (0).renderer.material.color = Color.white;
		back_plane.SetActive (false);
		penaltyXarxa = false;
	}
	
	void Start () {
		originalDampingX = _dampingX;
		originalOffsetZDamping = offsetZDamping;

		back_plane_original_localpos = back_plane.transform.localPosition;
		back_plane.SetActive (false);
		myAnimation = gameObject.GetComponentInChildren<Animation> ();
		// The rig expects its first child to carry the camera; GetChild(0) throws if there are no
		// children.
		camTR = transform.GetChild(0);
		initialPosition = camTR.position;
		initialQuaterion = camTR.rotation;
		initialZOffset = zOffset;
		initialYOffset = yOffset;
		playerTr = GlobalData.player.transform;
		originalYOffset = yOffset;
		originalZOffset = zOffset;
		originalYBallOffset = yOffsetBall;
		originalZBallOffset = zOffsetBall;
		zoom = 0.0f;
		zoomWanted = 0.0f;
		fakePosY = transform.position.y;
		fakeP = false;
	}

	/// <summary>
	/// Works on the copy _position and writes it back at the end. The DIE branch and the goal
	/// branch return early and move the transform themselves or not at all.
	/// </summary>
	void LateUpdate () {
		_position = transform.position;
		// The flag is cleared right away, so each PlayTembleque call starts the animation once, on
		// the next LateUpdate.
		if (bPlayTembleque) {
			myAnimation.Play("tembleque_01");
			bPlayTembleque = false;
		}
		if (GlobalData.status == PlayerController.STATE.DIE) {

				Quaternion origRot = transform.rotation;
				Quaternion dieRot = Quaternion.LookRotation(playerTr.position + GlobalData.cc.center - transform.position);

				// Aims at player position plus cc.center, 3 units behind and 2 up. A lerp factor
				// of deltaTime*2 closes about 3% of the gap per frame at 60 fps.
				transform.position = Vector3.Lerp(transform.position, playerTr.position + GlobalData.cc.center - Vector3.forward * cameraOffsetZWhenDie + Vector3.up * 2.0f, Time.deltaTime * 2.0f);
				transform.rotation = Quaternion.Lerp(origRot, dieRot, Time.deltaTime * 2.0f);
				return;
		} else
		if (GlobalData.status == PlayerController.STATE.POWER_UP_SHOOT) {
			_position.x = Mathf.Lerp (_position.x, _target.position.x, _dampingX * Time.deltaTime);
			if (GlobalData.bc.getPowerShootState() == BallController.POWER_SHOOT_STATE.RISING) {
				// t is the fraction of the rise already elapsed. Mathf.Lerp clamps its factor, so
				// z reaches the target once t*9 >= 1, which is about 11% into the rise. With a 1 s
				// rise, at 0.05 s the z factor is 0.45.
				float t = GlobalData.timePowerShoot / GlobalData.bc._timePowerShotRaise;
				_position.z = Mathf.Lerp (_position.z, _target.position.z + zOffsetBall, t * 9.0f);
				_position.y = Mathf.Lerp (_position.y, _target.position.y + yOffsetBall, t * 1.0f);
			} else {
				// After the rise, z is locked exactly to the target and only y is smoothed.
				_position.z = _target.position.z + zOffsetBall;
				_position.y = Mathf.Lerp (_position.y, _target.position.y + yOffsetBall, Time.deltaTime * 20.0f);
			}

		} else 
		if (GlobalData.status != PlayerController.STATE.READY && GlobalData.status != PlayerController.STATE.LOADING && GlobalData.status != PlayerController.STATE.PENALTY && GlobalData.status != PlayerController.STATE.ANIMATING_PENALTY_SHOT ) {
			// Follows only 75% of the target's x, so a target at x=2 pulls the camera toward 1.5.
			_position.x = Mathf.Lerp (_position.x, _target.position.x * 0.75f, _dampingX * Time.deltaTime);
			if (_target.tag == "Player" && GlobalData.status == PlayerController.STATE.TACKLE) {
				RaycastHit hit;
				// Casts forward from the camera, skipping layers 8, 9 and 10. A collider named
				// BusMoviment raises yOffset toward 1.8x; when nothing is hit, yOffset is left as
				// it is.
				if (Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity, ~((1 << 8) | (1 << 9) | (1 << 10)))) {
					if (hit.collider.name == "BusMoviment") {
						yOffset = Mathf.Lerp (yOffset, originalYOffset * 1.8f, Time.deltaTime * 2.0f);
					} else {
						yOffset = Mathf.Lerp (yOffset, originalYOffset, Time.deltaTime * 2.0f);
					}
				}

			} else if ((_target.position.y - fakePosY >= -1.0f  && GlobalData.status == PlayerController.STATE.JUMP  && GlobalData.pc.getVelY() > -4f)) {
				yOffset = Mathf.Lerp (yOffset, originalYOffset * 1.8f, Time.deltaTime * 4.0f);
					
			} else {
				// Keeps the jump reference height at the target's while not jumping, so the next
				// jump is measured from here.
				fakePosY = _target.position.y;	
				yOffset = Mathf.Lerp (yOffset, originalYOffset, Time.deltaTime * 2.0f);
			}
			
			// When airborne above ground, the camera follows the grounded height instead of the
			// jump arc; otherwise it tracks the target at half damping.
			if (GlobalData.player.transform.position.y < GlobalData.pc.getGroundedYPos() || GlobalData.pc.isGrounded()) {
				_position.y = Mathf.Lerp (_position.y, _target.position.y + yOffset, Time.deltaTime * _dampingY * 0.5f);
			} else {
				_position.y = Mathf.Lerp (_position.y, GlobalData.pc.getGroundedYPos() + yOffset, Time.deltaTime * _dampingY);
			}
			
			zOffset = Mathf.Lerp (zOffset, originalZOffset, Time.deltaTime * offsetZDamping);
			
			// Once zOffset settles within ±0.1 of its original, any temporary change to
			// offsetZDamping or _dampingX is undone.
			if (originalZOffset + 0.1f > zOffset && originalZOffset - .1f < zOffset) {
				offsetZDamping = originalOffsetZDamping;
				_dampingX = originalDampingX;
      }
			
			_position.z = _target.position.z + zOffset; 
			
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(_rotation),Time.deltaTime*6);
		} else if (GlobalData.status == PlayerController.STATE.PENALTY && bPenaltyFollowBall ) {
			if (ballFinished) {
				// When the ball is at most 1 unit ahead of the camera after BallFinished, a goal
				// is reported. Following stops, the look timer is disabled with -1, and the method
				// returns before writing the position.
				if (GlobalData.ball.transform.position.z - _position.z <= 1.0f){
					GlobalData.pc.GoalScored();
					bPenaltyFollowBall = false;
					timeToLookBallPenalty = -1.0f;
					penaltyXarxa = true;
					return;
				}
			}
			Vector3 direction = (GlobalData.bc.getDirection());
			direction = direction.normalized;
			// Trails 0.8 units behind the ball along its direction. A zero direction normalizes to
			// zero, which puts the target on the ball itself.
			_position = Vector3.Lerp(_position, GlobalData.bc.transform.position - direction * 0.8f,Time.deltaTime * 5.0f);
			// Turns toward the ball only once the set time has passed; a non-positive time, such
			// as the -1 above, keeps this off.
			if (Time.time >= timeToLookBallPenalty && timeToLookBallPenalty > 0) {
				Quaternion lookDir = Quaternion.LookRotation(GlobalData.ball.transform.position - _position);
				transform.rotation = Quaternion.Lerp (transform.rotation, lookDir , Time.deltaTime * 2.0f);
			}
		}
		transform.position = _position;
	}

	public void setTimeToLookBallPenalty (float newTime) {
		timeToLookBallPenalty = newTime;
	}

	public void BallFinished () {
		ballFinished = true;
	}

	public bool getIsPenaltyFollowBall () {
		return bPenaltyFollowBall;
	}

	public bool getIsPenaltyXarxa () {
		return penaltyXarxa;
	}
	public void resetPenaltyXarxa () {
		penaltyXarxa = false;
	}
	
	public void startCameraIntro(){
		myAnimation.Play("IntroCamera");
	}
	
	public void PlayTembleque() {
		bPlayTembleque = true;
	}
	
	/// <summary>
	/// Moves the root to the child's world pose and zeroes the camera's local transform, so the
	/// view keeps its place while the animated offset is folded into the root.
	/// </summary>
	public void EndCameraIntro(){
		DestroyImmediate(anim);
		transform.position = camTR.position;
		transform.rotation = camTR.rotation;
		cam.transform.localPosition = Vector3.zero;
		cam.transform.localRotation = Quaternion.Euler(0.0f,0.0f,0.0f);
	}

	/// <summary>
	/// Moves the ball offsets part of the way toward the player offsets on each call, so it must be
	/// called every frame to converge; restoreOffsets undoes it.
	/// </summary>
	public void transitionToPlayerOffset (float speed) {
		yOffsetBall = Mathf.Lerp (yOffsetBall, yOffset, Time.deltaTime * speed);
		zOffsetBall = Mathf.Lerp (zOffsetBall, zOffset, Time.deltaTime * speed);
	}

	public void endPenaltyFollow () {
		bPenaltyFollowBall = false;
	}

	/// <summary>
	/// Saves the pose for RestoreTransformBeforeShoot and turns on the PENALTY ball-follow branch
	/// of LateUpdate.
	/// </summary>
	public void StartPenaltyCam () {
		posBeforeShoot = transform.position;
		rotBeforeShoot = transform.rotation;
		bPenaltyFollowBall = true;
	}

	public void RestoreTransformBeforeShoot () {
		transform.position = posBeforeShoot;
		transform.rotation = rotBeforeShoot;
	}

	public void restoreOffsets() {
		yOffsetBall = originalYBallOffset;
		zOffsetBall = originalZBallOffset;
	}
}
