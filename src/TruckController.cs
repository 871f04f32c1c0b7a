/*
 * Moves a truck obstacle after its trigger activates. An optional wait counts down first; then the
 * position advances by vSpeed each frame, and the player dies on touching the main box. With a
 * destiny, the truck snaps to it when its countdown ends and plays its animation and brake sound.
 * Without one, it checks once, on first coming within 6 units of the player, whether to sound the
 * horn. startRun also starts the looping engine clip.
 */
using UnityEngine;

public class TruckController : ObjectController {
	
	public AudioClip audio_engineLoop;
	public AudioClip audio_break;
	public BoxCollider mainBoxCollider;
	bool shouldPlayClaxon;
	bool playedClaxon;

	public override void Awake(){
		base.Awake();
	}
	
	public override void initialize(){
		base.initialize();
		// Random.Range with ints excludes the upper bound, giving 0 to 3, so the horn sounds one
		// time in four.
		shouldPlayClaxon = Random.Range(0,4) == 0;
		playedClaxon = false;

		if(animation != null){
			animation.Stop();
			animation.Rewind();
		}
	}
	
	
	void LateUpdate(){
		if(!triggerActivated || GlobalData.status == PlayerController.STATE.DIE)
			return;

		Vector3 pos = transform.position;

		if(wait){
			waitTime-=Time.deltaTime;
			if(waitTime < 0){
				running = true;
				wait = false;
			}
		}
		if(running){
			// The truck holds still, with no collision checks, while this state lasts.
			if(GlobalData.status == PlayerController.STATE.ANIMATING_POWER_SHOOT)
				return;

			// Checked both before and after the move, so overlap at either the old or the new
			// position kills the player.
			CheckCollisionWithPlayer();

			pos+= (vSpeed)*Time.deltaTime;
			if(haveDestiny){
				if(secondsUntilStop <= 0){
					// The countdown ending overrides this frame's step and places the truck
					// exactly on destiny.
					pos = destiny;
					running = false;
					if(animation != null){
						animation.Play();
					}
					PlayBreak();
				}else{
					secondsUntilStop-=Time.deltaTime;
				}
			}else if(!playedClaxon){
				// This uses transform.position, which is still the position before this frame's
				// move.
				if(transform.position.z - GlobalData.player.transform.position.z <= 6)
				{
					playedClaxon = true;
					if(shouldPlayClaxon){
						GlobalData.audioManager.PlayOnce("claxon_aviso_vehiculo",1f);
					}
				}
			}
		}

		transform.position = pos;

		if(running){
			CheckCollisionWithPlayer();
		}
	}
	
	void CheckCollisionWithPlayer(){

		if(mainBoxCollider == null 
		   || GlobalData.status == PlayerController.STATE.POWER_UP_SHOOT
		   || GlobalData.status == PlayerController.STATE.ANIMATING_POWER_SHOOT 
		   || GlobalData.pc.GetPowerShootASAP()
		   ) return;

		// Tests a point 0.7 above the player's position against the box's world-space bounds.
		if(mainBoxCollider.bounds.Contains(GlobalData.player.transform.position + Vector3.up * 0.7f)){
			DieFront();
		}
	}

	void DieFront(){
		// These static offsets are set before the status change, so this death's camera and
		// pursuer pose use them.
		CameraFollow.cameraOffsetZWhenDie = 4.0f;
		PursuerController.xOffsetWhenDie = -0.55f;
		PursuerController.zOffsetWhenDie = 1.0f;
		PursuerController.desiredRotation = Quaternion.Euler(0,115,0);
		GlobalData.pc.changeStatus(PlayerController.STATE.DIE);		
		GlobalData.audioManager.PlayOnce("chocar_metal_caida",1f);
		GlobalData.ac.SetTrigger("failfront");

		GlobalData.cam.PlayTembleque();
		
	}

	public override void startRun (){
		base.startRun ();
		PlayLoopEngine();
	}

	void PlayLoopEngine(){
		AudioSource audio = gameObject.GetComponent<AudioSource>();
		if(audio == null){
			return;
		}
		audio.clip = audio_engineLoop;
		audio.loop = true;
		audio.Play();
	}

	void PlayBreak(){
		AudioSource audio = gameObject.GetComponent<AudioSource>();
		if(audio == null){
			return;
		}
		audio.clip = audio_break;
		audio.loop = false;
		audio.Play();
	}
}
