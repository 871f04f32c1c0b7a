/*
 * Controls one coin: it spins, enables its collider only near the player, despawns once behind, is
 * pulled in while the magnet power is active, and awards coins on a trigger hit. Coins parented
 * under CoinsPowerShot are never despawned by distance and are magnetized only during
 * POWER_UP_SHOOT, toward the ball rather than the player. setPosition sets the spot Update eases
 * toward, or the offset kept from a followed transform.
 */
using UnityEngine;

public class CoinController : MonoBehaviour{
	public Renderer rebder;
	 public float _rotateSpeed = 10.0f;
	private float nextTimetoRotate = -1.0f;
	private bool rotate;
	private CoinsGenerator.TYPE theType;
	private Vector3 position;
	public Vector3 followOffset; 
	public Transform follow; 
	public bool bFollow;
	private bool magMoving;
	private float offsetZ;
	public int middleDir;
	private bool isFromPowerShoot;
	Vector3 originalPositionNoMagnet;
	private int carril;
	private Vector3 myPosition;
	Material glowMat;
	public void SetType (CoinsGenerator.TYPE t) { theType = t; }
	public CoinsGenerator.TYPE GetType () { return theType; }

	void Start () {
		glowMat = transform.FindChild ("Quad").gameObject.renderer.sharedMaterial;
		if (transform.parent != null && transform.parent.name == "CoinsPowerShot") {
			isFromPowerShoot = true;
		} else {
			isFromPowerShoot = false;
		}
	}
	void Update () {

		if (GlobalData.player != null) {
			if (rebder.enabled) {
				// Keeps the collider off while the coin is more than 4 units ahead of the player.
				// With the player at z=10, a coin at 14.5 is off and one at 14 is on.
				if (transform.position.z - 2.0f  > GlobalData.player.transform.position.z + 2.0f && collider.enabled) {
					collider.enabled = false;
				}
			} 
			if (rebder.enabled) {
				if (transform.position.z - 2.0f  <= GlobalData.player.transform.position.z + 2.0f && collider.enabled == false) {
					collider.enabled = true;
				}
			} 
		} else {
			rotate = true;
		}


		if ( rotate ) {
			rebder.transform.Rotate(0f,0f,_rotateSpeed * Time.deltaTime,Space.Self);
		}
		if (GlobalData.player == null) {
			return;
		}

		if (!isFromPowerShoot) {
			// A coin more than 3 units behind the player is reset to local zero and deactivated.
			if (transform.position.z - GlobalData.player.transform.position.z < -3.0f) {
				transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
				gameObject.SetActive(false);
				return;
			}
		}

		if (GlobalData.powersActive[GlobalData.POWER_MAG] == 1 && rebder.enabled) {
			// Capture range scales with speed: at a movement speed of 20, coins within 14 units
			// ahead of the spine are pulled in.
			float magZposToMovCoin =  GlobalData.pc._movementSpeed * 0.7f;
			if (!isFromPowerShoot && GlobalData.status != PlayerController.STATE.POWER_UP_SHOOT) {
				magZposToMovCoin = GlobalData.pc._movementSpeed * 0.7f;
			} else if (isFromPowerShoot && GlobalData.status == PlayerController.STATE.POWER_UP_SHOOT) {
				magZposToMovCoin = GlobalData.pc._PowerShotMovementSpeed * 0.5f;
			}
			if ((!isFromPowerShoot && GlobalData.status != PlayerController.STATE.POWER_UP_SHOOT ) || (isFromPowerShoot && GlobalData.status == PlayerController.STATE.POWER_UP_SHOOT)) {
				if (! magMoving) {
					if (transform.position.z - GlobalData.spineTR.position.z <= magZposToMovCoin) {
						// Only coins still at or ahead of the spine are captured; offsetZ records
						// how far ahead they were.
						if (transform.position.z >= GlobalData.spineTR.position.z) {
							magMoving = true;
							rotate = false;
							offsetZ = transform.position.z - GlobalData.spineTR.position.z;
						}
					}
				}
			}
		}
		if (! magMoving) {
			rotate = true;
			// An unmagnetized coin eases toward myPosition at a factor of deltaTime per frame.
			transform.position = Vector3.Lerp(transform.position, myPosition, Time.deltaTime);
		}
		if (magMoving && GlobalData.status != PlayerController.STATE.DIE) {
			Vector3 newPos = transform.position;
			if (!isFromPowerShoot && GlobalData.status != PlayerController.STATE.POWER_UP_SHOOT) {
				// x and y move toward a point just above and ahead of the player's center at up to
				// 16 and 12 units/s. z stays pinned to the spine plus a shrinking lead, so the
				// coin keeps pace with the player.
				Vector3 magnetDir = GlobalData.player.transform.position + GlobalData.cc.center +  Vector3.up * 0.2f + Vector3.forward *0.2f - transform.position;
				magnetDir = magnetDir.normalized;
				offsetZ = Mathf.Lerp(offsetZ,0f, Time.deltaTime * 10.0f);
				newPos.x += magnetDir.x * Time.deltaTime * 16.0f;
				newPos.y += magnetDir.y * Time.deltaTime * 12.0f ;
				newPos.z = GlobalData.spineTR.position.z + offsetZ;
			} else if (GlobalData.status == PlayerController.STATE.POWER_UP_SHOOT) {
				Vector3 magnetDir = GlobalData.bc.transform.position - transform.position;
				magnetDir = magnetDir.normalized;
				offsetZ = Mathf.Lerp(offsetZ,0f, Time.deltaTime * 10.0f);
				newPos.x += magnetDir.x * Time.deltaTime * 16.0f;
				newPos.y += magnetDir.y * Time.deltaTime * 12.0f ;
				newPos.z = GlobalData.spineTR.position.z + offsetZ;
			}
			transform.position = newPos;
		}
		// When following, the position is taken from follow plus followOffset each frame, which
		// overrides the easing above.
		if (!bFollow || magMoving )
			return;

		position = transform.position;

		if(follow) {
			position = follow.position + followOffset;
		}
		transform.position = position;
	}
	private void OnTriggerEnter (Collider other) {
		bool isPlayer = other.gameObject.tag == "Player";
		bool isBall = other.gameObject.name == "ball";

		// The player collects outside a power shot and the ball collects during one. The value is
		// (1, plus 1 with 2X coins) times doubleCoinsMult, so 2X with a multiplier of 2 gives 4.
		if ( (isPlayer && GlobalData.status != PlayerController.STATE.POWER_UP_SHOOT) ||
		   (isBall && GlobalData.status == PlayerController.STATE.POWER_UP_SHOOT) ) {
			bool is_muted = theType == CoinsGenerator.TYPE.STRAIGHT || theType == CoinsGenerator.TYPE.DIAGONAL;
			GlobalData.audioManager.PlayCoin(is_muted && ! magMoving);
			int multiplyerFactor = GlobalData.powersActive[GlobalData.POWER_2XCOIN] == 1 ? 1 : 0;
			MissionControl.UpdateMission (MissionControl.MISSION_TYPE.COINS, (1 + multiplyerFactor) * GlobalData.doubleCoinsMult);
			if (magMoving) {
				MissionControl.UpdateMission (MissionControl.MISSION_TYPE.COINS_MAGNET, (1 + multiplyerFactor) * GlobalData.doubleCoinsMult);
			}
			GlobalData.coins += (1 + multiplyerFactor) * GlobalData.doubleCoinsMult;
			// The renderer is hidden and the collider disabled to stop a second pickup. Update
			// only re-enables the collider while rebder is enabled, so the coin stays off until
			// reset.
			rebder.enabled = false;
			magMoving = false;

			if (isPlayer) {
				GlobalData.pc.PickUpCoinEffect();
			} else if (isBall) {
				GlobalData.bc.PickUpCoinEffect();
			}

			collider.enabled = false;
		}
	}

	public void reset () {
		rebder.enabled = true;
		magMoving = false;
		collider.enabled = true;

	}

	/// <summary>
	/// Resets the visual and then rolls it around local z; startRotatingIn staggers coins by 20
	/// degrees each, so num 3 gives 60.
	/// </summary>
	public void setRotationOffset ( float value) {
		rebder.transform.localRotation = Quaternion.Euler (0f,0.0f,0.0f);
		rebder.transform.Rotate(0f,0f,value ,Space.Self);
	}
	public void setToFollow( Transform tr) {
		follow = tr;
	}

	public void startRotatingIn ( int num ) {
		setRotationOffset(num * 20.0f);
	}

	/// <summary>
	/// Teleports only when more than 10 units away; otherwise Update eases the coin there.
	/// setToFollow must be called first for the follow offset to be stored.
	/// </summary>
	public void setPosition (Vector3 newPos) {
		if (Vector3.Distance (transform.position, newPos) > 10.0f) {
			transform.position = newPos;
		}
		myPosition = newPos;
		if (follow) {
			followOffset = newPos - follow.position;
			bFollow = true;
		}
		originalPositionNoMagnet = newPos;
	}

	public Vector3 getOriginalPosition () {
		return originalPositionNoMagnet;
	}

	public int getMiddleDir () {
		return middleDir;
	}
	public void setMiddleDir (int value) {
		middleDir = value;
	}
	public void setCarril ( int value ) {
		carril = value;
	}
	public int getCarril () {
		return carril;
	}
}
