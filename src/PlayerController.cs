/*
 * Runs a lane-based runner character as a state machine over STATE. Each Update reads at most one
 * queued input, applies the current state's movement through the CharacterController, snaps
 * lateral moves onto lanes at x = -2, 0 and 2, and turns forward distance into score. changeStatus
 * is the central switch: it records lastState, resets the colliders and fires the animation
 * triggers and side effects for the new state, while animation callbacks such as onTackleFinished
 * and OnLandEnded send the player back to RUN. The penalty flow runs penaltyShootASAP →
 * ANIMATING_PENALTY_SHOT → PENALTY (symbol minigame) → PenaltyEnd/ScorePenalty →
 * OnPenaltyReleaseBall → penaltyFinishedShot, and updatePenaltyStatus finally resolves it to RUN
 * or DIE. Most cross-object state (score, powers, penalty counters, camera, UI) is shared through
 * GlobalData statics.
 */
using System;
using UnityEngine;

public class PlayerController : MonoBehaviour 
{
	/// <summary>
	/// Forward speed in units per second. Update copies it, clamped to 0..20, into
	/// _speedChangeTrack each frame, and accelerate and SetSpeedFromCheckPoint keep it within
	/// 6..18.
	/// </summary>
	public float _movementSpeed = 10;
	/// <summary>
	/// Overwritten whenever POWER_UP_SHOOT is entered, so the inspector value only matters until
	/// the first power shot.
	/// </summary>
	public float _PowerShotMovementSpeed = 35;
	/// <summary>
	/// Added to velY times deltaTime in updateY, so at 60 fps (deltaTime about 0.0167) velY drops
	/// by about 33 per frame.
	/// </summary>
	public float _gravity = -2000;
	public float _jumpSpeed = 10;
	/// <summary>
	/// Width of one lane change: targetX is lastXPos plus or minus this, and entering
	/// POWER_UP_SHOOT during a lane change jumps by exactly this amount.
	/// </summary>
	public float _distanceChangeTrack = 2;
	/// <summary>
	/// Downward velY forced when the player swipes down in the air, just before switching to
	/// TACKLE.
	/// </summary>
	public float _rollDownYSpeed = -10;
	public GKController gkc;
	public Transform currentCameraPenaltyPlayerTR;
	public BallController ballCtrl;
	public Transform ballBone;
	public AnimationCurve acceleration;
	
	/// <summary>
	/// Captured in Start so that RestoreJumpSpeed, init and Resurrect can undo any change made to
	/// _jumpSpeed.
	/// </summary>
	private float originalJumpSpeed;
	
	/// <summary>
	/// Raised after accelerate, after SetSpeedFromCheckPoint, and once when updateZ finishes
	/// recovering speed after a mistake.
	/// </summary>
	public static event Action changedSpeed;

	private Vector3 warpPosition = Vector3.zero;
	/// <summary>
	/// goingLeft/goingRight mark a lane change in progress; while either is set, Update skips
	/// rounding x to a whole lane and the startingLane switch decides when to stop.
	/// </summary>
	private bool goingLeft = false;
	private bool goingRight = false;
	private CameraFollow cameraFollow;
	/// <summary>
	/// Gates the "falling" trigger in updateY. changeStatus sets it to true, then clears it again
	/// for JUMP, POWER_UP_SHOOT and RECEIVE_BALL; OnJumpEnded and landing set it back.
	/// </summary>
	private bool canTriggerFalling = true;
	
	public enum STATE {RUN, TACKLE, JUMP, DIE, ALMOST_DIE, LOADING, READY,
										POWER_UP_SHOOT, ANIMATING_POWER_SHOOT, RECEIVE_BALL, MISTAKE_FRONT,
										PENALTY, ANIMATING_PENALTY_SHOT}
	public enum SWIPE_TYPE {LEFT, RIGHT, UP, DOWN}
	
	
	/// <summary>
	/// Switch states through changeStatus so GlobalData.status, the colliders and the triggers
	/// follow. updateInput and updateY assign it directly in a few places, which skips those side
	/// effects.
	/// </summary>
	public PlayerController.STATE status;

	/// <summary>
	/// x position where the latest lane change began; ALMOST_DIE slides the player back to it and
	/// ends there.
	/// </summary>
	private float lastXPos;
	
	/// <summary>
	/// Set through setOriginalHitX; comparing it with lastXPos picks the direction of the
	/// ALMOST_DIE slide and of the mistake animation.
	/// </summary>
	private float originalHitX;
	
	private float jumpYPos;
	private float velY;
	/// <summary>
	/// While true, updateZ eases realMovementSpeed back toward _movementSpeed instead of setting it
	/// outright.
	/// </summary>
	private bool almostDieSpeedIncrease = false;
	private float lastMovementSpeed;
	
	/// <summary>
	/// The speed actually written to velocity.z; cut by 35% on ALMOST_DIE and MISTAKE_FRONT.
	/// </summary>
	private float realMovementSpeed;

	/// <summary>
	/// x comes from lane changes, y from velY in updateY, and z from updateZ; the movement branches
	/// pass velocity * deltaTime to cc.Move.
	/// </summary>
	private Vector3 velocity;
	private AnimController ac;
	private CharacterController cc;
	
	/// <summary>
	/// Lateral lane-change speed. Start sets it to 1.5 × _movementSpeed, but Update replaces it
	/// with _movementSpeed clamped to 0..20 on every frame.
	/// </summary>
	private float _speedChangeTrack;
	/// <summary>
	/// y height recorded on each updateY call that finds the controller grounded.
	/// </summary>
	private float groundedYPos;
	/// <summary>
	/// jump, barrelroll and tapped are one-frame flags: updateInput clears all three before reading
	/// the next input.
	/// </summary>
	private bool jump = false;
	private bool barrelroll = false;
	private bool tapped = false;
	/// <summary>
	/// Pending power-shot request; Update only starts ANIMATING_POWER_SHOOT once the player is
	/// grounded, holds the ball and is not changing lanes, so the flag may stay set for several
	/// frames.
	/// </summary>
	private bool bPowerShootASAP = false;
	/// <summary>
	/// Pending penalty request; while it is set, updateZ zeroes forward velocity and most swipes
	/// are ignored.
	/// </summary>
	private bool bPenaltyASAP = false;
	/// <summary>
	/// Time at which ANIMATING_POWER_SHOOT or ANIMATING_PENALTY_SHOT moves to its next phase; -1
	/// means nothing is pending. Both shot types share this one timer.
	/// </summary>
	private float nextTimePowerShootUp = -1;
	private bool powerShootAnimating = false;
	private InputManager.MyInput input = null;
	/// <summary>
	/// onTackleMid freezes the tackle animation and sets standUpASAP; the TACKLE branch resumes it
	/// only when the last move reported nothing above (canStandUp).
	/// </summary>
	private bool canStandUp = false;
	private bool standUpASAP = false;
	private float targetX = 0;
	
	/// <summary>
	/// Set by onFailFrontUpdateY; in DIE, gravity and movement are applied only after it is set.
	/// </summary>
	private bool updateYDIEStatus = false;
	private CapsuleCollider secCapsuleCollider;
	private float initialMS = 0;
	
	public ParticleSystem[] pickupCoinFX;
	public ParticleSystem FX_Hit;
	
	private float timeCameraGKDisable = 0;
	
	/// <summary>
	/// timePenaltyFinalEnd only counts while checkPenaltyFinalEnd is true; updatePenaltyStatus
	/// resolves the penalty once both hold.
	/// </summary>
	private float timePenaltyFinalEnd = 0;
	private bool checkPenaltyFinalEnd = false;
	private CharacterCustomizer customizer;
	/// <summary>
	/// 1 means the "d" path with the keeper saving right, 0 the "e" path saving left; on a miss it
	/// also picks which way the ball is knocked.
	/// </summary>
	private int gkdir;
	/// <summary>
	/// Last waypoint of the penalty ball path; penaltyFinishedShot snaps the ball there when the
	/// tween completes.
	/// </summary>
	private Vector3 lastPathPos;
	/// <summary>
	/// Time the post-goal net phase ends. -1 disables it, because updatePenaltyStatus requires a
	/// value above 0.
	/// </summary>
	private float timePenaltyXarxaEnd = 0;
	/// <summary>
	/// True when a lane change reverses one still in progress; the startingLane switch then snaps
	/// back to the lane where the first move started.
	/// </summary>
	private bool Rectificar = false;
	private float lastZ = 0;
	private float timeInit = 0;
	private Vector3 lastPosition;
	/// <summary>
	/// Decided in ScorePenalty; it picks the ball path in OnPenaltyReleaseBall and the goal or miss
	/// outcome afterwards.
	/// </summary>
	private bool penaltyWillScore = false;
	private float nextTimeShootPenalty;
	private bool fallingDown = false;
	/// <summary>
	/// Camera pose saved when the penalty view starts; ScorePenalty restores it.
	/// </summary>
	private Vector3 lastCamPos;
	private Quaternion lastCamRotation;
	/// <summary>
	/// Time at which DIE shows the save-me window; -1 means none is pending.
	/// </summary>
	private float timeShowTimer = -1;
	/// <summary>
	/// Viewport shifted down by half the screen height, used for the main camera during the penalty
	/// view.
	/// </summary>
	private Rect rectCameraLow = new Rect(0, -0.5f, 1, 1);
	
	/// <summary>
	/// Caches components, starts in LOADING (where Update returns at once), and waits for
	/// WorldGen.eventInitialized to switch to READY.
	/// </summary>
	void Start()
	{
		customizer = this.GetComponent<CharacterCustomizer>();
		// Temporary value only; Update overwrites _speedChangeTrack before any lane change can use
		// it.
		_speedChangeTrack =_movementSpeed * 1.5f;
		_speedChangeTrack = Mathf.Clamp(_speedChangeTrack, 0f, 100f);
		trailJump.time = 0;
		fxMagnet.Clear();
		fxMagnet.Stop();
		DisableJumpParticles();
		DisableDrinkFX();
		secCapsuleCollider = this.gameObject.GetComponent<CapsuleCollider>();
		originalJumpSpeed = _jumpSpeed;
		bPowerShootASAP = false;
		bPenaltyASAP = false;
		powerShootAnimating = false;
		nextTimePowerShootUp = -1;
		almostDieSpeedIncrease = false;
		cameraFollow = GlobalData.cam;
		
		ac = this.GetComponent<AnimController>();
		cc = this.GetComponent<CharacterController>();
		velY = 0;
		realMovementSpeed = _movementSpeed;
		
		velocity = Vector3.forward.normalized;
		changeStatus(STATE.LOADING);
		
		// Captured before the tutorial override below, so initialMS keeps the inspector speed and
		// init/setInitialMS restore that value.
		initialMS = _movementSpeed;
		
		timeInit = Time.time;

		if(GlobalData.wgen.isInTutorial())
		{
			_movementSpeed = 7.8f;
		}
		
		WorldGen.eventInitialized += this.OnWorldInitialized;
		
		lastPosition = this.transform.position;
		
		LoadGKTexture();
		SetCurrentCostume();
	}
	#region FX
	public ParticleSystem[] fxDrink;
	public ParticleSystem[] fxLoopJump; 
	public ParticleSystem fxMagnet;
	public TrailRenderer trailJump;
	/// <summary>
	/// Clears as well as stops, so particles already emitted vanish at once instead of fading.
	/// </summary>
	public void DisableDrinkFX()
	{
		for(int i = 0; i < fxDrink.Length; i++)
		{
			fxDrink[i].Clear();
			fxDrink[i].Stop();
		}
	}

	/// <summary>
	/// Only starts systems that are not already playing, so repeated calls do not restart them.
	/// </summary>
	public void EnableDrinkFX()
	{
		for(int i = 0; i < fxDrink.Length; i++)
		{
			if(!fxDrink[i].isPlaying)
				fxDrink[i].Play();
		}
	}

	public void EnableJumpParticles()
	{
		for(int i = 0; i < fxLoopJump.Length; i++)
		{
			if(!fxLoopJump[i].isPlaying)
				fxLoopJump[i].Play();
		}
	}

	public void DisableJumpParticles()
	{
		for(int i = 0; i < fxLoopJump.Length; i++)
		{
			fxLoopJump[i].Clear();
			fxLoopJump[i].Stop();
		}
	}

	/// <summary>
	/// No isPlaying check here, so each coin pickup restarts the burst.
	/// </summary>
	public void PickUpCoinEffect()
	{
		for(int i = 0; i < pickupCoinFX.Length; i++)
		{
			pickupCoinFX[i].Play();
		}
	}
	#endregion
	public void SetCurrentCostume()
	{
		customizer.preset = GlobalData.currentCharacterPreset;
		customizer.style = GlobalData.currentCharacterStyle;
		customizer.SetCurrentPreset(true);
	}

	/// <summary>
	/// Clears the old texture reference before loading, so UnloadUnusedAssets can release the
	/// previous keeper texture once nothing uses it.
	/// </summary>
	void LoadCacheTexture(string url)
	{
		gkc.mainMaterial.mainTexture = null;
		gkc.mainMaterial.mainTexture = (Texture)Resources.Load(url,typeof(Texture2D));
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Maps penaltyNum to a two-digit file name: penaltyNum 3 gives keeperid 2 and "03". An
	/// out-of-range penaltyNum falls back to keeper 0. The folder is chosen by that keeper's model.
	/// </summary>
	public void LoadGKTexture()
	{
		int keeperid = GlobalData.penaltyNum - 1;
		if (keeperid < 0 || keeperid >= this.gkc.keeperData.Length)
		{
			keeperid = 0;
		}
		string url;
		string fileName = (keeperid + 1).ToString("00");
		if (this.gkc.keeperData[keeperid].model == GKController.KeeperData.MODEL.GORRA)
		{
			url = "textures/gorra/" + fileName;
		}
		else if (this.gkc.keeperData[keeperid].model == GKController.KeeperData.MODEL.NO_GORRA)
		{
			url = "textures/nogorra/" + fileName;
		}
		else
		{
			url = "textures/calb/" + fileName;
		}
		this.LoadCacheTexture(url);
	}
	
	public void InitGK()
	{
		gkc.init();
	}
	
	/// <summary>
	/// Rebuilds speed and score for a run resumed at penalty penaltyNum by summing one step for
	/// each earlier penalty. The speed steps are the same table accelerate applies per scored
	/// penalty. Example: penaltyNum 4 runs i = 1..3, giving speed 10 + 1.5 + 1.25 + 1.0 = 13.75 and
	/// scoreExtra 31 + 34 + 37 = 102.
	/// </summary>
	public void SetSpeedFromCheckPoint()
	{
		float speedFromPenalty = 10.0f;
		int scoreExtra = 0;
		for(int i = 1; i < GlobalData.penaltyNum; i++)
		{
			float modifier = 0.0f;
			switch(i)
			{
				case 1:
					modifier = 1.5f;
					break;
				case 2:
					modifier = 1.25f;
					break;
				case 3:
					modifier = 1.0f;
					break;
				case 4:
					modifier = 0.8f;
					break;
				case 5:
					modifier = 0.6f;
					break;
				case 6:
					modifier = 0.5f;
					break;
				case 7:
					modifier = 0.4f;
					break;
				case 8:
					modifier = 0.3f;
					break;
				default:
					modifier = 0.2f;
					break;
			}
			
			speedFromPenalty += modifier;
			
			if(i == 1)
				scoreExtra += 31;
			else if(i == 2)
				scoreExtra += 34;
			else if(i == 3)
				scoreExtra += 37;
			else if(i == 4)
				scoreExtra += 41;
			else if(i == 5)
				scoreExtra += 45;
			else if(i == 6)
				scoreExtra += 47;
			else if(i == 7)
				scoreExtra += 50;
			else if(i == 8)
				scoreExtra += 52;
			else if(i == 9)
				scoreExtra += 55;
			else if(i == 10)
				scoreExtra += 58;
			else if(i == 11)
				scoreExtra += 61;
			else if(i == 12)
				scoreExtra += 64;
			else if(i == 13)
				scoreExtra += 66;
			else if(i == 14)
				scoreExtra += 70;
			else if(i == 15)
				scoreExtra += 72;
			else if(i == 16)
				scoreExtra += 75;
			else if(i == 17)
				scoreExtra += 78;
			else if(i == 18)
				scoreExtra += 81;
			else if(i == 19)
				scoreExtra += 84;
			else if(i >= 20)
				scoreExtra += 87;
		}

		// From i = 9 on, each step adds 0.2, so by i = 17 the sum reaches 18.15 and this clamp
		// caps it at 18.
		speedFromPenalty = Mathf.Clamp(speedFromPenalty, 6.0f, 18.0f);
		_movementSpeed = speedFromPenalty;
		
		// Continuing the example, 102 × 16 × 0.25 = 408 points times scoreMult go into fakeScore.
		double scoreToAdd = scoreExtra * 16.0 * 0.25 * GlobalData.scoreMult;
		GlobalData.fakeScore += scoreToAdd;
		// fakeScore keeps the fractional total and only whole points move into score. Example: if
		// fakeScore goes from 100.7 to 101.2 while score is 100, one point is added and 0.2 stays
		// pending.
		double extraScore = GlobalData.fakeScore - GlobalData.score;
		int rounded = (int)(Math.Floor(extraScore));
		GlobalData.score += rounded;
		MissionControl.UpdateMission(MissionControl.MISSION_TYPE.SCORE, rounded);
		
		if(changedSpeed != null)
			changedSpeed();
	}
	
	public void RestoreJumpSpeed()
	{
		_jumpSpeed = originalJumpSpeed;
	}

	/// <summary>
	/// Resets the run to its start state: stops all effects, clears every movement and request
	/// flag, restores the speeds, puts the player 0.1 above the origin in READY, and closes any
	/// penalty minigame.
	/// </summary>
	public void init()
	{
		DisableDrinkFX();
		fxMagnet.Clear();
		fxMagnet.Stop();
		trailJump.time = 0;
		for(int i = 0; i < fxLoopJump.Length; i++)
		{
			fxLoopJump[i].Clear();
			fxLoopJump[i].Stop();
		}
		timeShowTimer = -1;

		ressurrectASAP = false;
		for(int i = 0; i < pickupCoinFX.Length; i++)
		{
			pickupCoinFX[i].Clear();
			pickupCoinFX[i].Stop();
		}
		
		_jumpSpeed = originalJumpSpeed;
		checkPenaltyFinalEnd = false;
		
		FX_Hit.Clear();
		FX_Hit.Stop();
		
		timeToGoDownJumping = -1;
		lastXPos = 0;
		velocity = Vector3.zero;
		velY = 0;
		barrelroll = false;
		tapped = false;
		bPowerShootASAP = false;
		bPenaltyASAP = false;
		powerShootAnimating = false;
		nextTimePowerShootUp = -1;
		almostDieSpeedIncrease = false;
		goingLeft = false;
		goingRight = false;
		canTriggerFalling = true;
		canStandUp = false;
		standUpASAP = false;
		_movementSpeed = initialMS;

		if(GlobalData.wgen.isInTutorial())
		{
			_movementSpeed = 7.8f;
		}
		
		updateYDIEStatus = false;

		// Places the player slightly above the ground, so the CharacterController settles onto it
		// on the first move.
		this.transform.position = Vector3.zero + Vector3.up * 0.1f;
		if(ac != null)
			ac.ResetAllTriggers();
		changeStatus(STATE.READY);
		timeInit = Time.time;
		
		EndPenaltyMiniGame();

		timePenaltyXarxaEnd = -1;
		checkPenaltyFinalEnd = false;
		timePenaltyXarxaEnd = -1;

		lastPosition = this.transform.position;
		LoadGKTexture();
	}
	
	public void setInitialMS()
	{
		_movementSpeed = initialMS;
	}
	
	void OnBounceBallIntro()
	{
		GlobalData.audioManager.PlayOnce("rebote_pelota_vehiculo", 0.25f);
	}
	
	void OnBounceBallIntroShoot()
	{
		GlobalData.audioManager.PlayOnce("chut", 0.7f);

	}
	
	/// <summary>
	/// Subscribed in Start; this moves the player out of LOADING so Update starts running.
	/// </summary>
	void OnWorldInitialized()
	{
		changeStatus(STATE.READY);
	}
	
	/// <summary>
	/// Does not kick during a penalty shot or while a penalty is pending, where the ball is handled
	/// by the penalty flow instead.
	/// </summary>
	void handleShoot()
	{
		if(status != STATE.ANIMATING_PENALTY_SHOT && !bPenaltyASAP)
		{
			GlobalData.audioManager.PlayOnce("chut", 1.0f);

			ballCtrl.shoot();
		}
	}
	
	/// <summary>
	/// Re-entering RUN goes through changeStatus again, which restores the standing collider and
	/// animation speed and re-fires "run" if that animation is not already playing.
	/// </summary>
	void shootAnimationEnded()
	{
		if(GlobalData.reset) return;
		if(status == STATE.RUN && !bPenaltyASAP)
		{
			changeStatus(PlayerController.STATE.RUN);
		}
	}
	
	void onTackleFinished()
	{
		if(GlobalData.reset) return;
		if(status == PlayerController.STATE.TACKLE)
		{
			changeStatus (PlayerController.STATE.RUN);
		}
	}

	void OnJumpEnded()
	{
		if(GlobalData.reset) return;
		
		canTriggerFalling = true;
	}
	
	void onFailFrontUpdateY()
	{
		if(GlobalData.reset) return;
		updateYDIEStatus = true;
	}
	
	/// <summary>
	/// Freezes the tackle animation at mid-slide; the TACKLE branch of Update restores speed 1 once
	/// there is room to stand.
	/// </summary>
	void onTackleMid()
	{
		if(GlobalData.reset) return;
		if(status == PlayerController.STATE.TACKLE)
		{
			standUpASAP = true;
			ac.setSpeed(0);
		}
	}
	
	/// <summary>
	/// Returns to RUN after a landing animation only when grounded and not in a state that owns its
	/// own exit (tackle, shots, ready, penalty, dying).
	/// </summary>
	void OnLandEnded()
	{
		if(GlobalData.reset) return;
		
		if(status != PlayerController.STATE.ALMOST_DIE && status != PlayerController.STATE.DIE)
		{
			if(cc.isGrounded)
			{
				if(status != PlayerController.STATE.TACKLE && 
				    status != PlayerController.STATE.ANIMATING_POWER_SHOOT &&
				    status != PlayerController.STATE.READY && 
				    status != PlayerController.STATE.ANIMATING_PENALTY_SHOT &&
				    status != PlayerController.STATE.PENALTY)
				     {
						changeStatus(PlayerController.STATE.RUN);
				     }
			}
		}
	}

	/// <summary>
	/// Only acts when the startrun animation really is playing and not blending. It records the
	/// camera's z offset for the run, then clears GlobalData.reset, which otherwise makes Update
	/// and most callbacks return early.
	/// </summary>
	void onStartRunEnded()
	{

		if(status == PlayerController.STATE.READY && 
		    ac.isCurrentAnimation("startrun") && 
		    !ac.isInTransition())
		{
			GlobalData.cam.setStartingZoff(GlobalData.cam.transform.position.z - this.transform.position.z);
			changeStatus(PlayerController.STATE.RUN);
			GlobalData.reset = false;
		}
	}
	
	void onReceiveBallFinished()
	{
		if(GlobalData.reset) return;
		if(status != PlayerController.STATE.DIE && status != PlayerController.STATE.READY)
		{
			changeStatus(PlayerController.STATE.RUN);
		}
	}

	void onReceiveBallHasBall()
	{
		if(GlobalData.reset) return;
		ballCtrl.onReceiveBallHasBall();
	}
	
	void OnMistakeFrontFinished()
	{
		if(GlobalData.reset) return;
		
		if(status == PlayerController.STATE.MISTAKE_FRONT)
		{
			changeStatus(PlayerController.STATE.RUN);
		}
	}
	
	/// <summary>
	/// Slows only the player and keeper animators; Time.timeScale and physics keep normal speed.
	/// </summary>
	void SetFakeTimeScale(float value)
	{
		if(ac != null)
			ac.setSpeed(value);
		
		gkc.SetAnimSpeed(value);
	}
	
	/// <summary>
	/// Starts the penalty ball flight. A random side picks the "d" or "e" keeper path, and
	/// penaltyWillScore is passed on to decide which path set is used. iTween then moves the ball
	/// along it for 1.6 s and calls penaltyFinishedShot on this object when done.
	/// </summary>
	void OnPenaltyReleaseBall()
	{
		if(GlobalData.reset) return;
		if(status == STATE.PENALTY)
		{
			ballCtrl.transform.parent = this.transform;
			
			//sound
			GlobalData.audioManager.PlayOnce("chut", 1.0f);

			//UI
			GlobalData.ui.uiGame.HidePenaltyView();

			Transform [] paths;
			
			if(penaltyWillScore)
			{
				if(UnityEngine.Random.Range(0, 2) == 0)
				{
					paths = gkc.getRandomPath("d", true);
					gkdir = 1;
				}
				else
				{
					paths = gkc.getRandomPath("e", true);
					gkdir = 0;
				}
	
			}
			else
			{
				if(UnityEngine.Random.Range(0, 2) == 0)
				{
					paths = gkc.getRandomPath("d", false);
					gkdir = 1;
				}
				else
				{
					paths = gkc.getRandomPath("e", false);
					gkdir = 0;
				}
			}

			GlobalData.ball.collider.enabled = true;
			// The 1.2× radius is undone in penaltyFinishedShot; the two changes must stay paired
			// or the radius drifts on every penalty.
			GlobalData.ball.GetComponent<SphereCollider>().radius *= 1.2f;
			
			SetFakeTimeScale(0.25f);

			// The ball's own transform is the first waypoint so the path starts where the ball is.
			// Example: 3 keeper waypoints give a 4-element path.
			Transform[] fullPath = new Transform[paths.Length + 1];
			fullPath[0] = GlobalData.ball.transform;
			for(int i = 1; i < paths.Length + 1; i++)
			{
				fullPath[i] = paths[i-1];
			}

			lastPathPos = fullPath[fullPath.Length-1].position;
			
			iTween.MoveTo(ballCtrl.gameObject, iTween.Hash("path", fullPath, "time", 1.6, "easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "penaltyFinishedShot", "ignoretimescale", false));
			if(gkdir == 1)
			{
				gkc.changeStatus(GKController.STATE.SAVING_RIGHT);
			}
			else
			{
				gkc.changeStatus(GKController.STATE.SAVING_LEFT);
			}
			
			// Camera turns to the ball 0.16 s after release.
			cameraFollow.setTimeToLookBallPenalty(Time.time + 0.16f);
			cameraFollow.StartPenaltyCam();
		}
	}

	/// <summary>
	/// Starts a 4 s net phase; updatePenaltyStatus picks it up through timePenaltyXarxaEnd.
	/// </summary>
	public void GoalScored()
	{
		timePenaltyXarxaEnd = Time.time + 4f;
		GlobalData.ui.uiGame.ShowGoal();
		MissionControl.UpdateMission(MissionControl.MISSION_TYPE.DEFEAT_GK, 1);
	}
	
	/// <summary>
	/// Runs when the iTween path completes. On a goal it only plays sounds; on a miss it hands the
	/// ball to physics, knocks it sideways opposite to gkdir and upward, and schedules the final
	/// resolution 2 s later.
	/// </summary>
	public void penaltyFinishedShot()
	{
		GlobalData.ball.transform.position = lastPathPos;
		GlobalData.cam.BallFinished();
		SetFakeTimeScale (1);
		GlobalData.ball.GetComponent<SphereCollider>().radius /= 1.2f;

		if(penaltyWillScore)
		{
			GlobalData.audioManager.PlayOnce("collision_net", 1.0f);
			GlobalData.audioManager.PlayOnceDelayed("visitor_goal_1", 0.36f, 1.0f);
		}
		else
		{
			GlobalData.cam.endPenaltyFollow();
			GlobalData.ui.uiGame.ResetMultAnimation();

			GlobalData.ball.rigidbody.isKinematic = false;
			GlobalData.ball.rigidbody.useGravity = true;
			GlobalData.ball.collider.enabled = true;
			GlobalData.ball.rigidbody.velocity = Vector3.zero;
			// gkdir 1 pushes toward -x, gkdir 0 toward +x, each with 2000 sideways and 800 upward
			// force.
			GlobalData.ball.rigidbody.AddForce(((gkdir == 1)?-Vector3.right:Vector3.right)*2000f + Vector3.up *800);
			
			checkPenaltyFinalEnd = true;
			timePenaltyFinalEnd = Time.time + 2;
			
			ac.SetAnimation("penaltyfail");
		}
	}
		
	/// <summary>
	/// Turns the current InputManager input into lane changes or one-frame flags. Lane changes
	/// remove the input here; jump, roll and tap leave it queued until updateY or the RUN shoot
	/// branch acts on it and removes it.
	/// </summary>
	void updateInput()
	{
		jump = false;
		barrelroll = false;
		tapped = false;
		input = InputManager.getMyInput();
		if(input != null)
		{
			// During the tutorial, inputs the swipe guide does not expect are discarded.
			if(GlobalData.wgen.isInTutorial() && !GlobalData.ui.uiGame.uiSwipe.shouldMoveTutorial(input.input))
			{
				InputManager.remove(input);
				return;
			}

			switch(input.input)
			{
			case InputManager.INPUT.SWIPE_LEFT:
				// Lane changes are allowed only in RUN, TACKLE, JUMP and MISTAKE_FRONT, and never
				// while a shot or penalty is pending or while already moving the same way; in
				// those cases the input is not removed.
				if(status == PlayerController.STATE.RUN || status == STATE.TACKLE || status == STATE.JUMP || status == PlayerController.STATE.MISTAKE_FRONT) 
				{
					if(!goingLeft && !bPowerShootASAP && !bPenaltyASAP)
					{
				 		if(GlobalData.wgen.isInTutorial() && GlobalData.ui.uiGame.uiSwipe.shouldMoveTutorial(input.input))
						{
							GlobalData.ReduceTimescaleProgressive = false;
							GlobalData.ui.uiGame.RemoveSwipeGUI();
							Time.timeScale = 1.0f;
						}
						if(status == PlayerController.STATE.MISTAKE_FRONT)
						{
							// Set directly, not through changeStatus, so no run trigger is fired
							// here.
							status = PlayerController.STATE.RUN;
						}
						
						InputManager.remove(input);
						goingLeft = true;
						velocity.x = -_speedChangeTrack;
						lastXPos = this.transform.position.x;
						// Example: swiping left from x = 0 gives targetX = -2.
						targetX = lastXPos - _distanceChangeTrack;
						// A left swipe during a right move is a reversal: startingLane keeps the
						// lane the first move began in, and Rectificar makes the snap logic return
						// there.
						if(!goingRight)
						{
							// Rounding tolerates small drift: starting at x = 1.97 records lane 2.
							startingLane = Mathf.RoundToInt(lastXPos);
							Rectificar = false;
						}
						else
						{
							Rectificar = true;
						}
						goingRight = false;
						if(ac != null)
						{
							if(status == PlayerController.STATE.RUN || status == PlayerController.STATE.MISTAKE_FRONT)
							{
								if(!ac.isCurrentAnimation("mistakeleft")) {
									ac.SetTrigger("moveleft");
								}
							}
						}
					}
					
				}
				break;
			case InputManager.INPUT.SWIPE_RIGHT:
				if(status == PlayerController.STATE.RUN || status == STATE.TACKLE || status == STATE.JUMP || status == PlayerController.STATE.MISTAKE_FRONT) 
				{
					if(!goingRight && !bPowerShootASAP && !bPenaltyASAP)
					{
						if(GlobalData.wgen.isInTutorial() && GlobalData.ui.uiGame.uiSwipe.shouldMoveTutorial(input.input))
						{
							GlobalData.ReduceTimescaleProgressive = false;
							GlobalData.ui.uiGame.RemoveSwipeGUI();
							Time.timeScale = 1.0f;
						}
						if(status == PlayerController.STATE.MISTAKE_FRONT)
						{
							status = PlayerController.STATE.RUN;
						}
						
						InputManager.remove(input);
						goingRight = true;
						velocity.x = _speedChangeTrack;
						lastXPos = this.transform.position.x;
						targetX = lastXPos + _distanceChangeTrack;
						// Mirror of the left swipe: a right swipe during a left move is a reversal
						// that keeps startingLane.
						if(!goingLeft)
						{
							startingLane = Mathf.RoundToInt(lastXPos);
							Rectificar = false;
						}
						else
						{
							Rectificar = true;
						}
						goingLeft = false;
						if(ac != null)
						{
							if(status == PlayerController.STATE.RUN || status == PlayerController.STATE.MISTAKE_FRONT)
							{
								if(!ac.isCurrentAnimation("mistakeright")) 
								{
									ac.SetTrigger("moveright");
								}
							}
						}
					}
				}
					break;
			case InputManager.INPUT.SWIPE_UP:
				 if(GlobalData.wgen.isInTutorial() && GlobalData.ui.uiGame.uiSwipe.shouldMoveTutorial(input.input))
					{
						GlobalData.ReduceTimescaleProgressive = false;
						GlobalData.ui.uiGame.RemoveSwipeGUI();
						Time.timeScale = 1.0f;
					}
				
				// Jump, roll and tap are only flagged here; updateY and the RUN branch decide
				// whether they take effect.
				if(!bPenaltyASAP)
				{
					jump = true;
				}
				break;
			case InputManager.INPUT.SWIPE_DOWN:
				if(GlobalData.wgen.isInTutorial() && GlobalData.ui.uiGame.uiSwipe.shouldMoveTutorial(input.input))
				{
					GlobalData.ReduceTimescaleProgressive = false;
					GlobalData.ui.uiGame.RemoveSwipeGUI();
					Time.timeScale = 1.0f;
				}
				if(!bPenaltyASAP) barrelroll = true;
					break;
			case InputManager.INPUT.TAP:
					if(GlobalData.wgen.isInTutorial() && GlobalData.ui.uiGame.uiSwipe.shouldMoveTutorial(input.input))
					{
						GlobalData.ReduceTimescaleProgressive = false;
						GlobalData.ui.uiGame.RemoveSwipeGUI();
						Time.timeScale = 1.0f;
					}
					if(!bPenaltyASAP) tapped = true;
				break;
				// Shirt taps are consumed here with no movement; in the tutorial a matching tap
				// also clears the shirt tutorial flag.
				case InputManager.INPUT.TAP_SHIRT:
					if(GlobalData.wgen.isInTutorial() && GlobalData.ui.uiGame.uiSwipe.shouldMoveTutorial(input.input))
					{
						GlobalData.ReduceTimescaleProgressive = false;
						GlobalData.ui.uiGame.RemoveSwipeGUI();
						Time.timeScale = 1.0f;
						GlobalData.shirtAvailableTutorial = false;
					}
					InputManager.remove(input);
					break;
			}
		}
	}

	/// <summary>
	/// Per-frame driver. It refreshes the lane speed, handles timers, resurrection, sounds and
	/// magnet effects, reads input, advances pending shot phases, runs the state's movement, snaps
	/// lanes, and finally adds score for the distance covered.
	/// </summary>
	void Update()
	{
		_speedChangeTrack = _movementSpeed;
		_speedChangeTrack = Mathf.Clamp(_speedChangeTrack, 0.0f, 20.0f);

		// LOADING, non-game UI and reset all stop the frame here, after only the lane speed has
		// been refreshed.
		if(status == STATE.LOADING) return;
		if(GlobalData.ui.getState() != UI.STATE.GAME) return;
		if(GlobalData.reset) return;

		//MissionControl
		if(GlobalData.coins == 0)
		{
			MissionControl.timeNoCoins += Time.deltaTime;
			int currentSeconds = Mathf.FloorToInt(MissionControl.timeNoCoins);
			if(MissionControl.timeNoCoinsInt != currentSeconds)
			{
				MissionControl.UpdateMission(MissionControl.MISSION_TYPE.TIME_NO_COINS_INITIAL, currentSeconds - MissionControl.timeNoCoinsInt);
				MissionControl.timeNoCoinsInt = currentSeconds;
			}
		}

		// Resurrection is delayed by about one frame through timeToResurrect, which DIE and
		// ResurrectASAP set to Time.time + deltaTime.
		if(ressurrectASAP && Time.time > timeToResurrect)
		{
			ressurrectASAP = false;
			Resurrect();
		}

		//run sound
		if(ac != null)
		{
			if(ac.isCurrentAnimation("run"))
			{
				if(!GlobalData.audioManager.isRunPlaying())
					GlobalData.audioManager.PlayRun();
			}
			else
			{
				if(GlobalData.audioManager.isRunPlaying())
					GlobalData.audioManager.PauseRun();
			}
		}
		
		// z is sampled before any movement so the score at the end of Update measures this frame's
		// distance.
		lastZ = this.transform.position.z;

		if(GlobalData.powersActive[GlobalData.POWER_MAG] == 1 && status != STATE.PENALTY && status != STATE.DIE)
		{
			if(!fxMagnet.isPlaying)
			{
				fxMagnet.Play();
			}
		}
		else
		{
			fxMagnet.Clear();
			fxMagnet.Stop();
		}
		
		// No input is read while flying in a power shot, while dead, or in the penalty minigame
		// (updatePenaltyStatus reads input there).
		if(status != STATE.POWER_UP_SHOOT && status != STATE.DIE && status != STATE.PENALTY)
		{
			updateInput();
		}

		// 0.9 s after ANIMATING_POWER_SHOOT began, the ball is attached to the player and starts
		// rising as POWER_UP_SHOOT.
		if(status == STATE.ANIMATING_POWER_SHOOT && 
		   Time.time >= nextTimePowerShootUp && nextTimePowerShootUp >= 0 && 
		   status != STATE.DIE && 
		   status != STATE.READY)
		{
			nextTimePowerShootUp = -1;
			ballCtrl.transform.parent = this.transform;
			changeStatus(STATE.POWER_UP_SHOOT);
			ballCtrl.changePowerShootState(BallController.POWER_SHOOT_STATE.RISING);
			
			GlobalData.audioManager.PlayPowerShoot();
		}
		
		// 0.25 s after ANIMATING_PENALTY_SHOT began, the view switches to the penalty layout. The
		// first scene bloc is stripped of buildings and obstacles, the current camera pose is
		// saved for ScorePenalty, and the main camera moves to the penalty anchor with a low
		// half-screen viewport and FOV 34.
		if(status == STATE.ANIMATING_PENALTY_SHOT && Time.time >= nextTimePowerShootUp && nextTimePowerShootUp >= 0 && status != STATE.DIE && status != STATE.READY)
		{
			nextTimePowerShootUp = -1;
	
			GlobalData.audioManager.PlayPenaltyLoop();

			GlobalData.wgen.getSceneBlocs()[0].SetBuildings(false);
			GlobalData.wgen.getSceneBlocs()[0].SetObstacles(false);
			GlobalData.cam.back_plane.SetActive(true);
			GlobalData.cam.RestoreBackPlaneLocalPosition();

			lastCamPos = GlobalData.cam.transform.position;
			lastCamRotation  = GlobalData.cam.transform.rotation;
			GlobalData.pc.gkc.cameraPenaltyGK.enabled = true;
			Camera.main.rect = rectCameraLow;
			Camera.main.fieldOfView = 34;
			GlobalData.cam.transform.position = currentCameraPenaltyPlayerTR.position;
			GlobalData.cam.transform.rotation = currentCameraPenaltyPlayerTR.rotation;
			GlobalData.puc.SetRenderer(false);
			GlobalData.ui.uiGame.ShowPenaltyView();
		}

		// The request stays queued until the player is grounded, holds the ball and has finished
		// any lane change.
		if(bPowerShootASAP && ballCtrl.hasBall() && isGrounded() && 
		   !goingLeft && 
		   !goingRight && 
		   status != STATE.DIE && 
		   status != STATE.ALMOST_DIE && 
		   status != STATE.PENALTY)
		{
			bPowerShootASAP = false;
			changeStatus(STATE.ANIMATING_POWER_SHOOT);
			nextTimePowerShootUp = Time.time + 0.9f;
		}
		
		// Same waiting rule for the penalty, without needing the ball; nextTimePowerShootUp is
		// reused as the penalty shot timer.
		if(bPenaltyASAP && isGrounded() && 
		   !goingLeft && 
		   !goingRight && 
		   status != STATE.DIE && 
		   status != STATE.ALMOST_DIE && 
		   !GlobalData.reset &&
		   status != STATE.PENALTY &&
		   status != STATE.POWER_UP_SHOOT &&
		   status != STATE.ANIMATING_PENALTY_SHOT)
		{
			bPenaltyASAP = false;
			changeStatus(STATE.ANIMATING_PENALTY_SHOT);
			nextTimePowerShootUp = Time.time + 0.25f;
		}

		lastPosition = this.transform.position;
		
		switch (status)
		{
			case STATE.RUN:
				if(ac != null)
				{
					// Maps speeds 10..18 onto run animation speeds 0..1. Example: 14 gives 0.5; 10
					// or less gives 0.
					float animSpeed = (_movementSpeed - 10f) / 8f;
					animSpeed = Mathf.Clamp(animSpeed, 0, 1.0f);
					ac.SetSpeedforRunAnim(animSpeed);
				}
				// A tap kicks only when the player holds the ball on the ground, is not already
				// shooting, and is not changing lanes or waiting for a power shot. The tap input
				// is consumed only in that case.
				if(tapped && ballCtrl.hasBall() && 
				   isGrounded() && 
				   !ac.isCurrentAnimation("shoot") && 
				   !bPowerShootASAP && 
				   !goingLeft && 
				   !goingRight)
				{
					InputManager.remove(input);
					ac.SetTrigger("shoot");
					MissionControl.UpdateMission(MissionControl.MISSION_TYPE.SHOOT_BALL, 1);
				}
				// updateY runs first because it may switch to JUMP or TACKLE, or change velY,
				// before this frame's move.
				updateY();
				updateZ();
				cc.Move(velocity * Time.deltaTime);
				break;
			case STATE.POWER_UP_SHOOT:
				updateZ();
				// Translate bypasses the CharacterController, so the power-shot flight has no
				// controller collisions and no gravity; velocity.y was zeroed on entry.
				transform.Translate(velocity*Time.deltaTime);
				break;
			case STATE.ALMOST_DIE:
				// Slides back toward lastXPos at half lane speed; the second status switch below
				// stops the slide there.
				if(lastXPos > originalHitX)
				{
					velocity.x = _speedChangeTrack * 0.5f;
				}
				if(lastXPos < originalHitX)
				{
					velocity.x = -_speedChangeTrack * 0.5f;
				}
					updateY();
					updateZ();
                	cc.Move(velocity* Time.deltaTime);
				break;
			case STATE.TACKLE:
					// The colliders follow the animation's crouched shape. A ceiling contact on
					// this move (CollisionFlags.Above) keeps the frozen tackle from standing up
					// yet.
					UpdateCCColliderWithAnimation();
					updateY();
					updateZ();
                	cc.Move(velocity* Time.deltaTime);
					if((cc.collisionFlags & CollisionFlags.Above) != 0)
					{
						canStandUp = false;
					}
					else
					{
						canStandUp = true;
					}
					if(standUpASAP && canStandUp)
					{
						standUpASAP = false;
						ac.setSpeed(1);
					}
				break;
			case STATE.JUMP:
					updateY();
					updateZ();
                	cc.Move(velocity* Time.deltaTime);
				break;
			case STATE.RECEIVE_BALL:
					updateZ();
                	cc.Move(velocity* Time.deltaTime);
				break;
			case STATE.MISTAKE_FRONT:
					updateY();
					updateZ();
                	cc.Move(velocity* Time.deltaTime);
				break;
			case STATE.DIE:
						// While dead the colliders follow the fall animation; gravity applies only
						// after onFailFrontUpdateY.
						UpdateCCColliderWithAnimation();
						if(updateYDIEStatus)
						{
							updateY();
							cc.Move(velocity* Time.deltaTime);
						}
					
						// Shows the save-me prompt once, 1.5 s after death, when DIE did not
						// resurrect automatically.
						if(timeShowTimer >= 0 && Time.time >= timeShowTimer)
						{
							timeShowTimer = -1;
							GlobalData.ui.uiGame.ShowSaveMe();
						}
				break;
			case STATE.PENALTY:
				updatePenaltyStatus();
				break;
			case STATE.ANIMATING_PENALTY_SHOT:
				break;
		}
		
		// Outside a lane change, x is rounded to the nearest whole unit and clamped to about ±2.
		// Example: x = 1.6 becomes 2. ALMOST_DIE and POWER_UP_SHOOT manage x themselves.
		if(status != STATE.ALMOST_DIE)
		{
			if(!goingLeft && !goingRight)
			{
				if(status != STATE.POWER_UP_SHOOT)
				{
					Vector3 newPos = this.transform.position;
					newPos.x = Mathf.Round(newPos.x);
					newPos.x = Mathf.Clamp(newPos.x, -2.01f, 2.01f);
					this.transform.position = newPos;
				}
			}
		}
		// Ends a lane change once x passes the next lane, snapping x exactly onto it and clearing
		// velocity.x. -1 means no change is tracked, and only starting lanes 2, 0 and -2 are
		// handled. Example from lane 2 moving left: as soon as x < 0 the player is snapped to 0.
		switch(startingLane)
		{
			case 2:
				if(goingLeft)
				{
					if(this.transform.position.x < 0 && !Rectificar)
					{
						Vector3 newPos = this.transform.position;
						newPos.x = 0;
						this.transform.position = newPos;
						velocity.x = 0;
						goingLeft = false;
						startingLane = -1;
					}
				}
				// Reversal started from lane 2: whichever way the player is heading now, it stops
				// back at x = 2.
				if(Rectificar && goingRight)
				{
					if(this.transform.position.x > 2)
					{
						Vector3 newPos = this.transform.position;
						newPos.x = 2;
						this.transform.position = newPos;
						velocity.x = 0;
						goingRight = false;
						startingLane = -1;
						Rectificar = false;
					}
				}
				
				if(Rectificar && goingLeft)
				{
					if(this.transform.position.x < 2)
					{
						Vector3 newPos = this.transform.position;
						newPos.x = 2;
						this.transform.position = newPos;
						velocity.x = 0;
						goingLeft = false;
						startingLane = -1;
						Rectificar = false;
					}
				}
				break;
			// From the middle lane a plain move stops at -2 or 2, and a reversal stops back at 0.
			case 0:
				if(goingLeft)
				{
					if(this.transform.position.x < -2 && !Rectificar)
					{
						Vector3 newPos = this.transform.position;
						newPos.x = -2;
						this.transform.position = newPos;
						velocity.x = 0;
						goingLeft = false;
						startingLane = -1;
					}
				}
				
				if(goingRight)
				{
					if(this.transform.position.x > 2 && !Rectificar)
					{
						Vector3 newPos = this.transform.position;
						newPos.x = 2;
						this.transform.position = newPos;
						velocity.x = 0;
						goingRight = false;
						startingLane = -1;
					}
				
				}
				
				if(Rectificar && goingRight)
				{
					if(this.transform.position.x > 0)
					{
						Vector3 newPos = this.transform.position;
						newPos.x = 0;
						this.transform.position = newPos;
						velocity.x = 0;
						goingRight = false;
						startingLane = -1;
						Rectificar = false;
					}
				}
				if(Rectificar && goingLeft)
				{
					if(this.transform.position.x < 0)
					{
						Vector3 newPos = this.transform.position;
						newPos.x = 0;
						this.transform.position = newPos;
						velocity.x = 0;
						goingLeft = false;
						startingLane = -1;
						Rectificar = false;
					}
				
				}
				break;
			// From lane -2 a plain move right stops at 0, and a reversal in either direction stops
			// back at -2.
			case -2:
				if(goingRight)
				{
					if(this.transform.position.x > 0 && !Rectificar)
					{
						Vector3 newPos = this.transform.position;
						newPos.x = 0;
						this.transform.position = newPos;
						velocity.x = 0;
						goingRight = false;
						startingLane = -1;
					}
				}
				if(Rectificar && goingLeft)
				{
					if(this.transform.position.x < -2)
					{
						Vector3 newPos = this.transform.position;
						newPos.x = -2;
						this.transform.position = newPos;
						velocity.x = 0;
						goingLeft = false;
						startingLane = -1;
						Rectificar = false;
					}
				}
				if(Rectificar && goingRight)
				{
					if(this.transform.position.x > -2)
					{
						Vector3 newPos = this.transform.position;
						newPos.x = -2;
						this.transform.position = newPos;
						velocity.x = 0;
						goingRight = false;
						startingLane = -1;
						Rectificar = false;
					}
				}
				break;
		}

		switch (status)
		{
			// Ends ALMOST_DIE once x has returned to lastXPos. Example: lastXPos 0 and
			// originalHitX 2 give a leftward slide that stops when x <= 0, then the player goes
			// back to RUN.
			case STATE.ALMOST_DIE:
					if(lastXPos > originalHitX)
					{
						if(this.transform.position.x >= lastXPos)
						{
							Vector3 newPos = this.transform.position;
							newPos.x = lastXPos;
							this.transform.position = newPos;
							velocity.x = 0;
							goingLeft = false;
							goingRight = false;

							changeStatus(STATE.RUN);
						}
					}
					
					if(lastXPos < originalHitX)
					{
						if(this.transform.position.x <= lastXPos)
						{
							Vector3 newPos = this.transform.position;
							newPos.x = lastXPos;
							this.transform.position = newPos;
							velocity.x = 0;
							goingRight = false;
							goingLeft = false;

							changeStatus(STATE.RUN);
						}
					}
				break;
			case STATE.DIE:
				// A dead body may not sink below ground; y is held at 0.
				if(this.transform.position.y < -0.1f)
				{
					Vector3 pos = this.transform.position;
					pos.y = 0f;
					this.transform.position = pos;
				}
			break;
		}

		// Score grows with forward distance: moving 0.4 units with scoreMult 2 adds 0.2 to
		// fakeScore, and only whole points reach score.
		double newScoreSpeed = transform.position.z - lastZ;
		double tempScore = newScoreSpeed * 0.25 * GlobalData.scoreMult;
		GlobalData.fakeScore += tempScore;
		double extraScore = GlobalData.fakeScore - GlobalData.score;
		int rounded = (int)(Math.Floor(extraScore));
		GlobalData.score += rounded;
		MissionControl.UpdateMission(MissionControl.MISSION_TYPE.SCORE, rounded);
	}

	/// <summary>
	/// Previous state recorded by changeStatus; Resurrect checks it to respawn at the penalty area.
	/// </summary>
	public STATE lastState;
	/// <summary>
	/// Single entry for state changes. It records lastState, mirrors status into GlobalData.status,
	/// restores animation speed and the standing collider, then applies the new state's triggers
	/// and side effects. Re-entering the same state runs those effects again.
	/// </summary>
	public void changeStatus(STATE newStatus)
	{
		lastState = status;
		
		status = newStatus;
		GlobalData.status = status;
		
		if(ac != null)
		{
			ac.setSpeed(1); //restore animation speed
		}

		// TACKLE and DIE keep the animation-driven collider from UpdateCCColliderWithAnimation;
		// every other state gets the standing shape for both colliders.
		if(status != STATE.TACKLE && status != STATE.DIE && cc != null && secCapsuleCollider != null)
		{
			Vector3 pos = cc.center;
			pos.z = 0;
			pos.y = 0.73f;
			cc.center = pos;
			cc.height = 1.51f;
			
			secCapsuleCollider.height = 1.51f;
			secCapsuleCollider.center = pos;
		}
		
		// Set to true by default for every state; JUMP, POWER_UP_SHOOT and RECEIVE_BALL clear it
		// again below.
		canTriggerFalling = true;
		switch (status)
		{
			case STATE.RUN:
				// Returning from ALMOST_DIE does not fire "run", so the mistake animation is not
				// cut off.
				if (ac != null && !ac.isCurrentAnimation("run") && lastState != PlayerController.STATE.ALMOST_DIE)
				{
					ac.SetTrigger("run");
					ac.ResetTrigger("moveright", "moveright2");
					ac.ResetTrigger("moveleft", "moveleft2");
					ac.ResetTrigger("fallground");
				}
				break;
			case STATE.JUMP:
					canTriggerFalling = false;
					// The jump velocity starts here, and gravity is already subtracted from it in
					// the same updateY call that triggered the jump.
					velY = _jumpSpeed;
					this.jumpYPos = this.transform.position.y;
					if (ac != null)
					{
						ac.SetTrigger("jump");
						ac.ResetTrigger("moveright", "moveright2");
						ac.ResetTrigger("moveleft", "moveleft2");
						ac.ResetTrigger("fallground");
					}
					if (GlobalData.powersActive[GlobalData.POWER_JUMP] == 1)
					{
						trailJump.time = 0.4f;
						GlobalData.audioManager.PlayOnce("Powerup_salto", 1f);
					}
					MissionControl.UpdateMission(MissionControl.MISSION_TYPE.JUMP, 1);
				break;
			case STATE.ALMOST_DIE:
				{
					// Example: a real speed of 12 drops to 7.8, then updateZ eases it back to
					// _movementSpeed.
					realMovementSpeed -= realMovementSpeed * 0.35f;
					almostDieSpeedIncrease = true;

					goingLeft = false;
					goingRight = false;
					
					// A positive hitSide means the obstacle was to the right of where the lane
					// change began, so "mistakeright" plays.
					float hitSide = originalHitX - lastXPos;
					
					if(ac != null)
					{
						ac.SetTrigger(hitSide > 0 ? "mistakeright":"mistakeleft");
						ac.ResetTrigger("moveright", "moveright2");
						ac.ResetTrigger("moveleft", "moveleft2");
						ac.ResetTrigger("fallground");
					}
					
					MissionControl.UpdateMission(MissionControl.MISSION_TYPE.MISTAKE, 1);
				}
				break;
			case STATE.POWER_UP_SHOOT:
			{

				// Normal power shot speed is twice the run speed clamped to 25..40 (speed 15 gives
				// 30, speed 10 gives 25); any other power shot flies at a fixed 50.
				if(GlobalData.powerShootNormal)
				{
					_PowerShotMovementSpeed = _movementSpeed * 2;
					_PowerShotMovementSpeed = Mathf.Clamp(_PowerShotMovementSpeed, 25, 40);
				}
				else
				{
					_PowerShotMovementSpeed = 50;
				}

				if(ac != null)
				{
					ac.SetTrigger("run");
				}
				
				almostDieSpeedIncrease = false;
				velocity.y = 0;
				if(ac != null)
				{
					ac.ResetTrigger("moveright", "moveright2");
					ac.ResetTrigger("moveleft", "moveleft2");
					ac.ResetTrigger("fallground");
				}
				
				//lock X Pos
				if(Mathf.Abs(velocity.x) > 0)
				{
					Vector3 pos = this.transform.position;
					pos.x = lastXPos + (velocity.x > 0 ? _distanceChangeTrack : -_distanceChangeTrack);
					this.transform.position = pos;
					velocity.x = 0;
				}
				
				canTriggerFalling = false;
				
				GlobalData.powersActive[GlobalData.POWER_SHOOT] = 1;
				GlobalData.SetFOVAir();

				if(GlobalData.powerShootNormal)
				{
					GlobalData.ui.uiGame.AddPowerGUI(UIPower.TYPE.PW_SHOOT, UIPower.STATUS.ACTIVE);
				}
				else
				{
					GlobalData.ui.uiGame.ConvertPower(UIPower.TYPE.INITIAL_SHOT, UIPower.TYPE.INITIAL_SHOT, UIPower.STATUS.ACTIVE);
				}
				// The camera follows the ball for the duration of the power shot.
				cameraFollow._target = ballCtrl.transform;
				
			}
				break;
			case STATE.DIE:
			{
				DisableDrinkFX();
				DisableJumpParticles();

				GlobalData.ui.uiGame.ResetMultAnimation();
				
				updateYDIEStatus = false;

				bPowerShootASAP = false;
				velocity.z = velocity.x = 0;
				velocity.y = 0;
				velY = 0;
				if (ac != null)
				{
					ac.ResetTrigger("moveright", "moveright2");
					ac.ResetTrigger("moveleft", "moveleft2");
					ac.ResetTrigger("fallground");
				}

				GlobalData.removePowers();
				// In the tutorial, or with samarretaActive (which is consumed), the player
				// resurrects on the next frame; otherwise the save-me prompt is scheduled 1.5 s
				// later.
				if(GlobalData.wgen.isInTutorial() || GlobalData.samarretaActive)
				{
					if(GlobalData.samarretaActive)
					{
						GlobalData.samarretaActive = false;
					}
					timeToResurrect = Time.time + Time.deltaTime;
					ressurrectASAP = true;

					GlobalData.audioManager.PlayOnce("chocar_y_resucitar", 1.0f);
				}
				else
				{
					timeShowTimer = Time.time + 1.5f;
					GlobalData.audioManager.PlayOnceDelayed("fall2_human", 0.2f, 1.0f);
				}
			}
				break;
			// The actual rise to POWER_UP_SHOOT happens in Update once nextTimePowerShootUp
			// expires.
			case STATE.ANIMATING_POWER_SHOOT:
				{
					if(ac != null)
					{
						ac.ResetTrigger("moveright", "moveright2");
						ac.ResetTrigger("moveleft", "moveleft2");
						ac.SetTrigger("powershot");

						ac.ResetTrigger("fallground");
						ac.ResetTrigger("falling");
					}
					
					velY = 0;
				}
				break;
			case STATE.TACKLE:
				{
					if(ac != null)
					{
						ac.SetTrigger("tackle");
						ac.ResetTrigger("moveright", "moveright2");
						ac.ResetTrigger("moveleft", "moveleft2");
						ac.ResetTrigger("fallground");
					}

					GlobalData.audioManager.PlayOnce("deslizar_suelo_tierra", 0.8f);
					MissionControl.UpdateMission(MissionControl.MISSION_TYPE.TACKLE, 1);
				}
				break;
			case STATE.RECEIVE_BALL:
				{
					GlobalData.powersActive[GlobalData.POWER_SHOOT] = 0;
					if(ac != null)
					{
						ac.ResetTrigger("moveright", "moveright2");
						ac.ResetTrigger("moveleft", "moveleft2");
						ac.SetTrigger("receiveball");
						
						ac.ResetTrigger("fallground");
						ac.ResetTrigger("falling");
					}
					canTriggerFalling = false;
				}
				break;
			case STATE.MISTAKE_FRONT:
				{
					realMovementSpeed -= realMovementSpeed * 0.35f;
					almostDieSpeedIncrease = true;

					if(ac != null)
					{
						ac.ResetTrigger("moveright", "moveright2");
						ac.ResetTrigger("moveleft", "moveleft2");
						ac.SetTrigger("mistakefront");
						ac.ResetTrigger("fallground");
					}
					MissionControl.UpdateMission(MissionControl.MISSION_TYPE.MISTAKE, 1);
				}
				break;
			case STATE.READY:
				if(ac != null)
				{
					ac.ResetTrigger("startrun");
					ac.SetAnimation("startidle");
				}
				break;
			// Entering PENALTY hides the player renderer held by GlobalData.puc and starts the
			// symbol minigame.
			case STATE.PENALTY:
				GlobalData.puc.SetRenderer(false);
				StartPenaltyMiniGame();
				break;
			// The ball is attached to the player's ball bone at its local origin so it travels
			// with the kick animation.
			case STATE.ANIMATING_PENALTY_SHOT:

				GlobalData.puc.setAnimSpeed(0);

				ballCtrl.transform.parent = ballCtrl.ballBone;
				ballCtrl.transform.localPosition = Vector3.zero;
				if(ac != null)
				{
					ac.ResetAllTriggers();
					ac.SetTrigger("penalty");
				}

				velY = 0;

				break;
		}
	}
	
	/// <summary>
	/// Copies the animation's collider height and y/z center into both the CharacterController and
	/// the secondary capsule, so the two stay identical.
	/// </summary>
	private void UpdateCCColliderWithAnimation()
	{
		if(cc != null && ac != null && secCapsuleCollider != null)
		{
			cc.height = ac.getColliderHeight();
			
			Vector3 pos = cc.center;
			pos.z = ac.getCollider().z;
			pos.y = ac.getCollider().y;
			cc.center = pos;
			
			secCapsuleCollider.height = ac.getColliderHeight();
			secCapsuleCollider.center = pos;
		}
	}
	
	private bool ressurrectASAP = false;
	private float timeToResurrect = 0;
	/// <summary>
	/// The resurrection runs from Update on the next frame after this call, not immediately.
	/// </summary>
	public void ResurrectASAP()
	{
		ressurrectASAP = true;
		timeToResurrect = Time.time + Time.deltaTime;
	}
	
	/// <summary>
	/// Adds a step that shrinks with the penalty number and keeps the speed within 6..18.
	/// PenaltyEnd calls it through ScorePenalty before incrementing penaltyNum, so a goal on
	/// penalty 2 adds 1.25: 11.5 becomes 12.75.
	/// </summary>
	public void accelerate()
	{
		if(GlobalData.wgen.bTutorial) return;

		float modifier = 0.0f;
		switch(GlobalData.penaltyNum)
		{
			case 1:
				modifier = 1.5f;
				break;
			case 2:
				modifier = 1.25f;
				break;
			case 3:
				modifier = 1.0f;
				break;
			case 4:
				modifier = 0.8f;
				break;
			case 5:
				modifier = 0.6f;
				break;
			case 6:
				modifier = 0.5f;
				break;
			case 7:
				modifier = 0.4f;
				break;
			case 8:
				modifier = 0.3f;
				break;
			default:
				modifier = 0.2f;
				break;
		}
		
			_movementSpeed += modifier;
		_movementSpeed = Mathf.Clamp(_movementSpeed, 6.0f, 18.0f);

		if(changedSpeed != null)
			changedSpeed();
	}
	
	public float getTargetX()
	{
		return targetX;
	}
	
	public bool isMovingSide()
	{
		return (goingLeft || goingRight);
	}
	
	public void setOriginalHitX(float value)
	{
		originalHitX = value;
	}
	
	public bool GetPowerShootASAP()
	{
		return bPowerShootASAP;
	}
	
	public void powerShootASAPS()
	{
		bPowerShootASAP = true;
	}

	public void penaltyShootASAP()
	{
		bPenaltyASAP = true;
	}
	
	public Vector3 getVelocity()
	{
		return velocity;
	}
	
	public void setVelocity(Vector3 newV)
	{
		velocity = newV;
	}
	
	public float getVelY()
	{	
		return velY;
	}
	
	public bool isGrounded()
	{
		return cc.isGrounded;
	}
	
	public float getLastXPos()
	{
		return lastXPos;
	}
	
	public float getGroundedYPos()
	{
		return groundedYPos;
	}
	public float getMovementSpeed()
	{
		return _movementSpeed;
	}
	
	public float getRealSpeed()
	{
		return realMovementSpeed;
	}
	
	/// <summary>
	/// Sets velocity.z from realMovementSpeed: recovering after a mistake, a fixed power-shot
	/// speed, or the plain run speed. A pending penalty stops forward motion.
	/// </summary>
	private void updateZ()
	{
		if(almostDieSpeedIncrease)
		{
			// Closes deltaTime * 1.1 of the gap each frame, which only approaches the target, so it
			// counts as reached within 0.01. changedSpeed is raised once then.
			realMovementSpeed = Mathf.Lerp(realMovementSpeed, _movementSpeed, Time.deltaTime * 1.1f);
			
			if(realMovementSpeed >= _movementSpeed - 0.01f)
			{
				realMovementSpeed = _movementSpeed;
				if(changedSpeed != null)
					changedSpeed();
				
				almostDieSpeedIncrease = false;
			}
		}
		else if(status == STATE.POWER_UP_SHOOT)
		{
			realMovementSpeed = _PowerShotMovementSpeed;
		}
		else
		{
			realMovementSpeed = _movementSpeed;
		}
		
		if(bPenaltyASAP)
		{
			velocity.z = 0;
		}
		else
		{
			velocity.z = realMovementSpeed;
		}
	}
	
	private float timeToGoDownJumping = -1;
	
	/// <summary>
	/// Handles the vertical axis and ground-dependent actions. On the ground it resets velY, starts
	/// a jump (which takes precedence over a roll) or a tackle, and detects landing. In the air a
	/// roll forces a fast drop. It then triggers the falling animation, counts mission events under
	/// the player, and finally applies gravity into velocity.y.
	/// </summary>
	private void updateY()
	{
		if(cc.isGrounded)
		{
			fallingDown = false;
			velY = 0;
			trailJump.time = 0;
			if(jump && status != STATE.ALMOST_DIE && status != STATE.DIE && !bPowerShootASAP)
			{
				InputManager.remove(input);

				changeStatus(STATE.JUMP);
			}
			else if(barrelroll && status != STATE.TACKLE && !ac.isCurrentAnimation("tackle") && status != STATE.ALMOST_DIE && status != STATE.DIE && !bPowerShootASAP)
			{
				InputManager.remove(input);

				changeStatus(STATE.TACKLE);
			}
			
			if(ac.isCurrentAnimation("falling") || status == STATE.JUMP)
			{
				if(!ac.isCurrentAnimation("fallground") && status != STATE.TACKLE && velY <= 0 && status != STATE.DIE && status != STATE.POWER_UP_SHOOT && status != STATE.PENALTY && status != STATE.ALMOST_DIE)
				{
					canTriggerFalling = true;
					// Landing sets RUN directly with the "fallground" trigger instead of going
					// through changeStatus.
					status = STATE.RUN;
					ac.SetTrigger("fallground");
				}
			}
			groundedYPos = transform.position.y;
		}
		else if(barrelroll && !cc.isGrounded)
		{
			if(status == STATE.JUMP || status == STATE.RUN)
			{
				InputManager.remove(input);
				velY = _rollDownYSpeed;
				changeStatus(STATE.TACKLE);
				timeToGoDownJumping = -1;
			}
		}
		// The falling animation starts only once the player is clearly dropping (velY below -3)
		// and no state that owns its animation is active.
		if(!cc.isGrounded &&
		   status != STATE.TACKLE &&
		   status != STATE.DIE &&
		   status != STATE.POWER_UP_SHOOT &&
		   velY < -3 &&
		   !ac.isCurrentAnimation("falling") &&
		   canTriggerFalling &&
		   status != STATE.ALMOST_DIE &&
		   status != STATE.MISTAKE_FRONT)
		{
			ac.SetTrigger("falling");
		}
		
		if(status != STATE.DIE)
		{
			RaycastHit hit;
			// Casts straight down from the spine, using the layer mask literal, to find what the
			// player stands on or passes over.
			if(Physics.Raycast(GlobalData.spineTR.position, -Vector3.up, out hit, Mathf.Infinity, -67329))
			{
				string objName = hit.collider.name;
				
				//MissionControl
				if(isGrounded())
				{
					// Standing on a bus or truck collider counts once per vehicle object;
					// lastVehicleObject stops the same vehicle from being counted on later frames.
					if(objName.Contains("bus") || objName.Contains("Bus") || objName.Contains("Camio"))
					{
						if(MissionControl.lastVehicleObject != hit.collider.gameObject && objName != "rCamio")
						{
						MissionControl.lastVehicleObject = hit.collider.gameObject;
						MissionControl.UpdateMission(MissionControl.MISSION_TYPE.JUMP_UP_VEHICLE, 1);
						}
					}
					// "rCamio" colliders are counted through their parent, so that parent object
					// is what gets remembered.
					if(objName == "rCamio")
					{
						if(MissionControl.lastVehicleObject != hit.collider.transform.parent.gameObject)
						{
							MissionControl.lastVehicleObject = hit.collider.transform.parent.gameObject;
							MissionControl.UpdateMission(MissionControl.MISSION_TYPE.JUMP_UP_VEHICLE, 1);
						}
					}
				}
				else
				{
					//MissionControl
					if(objName == "fenceC" && MissionControl.lastFenceObject != hit.collider.gameObject)
					{
						MissionControl.lastFenceObject = hit.collider.gameObject;
						MissionControl.UpdateMission(MissionControl.MISSION_TYPE.PASS_FENCE, 1);
					}
					
					//MissionControl
					if(objName == "C_Rival" && MissionControl.lastRivalObject != hit.collider.gameObject)
					{
						MissionControl.lastRivalObject = hit.collider.gameObject;
						MissionControl.UpdateMission(MissionControl.MISSION_TYPE.PASS_RIVAL, 1);
					}
				}
			}//end raycast
	
			// An upward cast also counts a fence the player slides under.
			if(Physics.Raycast(GlobalData.spineTR.position, Vector3.up, out hit, Mathf.Infinity, -67329))
			{
				if(hit.collider.name == "fenceC" && MissionControl.lastFenceObject != hit.collider.gameObject)
				{
					MissionControl.lastFenceObject = hit.collider.gameObject;
					MissionControl.UpdateMission(MissionControl.MISSION_TYPE.PASS_FENCE, 1);
				}
			}
		}//end if player is not already died
		
		velY += _gravity * Time.deltaTime;
		velocity.y = velY;
	}

	public float getSpeedChangeTrack()
	{
		return _speedChangeTrack;
	}

	/// <summary>
	/// Lane the current lane change started from; -1 means none is tracked.
	/// </summary>
	private int startingLane = -1;
	
	/// <summary>
	/// Runs while status is PENALTY. During the minigame it grades swipes against the shown symbol,
	/// updates the progress and timer bars and ends the round. After the shot it waits out the goal
	/// and final timers, then resumes RUN or switches to DIE.
	/// </summary>
	private void updatePenaltyStatus()
	{
		if(GlobalData.isMiniGame)
		{
			bool correct = false;
			bool incorrect = false;
			input = InputManager.getMyInput();
			// Swipes are only graded while a symbol is showing; each one is consumed, and taps are
			// consumed without effect.
			if(input != null && GlobalData.symbolIsOnScreen)
			{
				if(GlobalData.wgen.isInTutorial() && !GlobalData.ui.uiGame.uiSwipe.shouldMoveTutorial(input.input))
				{
					InputManager.remove(input);
					return;
				}

				switch(input.input)
				{
				case InputManager.INPUT.SWIPE_LEFT:
					if(currentSymbol == '<') correct = true;
					else incorrect = true;
					InputManager.remove(input);
					break;
				case InputManager.INPUT.SWIPE_RIGHT:
					if(currentSymbol == '>') correct = true;
					else incorrect = true;
					InputManager.remove(input);
					break;
				case InputManager.INPUT.SWIPE_UP:
					 if(currentSymbol == '^') correct = true;
					else incorrect = true;
					InputManager.remove(input);
					break;
				case InputManager.INPUT.SWIPE_DOWN:
					if(currentSymbol == 'v') correct = true;
					else incorrect = true;
					InputManager.remove(input);
					break;
				case InputManager.INPUT.TAP:
					InputManager.remove(input);
					break;
				}
				
			}

			// If uiSwipe reports no action, the frame ends here and no result or timeout is
			// processed.
			if(!GlobalData.ui.uiGame.uiSwipe.isThereAction()) return;

			if(correct)
			{
				GlobalData.penaltyCorrect++;
				GlobalData.audioManager.PlayOnce("fletxes_xut_ok", 1f);

				//update power tab
				float percent = (float)GlobalData.penaltyCorrect / (float)GlobalData.numberSymbolsPenaltyMiniGame;
				int star = 0;
				float fralpha = 0.0f;

				if(percent >= 0.5f)
				{
					if(percent >= 0.5f && percent < 0.75f)
					{
						star = 1;
					}
					else if(percent >= 0.75f && percent < 1f)
					{
						star = 2;
					}
					else if(percent >= 1f)
					{
						star = 3;
					}
				}

				if(star == 0)
				{
					fralpha = ((float)GlobalData.penaltyCorrect / ((float)GlobalData.numberSymbolsPenaltyMiniGame * 0.5f)) * (1 / 3.0f);
				}
				else if(star == 1)
				{
					fralpha = 1/3.0f + 
								((float)GlobalData.penaltyCorrect - 0.5f * GlobalData.numberSymbolsPenaltyMiniGame) * (1/3.0f) / (0.75f * GlobalData.numberSymbolsPenaltyMiniGame - 0.5f * GlobalData.numberSymbolsPenaltyMiniGame);
				}
				else if(star == 2)
				{
					fralpha = 2/3.0f + ((float)GlobalData.penaltyCorrect - 0.75f * GlobalData.numberSymbolsPenaltyMiniGame) * 0.2f / (GlobalData.numberSymbolsPenaltyMiniGame - 0.75f * GlobalData.numberSymbolsPenaltyMiniGame);
				}
				else if(star == 3)
				{
					fralpha = 1.0f;
				}

				GlobalData.ui.uiGame.penaltyView.SetPercent(fralpha);
				GlobalData.ui.uiGame.RemoveSwipeGUI();
				GlobalData.ui.uiGame.penaltyView.HideGreenBar();
				// penaltyCurrentSymbol counts symbols already shown, so the round ends after the
				// last answer; otherwise the next symbol appears 0.2 s later.
				if(GlobalData.penaltyCurrentSymbol >= GlobalData.numberSymbolsPenaltyMiniGame)
				{
					PenaltyEnd();
				}
				else
				{
					Invoke ("showSymbol", 0.2f);
				}
			}
			else if(incorrect)
			{
				GlobalData.audioManager.PlayOnce("fletxes_xut_fallo", 1f);

				GlobalData.ui.uiGame.penaltyView.ShowRed();
				GlobalData.ui.uiGame.RemoveSwipeGUI();

				// A wrong swipe also ends the round if it was the last symbol, else the next
				// symbol follows after 0.5 s.
				if(GlobalData.penaltyCurrentSymbol >= GlobalData.numberSymbolsPenaltyMiniGame)
				{
					PenaltyEnd();
				}
				else
				{
					Invoke ("showSymbol", 0.5f);
				}
			}
			else
			{
				//update green bar
				if(GlobalData.symbolIsOnScreen)
				{
					// Fraction of answer time left: 1 when the symbol appears, 0 at timeout.
					// Example: response time 2 s and 0.5 s elapsed gives 0.75.
					double myPercent = (timeSymbolAppeared + GlobalData.penaltyMiniGameResponseTime - Time.time) / GlobalData.penaltyMiniGameResponseTime;
					GlobalData.ui.uiGame.penaltyView.SetCirlceTime(myPercent);
				}

				//check time out
				if(GlobalData.symbolIsOnScreen &&  Time.time >= timeSymbolAppeared + GlobalData.penaltyMiniGameResponseTime)
				{
					GlobalData.audioManager.PlayOnce("fletxes_xut_fallo", 1f);

					GlobalData.ui.uiGame.penaltyView.ShowRed();
					GlobalData.ui.uiGame.RemoveSwipeGUI();

	
					if(GlobalData.penaltyCurrentSymbol >= GlobalData.numberSymbolsPenaltyMiniGame)
					{
						
						PenaltyEnd();
					}
					else
					{
						Invoke ("showSymbol", 0.5f);
					}
				}
			}
		}
		else
		{
			// When the goal's net phase ends, the ball is dropped with physics and the scenery
			// restored. A perfect score on penalties 3, 7, 11, 15 or 19, or in the tutorial, gets
			// a 2.8 s pause before the final step; otherwise it is 0.1 s. penaltyNum was already
			// incremented, so penaltyNum - 1 is the penalty just taken.
			if(Time.time >= timePenaltyXarxaEnd && timePenaltyXarxaEnd > 0)
			{
				timePenaltyXarxaEnd = -1;
				GlobalData.ball.rigidbody.isKinematic = false;
				GlobalData.ball.rigidbody.useGravity = true;
				GlobalData.ball.collider.enabled = true;
				GlobalData.ball.rigidbody.velocity = Vector3.zero;
				GlobalData.ball.rigidbody.AddForce(-Vector3.forward*100f-Vector3.up*50);
				GlobalData.cam.back_plane.SetActive(false);
				GlobalData.wgen.getSceneBlocs()[1].SetBuildings(true);
				GlobalData.wgen.getSceneBlocs()[2].SetBuildings(true);
				GlobalData.cam.resetPenaltyXarxa();

				if(GlobalData.penaltyStars == 3)
				{
					if(GlobalData.penaltyNum - 1 == 3 || 
					   GlobalData.penaltyNum-1 == 7 ||
					   GlobalData.penaltyNum-1 == 11 ||
					   GlobalData.penaltyNum-1 == 15 ||
					   GlobalData.penaltyNum-1 == 19 ||
					   GlobalData.wgen.isInTutorial())
					{
						timePenaltyFinalEnd = Time.time + 2.8f;
					}
					else
					{
						timePenaltyFinalEnd = Time.time + 0.1f;
					}
				}
				else
				{
					timePenaltyFinalEnd = Time.time + 0.1f;
				}
				checkPenaltyFinalEnd = true;
			}

			// Final resolution of the penalty: a goal resumes the run and may award cups; a miss
			// kills the player.
			if(Time.time >= timePenaltyFinalEnd && checkPenaltyFinalEnd)
			{
				checkPenaltyFinalEnd = false;
				if(penaltyWillScore)
				{	
					GlobalData.ui.uiGame.goalC.Reset();
					
					// The ball's world position is saved and written back after the player moves,
					// so the ball stays where it landed.
					Vector3 auxBallPos = GlobalData.ball.transform.position;
					Vector3 auxPlayerPos = this.transform.position;
					auxPlayerPos.x = 0;
					auxPlayerPos.z += 10;
					this.transform.position = auxPlayerPos;
					GlobalData.ball.transform.position = auxBallPos;
					
					// Camera z damping scales with run speed: speed 12 gives 1.2.
					GlobalData.cam.offsetZDamping = GlobalData.pc._movementSpeed/10;
					GlobalData.cam._dampingX = 10;
					GlobalData.cam.setStartingZoff(GlobalData.cam.transform.position.z - this.transform.position.z);
					
					GlobalData.ball.rigidbody.isKinematic = true;
					GlobalData.ball.rigidbody.useGravity = true;
					GlobalData.ball.collider.enabled = false;
					if(GlobalData.wgen.isInTutorial())
					{
						GlobalData.wgen.TutorialFinished();
						GlobalData.AwardCups(1);
					}
					else if(GlobalData.penaltyNum-1 == 3 || 
					   GlobalData.penaltyNum-1 == 7 ||
					   GlobalData.penaltyNum-1 == 11 ||
					   GlobalData.penaltyNum-1 == 15 ||
					   GlobalData.penaltyNum-1 == 19 ||
					   GlobalData.penaltyNum-1 == 20)
					{
						// Cups are awarded only for three stars: 1, 2, 3, 4 and 5 for penalties 3,
						// 7, 11, 15 and 19, and 1 for penalty 20.
						if(GlobalData.penaltyStars == 3)
						{
							if(GlobalData.penaltyNum-1 == 3)
							{
								GlobalData.AwardCups(1);
							}
							else if(GlobalData.penaltyNum-1 == 7)
							{
								GlobalData.AwardCups(2);
							}
							else if(GlobalData.penaltyNum-1 == 11)
							{
								GlobalData.AwardCups(3);
							}
							else if(GlobalData.penaltyNum-1 == 15)
							{
								GlobalData.AwardCups(4);
							}
							else if(GlobalData.penaltyNum-1 == 19)
							{
								GlobalData.AwardCups(5);
							}
							else if(GlobalData.penaltyNum-1 == 20)
							{
								GlobalData.AwardCups(1);
							}
						}
					}
					changeStatus(PlayerController.STATE.RUN);
					LoadGKTexture();
				}
				else
				{
					// On a miss, the camera is restored and the player switches to DIE; the static
					// offsets then position the camera and pursuer for the death scene.
					BallController.ballInBone = false;
					GlobalData.cam.RestoreTransformBeforeShoot();
					changeStatus(STATE.DIE);
					CameraFollow.cameraOffsetZWhenDie = 2;
					PursuerController.xOffsetWhenDie = -0.55f;
					PursuerController.zOffsetWhenDie = -1f;
					PursuerController.desiredRotation =  Quaternion.Euler(0, 115, 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Grades the round. At least half correct is a goal: 50% to under 75% gives 1 star, 75% to
	/// under 100% gives 2, and all correct gives 3 (6 of 8 is exactly 0.75, so 2 stars). penaltyNum
	/// then advances, capped at 20. Below half is a miss, and penaltyNum and penaltyStars stay
	/// unchanged.
	/// </summary>
	private void PenaltyEnd()
	{
		float percent = (float)GlobalData.penaltyCorrect / (float)GlobalData.numberSymbolsPenaltyMiniGame;
		if(percent >= 0.5f)
		{
			if(percent >= 0.5f && percent < 0.75f)
			{
				GlobalData.penaltyStars = 1;
			}
			else if(percent >= 0.75f && percent < 1f)
			{
				GlobalData.penaltyStars = 2;
			}
			else if(percent >= 1f)
			{
				GlobalData.penaltyStars = 3;
			}
			
			ScorePenalty(true);
			GlobalData.SetAchievement(GlobalData.penaltyNum, true, GlobalData.penaltyStars);
			GlobalData.penaltyNum++;
			if(GlobalData.penaltyNum > 20)
			{
				GlobalData.penaltyNum = 20;
			}
			GlobalData.SetNumberBlocs();
		}
		else
		{
			ScorePenalty(false);
		}
	}
	
	/// <summary>
	/// Closes the minigame view and restores the full-screen camera and its saved pose. It stores
	/// the outcome in penaltyWillScore, which OnPenaltyReleaseBall and penaltyFinishedShot read
	/// later, and plays the final kick animation at half speed.
	/// </summary>
	private void ScorePenalty(bool goal)
	{
		GlobalData.symbolIsOnScreen = false;
		EndPenaltyMiniGame();
		GlobalData.audioManager.StopPenaltyLoop();
		Camera.main.rect = new Rect(0, 0, 1, 1);
		Camera.main.fieldOfView = GlobalData.initialFOV;
		GlobalData.cam.transform.position = lastCamPos;
		GlobalData.cam.transform.rotation = lastCamRotation;
		gkc.cameraPenaltyGK.enabled = false;
		GlobalData.ui.uiGame.penaltyView.HideSpearator();
		penaltyWillScore = goal;
		ac.SetTrigger("penaltyshootfinal");

		SetFakeTimeScale(0.5f);

		GlobalData.wgen.getSceneBlocs()[0].SetBuildings(true);
		GlobalData.cam.back_plane.SetActive(false);
		GlobalData.wgen.bInitialShotShown = false;
		GlobalData.ui.uiGame.ResetInitialShot();

		GlobalData.audioManager.PlayOnceDelayed("xut", 0.25f, 1.0f);

		if(goal)
		{
			GlobalData.pc.accelerate();
		}
	}

	/// <summary>
	/// Also called from init, so a reset closes any minigame that was in progress.
	/// </summary>
	public void EndPenaltyMiniGame()
	{
		GlobalData.ui.uiGame.RemoveSwipeGUI();
		GlobalData.isMiniGame = false;
		GlobalData.symbolIsOnScreen = false;
		GlobalData.penaltyCurrentSymbol = 0;
	}
	
	/// <summary>
	/// Sets the round's symbol count and answer time from penaltyNum, then shows the first symbol.
	/// The count grows linearly from 4 at penalty 1 to 20 at penalty 20; penalty 10 gives
	/// round(11.58) = 12.
	/// </summary>
	private void StartPenaltyMiniGame()
	{
		//numberSymbolsPenaltyMiniGame
		int n = 20;
		float max = 20;
		
		float exponentialScale = 4f;
		float offsetChange = exponentialScale - (max - exponentialScale) / (n-1);
		GlobalData.numberSymbolsPenaltyMiniGame = Mathf.RoundToInt((max - exponentialScale) * GlobalData.penaltyNum / (n-1) + offsetChange);

		if(GlobalData.penaltyNum == 1)
		{
			if(GlobalData.wgen.isInTutorial())
			{
				GlobalData.penaltyMiniGameResponseTime = 3600;
			}
			else
			{
				GlobalData.penaltyMiniGameResponseTime = 10f;
			}
		}
		else if(GlobalData.penaltyNum == 2)
		{
			GlobalData.penaltyMiniGameResponseTime = 5f;
		}
		else if(GlobalData.penaltyNum == 3)
		{
			GlobalData.penaltyMiniGameResponseTime = 2f;
		}
		else if(GlobalData.penaltyNum == 4)
		{
			GlobalData.penaltyMiniGameResponseTime = 1.5f;
		}
		else
		{
			// From penalty 5 on, the answer time falls linearly by about 0.031 s per penalty from
			// 1.2 at penalty 1's baseline: penalty 5 gives about 1.07 s, penalty 16 gives 0.73 s,
			// and penalty 20 about 0.60 s.
			max = 1.2f;
			float min2 = 0.73f;
			float a = (min2 - max) / (float)(n-5);
			offsetChange = max - a;
			GlobalData.penaltyMiniGameResponseTime = a*GlobalData.penaltyNum + offsetChange;
		}

		GlobalData.cam.resetPenaltyXarxa();
		GlobalData.penaltyCorrect = 0;
		timePenaltyFinalEnd = -1;
		GlobalData.isMiniGame = true;
		GlobalData.penaltyCurrentSymbol = 0;
		GlobalData.symbolIsOnScreen = false;
		showSymbol();
	}
	
	private char currentSymbol;
	private float timeSymbolAppeared = 0;
	
	/// <summary>
	/// Returns true without showing anything once every symbol has been shown. Otherwise it picks
	/// one of four directions at random, records when it appeared for the timer, and counts it as
	/// shown.
	/// </summary>
	private bool showSymbol()
	{
		if(GlobalData.penaltyCurrentSymbol >= GlobalData.numberSymbolsPenaltyMiniGame)
		{
			return true;
		}

		int symbol = UnityEngine.Random.Range(0, 4);
		
		if(symbol == 0)
		{
			GlobalData.ui.uiGame.ShowSwipeGUI(InputManager.INPUT.SWIPE_LEFT, false);
			currentSymbol = '<';
		}
		else if(symbol == 1)
		{
			GlobalData.ui.uiGame.ShowSwipeGUI(InputManager.INPUT.SWIPE_RIGHT, false);
			currentSymbol = '>';
		}
		else if(symbol == 2)
		{
			GlobalData.ui.uiGame.ShowSwipeGUI(InputManager.INPUT.SWIPE_UP, false);
			currentSymbol = '^';
		}
		else if(symbol == 3)
		{
			GlobalData.ui.uiGame.ShowSwipeGUI(InputManager.INPUT.SWIPE_DOWN, false);
			currentSymbol = 'v';
		}
		
		GlobalData.symbolIsOnScreen = true;
		timeSymbolAppeared = Time.time;
		GlobalData.penaltyCurrentSymbol++;
		
		//show green bar
		GlobalData.ui.uiGame.penaltyView.HideRed();
		GlobalData.ui.uiGame.penaltyView.ShowGreenBar();

		return false;
	}

	public bool getPenaltyWillScore()
	{
		return penaltyWillScore;
	}
	
	/// <summary>
	/// Revives the player after death. It clears effects, flags, powers, multipliers and power
	/// timers, then chooses a respawn z from the names of the current scene blocs, regenerating the
	/// scene when needed. A death in the penalty respawns just before the penalty area, at y = 2
	/// and lane 0, in RUN.
	/// </summary>
	void Resurrect()
	{
		GlobalData.ReduceTimescaleProgressive = false;
		Time.timeScale = 1f;
		DisableDrinkFX();
		DisableJumpParticles();

		fxMagnet.Clear();
		fxMagnet.Stop();

		timePenaltyXarxaEnd = -1;
		checkPenaltyFinalEnd = false;
		for(int i = 0; i < pickupCoinFX.Length; i++)
		{
			pickupCoinFX[i].Clear();
			pickupCoinFX[i].Stop();
		}
		
		_jumpSpeed = originalJumpSpeed;
		checkPenaltyFinalEnd = false;
		
		FX_Hit.Clear();
		FX_Hit.Stop();
		
		timeToGoDownJumping = -1;
		lastXPos = 0;
		velocity = Vector3.zero;
		velY = 0;
		tapped = false;
		bPowerShootASAP = false;
		bPenaltyASAP = false;
		powerShootAnimating = false;
		nextTimePowerShootUp = -1;
		almostDieSpeedIncrease = false;
		goingLeft = false;
		goingRight = false;
		canTriggerFalling = true;
		canStandUp = false;
		standUpASAP = false;
		updateYDIEStatus = false;
		barrelroll = false;
		
		for(int i = 0; i < GlobalData.N_POWERS; i++)
		{
			GlobalData.powersActive[i] = 0;
		}
		
		GlobalData.xMult = 1;
		// With xMult back to 1, scoreMult falls to the base plus offset multiplier.
		GlobalData.scoreMult = (GlobalData.baseMult + GlobalData.offsetMult) * GlobalData.xMult;
		GlobalData.ui.uiGame.RemoveAllGUIPowers();
		GlobalData.ui.uiGame.ShowDrink(false);
		GlobalData.ui.uiGame.RemoveSwipeGUI();
		GlobalData.ui.uiGame.RemoveSaveMeWindow();
		
		//Restart power times
		GlobalData.timeJump = 0;
		GlobalData.timeTimesTwoScore = 0;
		GlobalData.timeTimesTwoCoin = 0;
		GlobalData.timeMagnet = 0;
		GlobalData.timePowerShoot = 0;
		GlobalData.powerShootZFall = 0;
		GlobalData.timePowerShotRise = 0;

		GlobalData.almostAcum = 0;
		GlobalData.SetNumberBlocs();
		
		float zpos = this.transform.position.z;
		// Dying on one of the listed camp_entrance blocs rebuilds the scene with the true flag and
		// restarts at z = 0.
		if(GlobalData.wgen.getSceneBlocs()[0].name.Contains("camp_entrance") &&
		   (GlobalData.wgen.getSceneBlocs()[0].name == "camp_entrance_0_A_1" || 
		    GlobalData.wgen.getSceneBlocs()[0].name == "camp_entrance_0_A_2" || 
		    GlobalData.wgen.getSceneBlocs()[0].name == "camp_entrance_0_B_2" || 
		    GlobalData.wgen.getSceneBlocs()[0].name == "camp_entrance_0_B_3" || 
		    GlobalData.wgen.getSceneBlocs()[0].name == "camp_entrance_0_A_3"))
		{
			zpos = 0;
			GlobalData.wgen.createSceneFromDeath(true);
		}
		else
		{
			// && binds tighter than ||, so the current z is kept when both first blocs are
			// entrances, when bloc 0 is street_tutorial_A_15, or when bloc 0 is
			// street_tutorial_A_22 followed by street_entrance_0_A_1. Only street_tutorial_A_15
			// moves the player, to 5 past that bloc's start. Anything else rebuilds the scene with
			// the false flag at z = 0.
			if(GlobalData.wgen.getSceneBlocs()[0].name.Contains("entrance") && GlobalData.wgen.getSceneBlocs()[1].name.Contains("entrance") ||
			   (GlobalData.wgen.getSceneBlocs()[0].name == "street_tutorial_A_15" || GlobalData.wgen.getSceneBlocs()[0].name == "street_tutorial_A_22" && GlobalData.wgen.getSceneBlocs()[1].name == "street_entrance_0_A_1"))
			{
				if(GlobalData.wgen.getSceneBlocs()[0].name == "street_tutorial_A_15")
				{
					zpos = GlobalData.wgen.getSceneBlocs()[0].transform.position.z + 5;
				}
			}
			else
			{
				zpos = 0;
				GlobalData.wgen.createSceneFromDeath(false);
			}
		}

		// lastState is the state left when DIE was entered, so a penalty miss respawns 4 units
		// before the first bloc and re-arms the penalty on the next bloc.
		if(lastState == PlayerController.STATE.PENALTY)
		{
			zpos = GlobalData.wgen.getSceneBlocs()[0].transform.position.z - 4;
			GlobalData.wgen.getSceneBlocs()[1].initializePenalty();
		}

		//set new pos
		this.transform.position = new Vector3(0, 2f, zpos);

		// The run animation starts at its first frame and triggers are cleared after the switch to
		// RUN, so no queued move or fall trigger fires right after respawning.
		ac.SetAnimationWithParams("run", 0, 0.0f);
		ballCtrl.init();
		changeStatus(PlayerController.STATE.RUN);
		GlobalData.puc.initFromDeath();
		ac.ResetAllTriggers();
		GlobalData.explodePS.Play();
	}
}
