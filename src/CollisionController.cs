using UnityEngine;

/// <summary>
/// Obstacle hits for the player. Sits on "Player" beside PlayerController and looks one frame
/// ahead with rays: the body running into an obstacle dies, only the feet meeting one trips
/// (MISTAKE_FRONT), a lane change running into one from the side stumbles back to the lane it
/// left (ALMOST_DIE), and a pile in the way is broken. Stumbles bring the chaser in.
/// </summary>
public class CollisionController : MonoBehaviour {

	// Same layers as the ball's rays leave out: coins, triggers, the ball and flying debris.
	private const int mask = ~0x10700;

	public float fallBackSeconds = 3f;

	private PlayerController pc;
	private CharacterController cc;
	private float timeToFallBack;

	void Start() {
		pc = GetComponent<PlayerController>();
		cc = GetComponent<CharacterController>();
	}

	void Update() {
		PlayerController.STATE s = pc.status;
		if(s != PlayerController.STATE.RUN && s != PlayerController.STATE.JUMP && s != PlayerController.STATE.TACKLE &&
		   s != PlayerController.STATE.MISTAKE_FRONT && s != PlayerController.STATE.RECEIVE_BALL)
			return;
		if(GlobalData.reset || Time.deltaTime == 0) return;
		if(GlobalData.almostAcum > 0 && Time.time >= timeToFallBack) {
			GlobalData.almostAcum = 0;
			GlobalData.puc.FallBack();
		}

		Vector3 body = transform.position + cc.center;
		Vector3 feet = transform.position + Vector3.up * 0.1f;
		float ahead = pc.getVelocity().z * Time.deltaTime + cc.radius;
		RaycastHit hit;

		if(Ray(body, Vector3.forward, ahead, out hit)) {
			DieFront(hit);
			return;
		}
		// A trip only when not already tripping, or every frame of the same edge would count.
		if(s != PlayerController.STATE.MISTAKE_FRONT && Ray(feet, Vector3.forward, ahead, out hit)) {
			Stumble(hit, PlayerController.STATE.MISTAKE_FRONT);
			return;
		}
		if(pc.isMovingSide()) {
			Vector3 side = pc.getTargetX() > transform.position.x ? Vector3.right : -Vector3.right;
			if(Ray(body, side, Mathf.Abs(pc.getVelocity().x) * Time.deltaTime + cc.radius, out hit)) {
				pc.setOriginalHitX(hit.point.x);
				Stumble(hit, PlayerController.STATE.ALMOST_DIE);
			}
		}
	}

	/// <summary>
	/// The first solid obstacle along the ray. A pile met on the way is broken and let through.
	/// </summary>
	private bool Ray(Vector3 origin, Vector3 dir, float distance, out RaycastHit hit) {
		if(!Physics.Raycast(origin, dir, out hit, distance, mask)) return false;
		if(hit.collider.gameObject.tag == "throwablecol") {
			hit.collider.gameObject.GetComponent<ThrowableObjectCollectionController>().hit(false);
			return false;
		}
		return !hit.collider.isTrigger;
	}

	private void PlayHit(RaycastHit hit) {
		pc.FX_Hit.transform.position = hit.point;
		pc.FX_Hit.Play();
	}

	private void Stumble(RaycastHit hit, PlayerController.STATE status) {
		PlayHit(hit);
		GlobalData.audioManager.PlayOnce("Rebote_barrera", 1f);
		pc.changeStatus(status);
		AcumPlusPlus();
	}

	private void DieFront(RaycastHit hit) {
		PlayHit(hit);
		CameraFollow.cameraOffsetZWhenDie = 4.0f;
		PursuerController.xOffsetWhenDie = -0.55f;
		PursuerController.zOffsetWhenDie = 1.0f;
		PursuerController.desiredRotation = Quaternion.Euler(0,115,0);
		pc.changeStatus(PlayerController.STATE.DIE);
		GlobalData.audioManager.PlayOnce("chocar_metal_caida",1f);
		GlobalData.ac.SetTrigger("failfront");
		GlobalData.cam.PlayTembleque();
	}

	/// <summary>
	/// Counts a stumble (GlobalData.almostAcum): the first brings the chaser in, a second while he
	/// is in is caught. Update clears the count and sends him back after fallBackSeconds without one.
	/// </summary>
	public void AcumPlusPlus() {
		timeToFallBack = Time.time + fallBackSeconds;
		if(++GlobalData.almostAcum < 2) {
			GlobalData.puc.MakeEntrance();
			return;
		}
		pc.changeStatus(PlayerController.STATE.DIE);
		GlobalData.puc.changeStatus(PursuerController.STATE.GOTTCHA);
	}
}
