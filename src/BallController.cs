/*
 * Moves the ball every frame according to the player's global status: held on ballBone, flying
 * forward after shoot(), flying back to the player after a hit or after passing maxDistance, or
 * following a three-phase power shot. shoot() sets bShoot, Update steps and raycasts the shot, and
 * a hit or the range limit switches it to bRecu until the ball reaches the player again.
 * changePowerShootState prepares each power-shot phase, and updateRising, updateNormal and
 * updateFalling advance it while status is POWER_UP_SHOOT, each handing on to the next. Start must
 * run before Update, because it caches the trail, camera, player controller and the static tr.
 */
using UnityEngine;

/// <summary>
/// Ball controller, all logic of the ball is here
/// </summary>
public class BallController : MonoBehaviour {
	public enum NORMAL_STATE {
		NONE,
		LEFT,
		RIGHT
	}
	
	public enum POWER_SHOOT_STATE {
		RISING,
		FALLING,
		NORMAL
	}

    /// <summary>
    /// Tracks a sideways lane change during the power shot; NONE means no change is under way and a
    /// new swipe can be accepted.
    /// </summary>
    NORMAL_STATE normalState;
    /// <summary>
    /// Selects which of updateRising, updateNormal or updateFalling Update runs while status is
    /// POWER_UP_SHOOT.
    /// </summary>
    POWER_SHOOT_STATE psState;

    /// <summary>
    /// Vertical speed of the ball while the power shot rises and falls; changePowerShootState seeds
    /// it and updateRising and updateFalling add _gravity times deltaTime to it every frame.
    /// </summary>
    float psVy0;
    /// <summary>
    /// X position where the current lane change started; the change ends once x has moved
    /// _distanceChangeTrack away from it.
    /// </summary>
    float lastXPos;
    float timePowerShootFall;

    /// <summary>
    /// Static, so it is shared by every instance; init sets it true and the DIE branch of Update
    /// reads it to decide whether to re-seat the ball on ballBone.
    /// </summary>
    public static bool ballInBone = true;

    InputManager.MyInput input;
    bool bRotate, bShoot, bHasBall, bRecu;
    Vector3 initLocalPos;
    /// <summary>
    /// hitYPos is the height where the return flight started, traspassedTime is how many seconds it
    /// has run, and velYRecu is its current vertical speed.
    /// </summary>
    float hitYPos, hitZPos, velYRecu, traspassedTime;
    public Transform modelTR;

    public float maxDistance = 20.0f;
    public float multForceShoot = 10.0f;
    public ParticleSystem FX_Hit;
    public ParticleSystem[] pickupCoinFX;
    public Transform ballBone;

    /// <summary>
    /// bShoot only becomes true inside shoot(), which first overwrites this with speed times
    /// multForceShoot, so the starting value never drives a shot.
    /// </summary>
    float forceShoot = 3.0f;
    public float forceShootUp = 1.0f;
    public float timeRecu = 1.0f;
    public float velYIniRecu = 7.0f;

    /// <summary>
    /// Puts the ball back in the held state: child of ballBone at its origin with identity
    /// rotations, kinematic, collider off, no shot or return under way and power-shot state NORMAL.
    /// iTween.Stop() with no arguments stops every running iTween tween, not only those on the
    /// ball.
    /// </summary>
    public void init() {

        bRotate = true;
        bShoot = false;
        bHasBall = true;
        ballInBone = true;
        bRecu = false;
        this.collider.enabled = false;
        this.transform.parent = ballBone;
        this.transform.localPosition = Vector3.zero;
        this.transform.rotation = Quaternion.identity;
        modelTR.rotation = Quaternion.identity;

        normalState = NORMAL_STATE.NONE;
        psState = POWER_SHOOT_STATE.NORMAL;
        traspassedTime = 0.0f;
        lastXPos = 0;
        this.rigidbody.isKinematic = true;
        this.rigidbody.useGravity = true;
        iTween.Stop();
    }
	// Use this for initialization
	void Start () {
        camFollow = GlobalData.cam;
        trail = gameObject.GetComponent<TrailRenderer>();
        // The parent found at start is kept; the return flight re-attaches the ball to this
        // transform, not to ballBone.
        parent = this.transform.parent;
        bRotate = true;
        bShoot = false;
        bHasBall = true;
        bRecu = false;
        tr = transform;
        pc = GlobalData.pc;

        originalLocalScale = transform.localScale;
        // Stretched version of the scale, 1.5 times taller on y, applied only while POWER_UP_SHOOT
        // spins the ball; Update restores originalLocalScale at the top of every frame.
        rotateLocalScale = new Vector3(
                    originalLocalScale.x,
                    originalLocalScale.y * 1.5f,
                    originalLocalScale.z
                );
    }

    public float _timePowerShotRaise = 0.7f;
    public float powerShootVYInitial = 10f;

    Vector3 direction;
    CameraFollow camFollow;
    Vector3 originalLocalScale;
    Vector3 rotateLocalScale;
    PlayerController pc;
    public Transform parent;

    /// <summary>
    /// Stores the new phase and does its one-time setup; the per-frame work is in the update
    /// methods. updateRising calls this with NORMAL and updateNormal calls it with FALLING.
    /// </summary>
    public void changePowerShootState(POWER_SHOOT_STATE newState)
    {
        psState = newState;
        switch (newState)
        {
            case POWER_SHOOT_STATE.RISING:
                GlobalData.curvedControls.yCurvingShoot = true;
                GlobalData.curvedControls.yCurvingNormalShoot = false;

                // The ball's world position is saved before the player is lowered to y 0.01 and
                // written back afterwards, so a ball parented to the player is not dragged along.
                Vector3 ballPos = transform.position;
                Vector3 playerPos = GlobalData.player.transform.position;
                playerPos.y = 0.01f;
                GlobalData.player.transform.position = playerPos;
                transform.position = ballPos;

                modelTR.rotation = Quaternion.Euler(0, 0, 0);
                transform.rotation = Quaternion.Euler(0, 0, 0);

                GlobalData.generatePowerShootCoins();
                GlobalData.setFogSky();
                camFollow.restoreOffsets();
                GlobalData.spawnNormal = false;             
                float yiniPS = transform.position.y;
                Vector3 locPos = transform.localPosition;
                locPos.x = 0;
                transform.localPosition = locPos;
                // The clock restarts here and keeps counting through the NORMAL phase, so the
                // duration check in updateNormal includes the rise time.
                GlobalData.timePowerShoot = 0;
                // Solves y0 + v·T + ½·g·T² = 7 for v, so the rise ends near height 7 after
                // _timePowerShotRaise seconds. Example: y0 = 1, g = −20, T = 0.7 gives ½·g·T² =
                // −4.9 and v = (6 + 4.9) / 0.7 ≈ 15.57. updateRising updates the speed before the
                // position each frame, so the reached height differs slightly from 7.
                powerShootVYInitial = ((7.0f - yiniPS) - 0.5f * pc._gravity * _timePowerShotRaise * _timePowerShotRaise) / _timePowerShotRaise;
                psVy0 = powerShootVYInitial;
                
                // t is a distance, speed times power duration, so powerShootZFall is the z the
                // ball reaches when the power shot runs out if the speed stays constant.
                float t = GlobalData.pc._PowerShotMovementSpeed * GlobalData.GetPowerDuration(GlobalData.POWER_SHOOT);
                
                GlobalData.powerShootZFall = transform.position.z + t;

                if (GlobalData.particleFest.enableEmission)
                {
                    GlobalData.particleFest.Play();
                }
                break;

            case POWER_SHOOT_STATE.NORMAL:
                // Turns the collider on for the hovering phase.
                if(!this.collider.enabled) this.collider.enabled = true;

                normalState = NORMAL_STATE.NONE;
                // Time to fall from the current height to 0 under _gravity, sqrt(2·(−y)/g); with y
                // = 7 and g = −20 that is sqrt(0.7) ≈ 0.84 s. It gives a real number only when y
                // and _gravity have opposite signs or y is zero.
                timePowerShootFall = Mathf.Sqrt((2.0f * -transform.position.y) / pc._gravity);
                break;

            case POWER_SHOOT_STATE.FALLING:
                // Ends the power shot: stops its sound and particles and swaps the two curving
                // flags back to normal shooting.
                GlobalData.audioManager.StopPowerShoot();

                GlobalData.curvedControls.yCurvingShoot = false;
                GlobalData.curvedControls.yCurvingNormalShoot = true;
                GlobalData.particleFest.Stop();
                Vector3 pp = GlobalData.player.transform.position;
                float dp = -pp.y;

                pp.y = 0.0f;
                GlobalData.player.transform.position = pp;

                // The ball is parented to the player in flight, so the snap to y = 0 drags it down
                // by the player's height; shifting it back up keeps its world height for the fall.
                Vector3 b = transform.position;
                b.y += -dp;
                transform.position = b;

                // Restores the ground fog and field of view used outside the power shot.
                GlobalData.setFogGround();
                GlobalData.SetFOVGround();

                if (!this.collider.enabled) this.collider.enabled = false;

                // The fall starts from rest; updateFalling then adds _gravity each second, so with
                // g = −20 the ball is falling at 10 units/s after half a second.
                psVy0 = 0.0f;                
                break;
        }
    }

    /// <summary>
    /// Runs one frame of ball logic, with the branch chosen by GlobalData.status. Early returns
    /// skip the store of lastBallPos at the bottom, so the next frame's direction then spans more
    /// than one frame.
    /// </summary>
    void Update()
    {      

        // Displacement since the last stored position, exposed through getDirection.
        direction = transform.position - lastBallPos;
        // Trail and scale are reset every frame; only the branches that need them switch them back
        // on.
        trail.enabled = false;
        transform.localScale = originalLocalScale;

        if (GlobalData.status == PlayerController.STATE.DIE)
        {
            // While dead the ball is only re-seated on ballBone, and only while the static
            // ballInBone flag is set.
            if (BallController.ballInBone)
            {
                transform.parent = ballBone;
                transform.localPosition = Vector3.zero;
            }
            return;
        }

        // Every status except these five takes the running path; of the five, POWER_UP_SHOOT and
        // PENALTY have their own branches, READY and ANIMATING_POWER_SHOOT fall into the ballBone
        // branch and ANIMATING_PENALTY_SHOT leaves the ball alone.
        if (GlobalData.status != PlayerController.STATE.ANIMATING_POWER_SHOOT &&
            GlobalData.status != PlayerController.STATE.POWER_UP_SHOOT &&
            GlobalData.status != PlayerController.STATE.READY &&
            GlobalData.status != PlayerController.STATE.PENALTY &&
            GlobalData.status != PlayerController.STATE.ANIMATING_PENALTY_SHOT
            )
        {
            if (this.collider.enabled) this.collider.enabled = false;

            // Starts from the current world position; it is written back at the end only while
            // shooting or returning.
            Vector3 newPosition = transform.position;
            if (bRecu)
            {
                if (bRotate)
                {
                    modelTR.Rotate(Vector3.right * pc._movementSpeed * 50.0f * Time.deltaTime);
                }
                trail.enabled = true;
                // Places the ball at initLocalPos under parent just to read the height it would
                // have there, then detaches it and restores its world position, so the return aims
                // at a height that moves with the player.
                transform.parent = parent;
                transform.localPosition = initLocalPos;
                float currentBallHeight = transform.position.y;
                float zDest = GlobalData.player.transform.position.z + 0.7f;

                transform.parent = null;
                transform.position = newPosition;
                // Forward speed is the remaining z gap over the remaining time, recomputed every
                // frame so the ball keeps aiming at the moving player. Example: 6 units left with
                // 0.5 s left gives 12 units/s.
                float acz = (zDest - newPosition.z) / (timeRecu - traspassedTime);

                // Acceleration that takes the ball from hitYPos at velYIniRecu to the target
                // height in exactly timeRecu seconds: a = 2·(target − hitY − v0·T) / T². Example:
                // target 1, hitY 2, v0 7, T 1 gives a = −16, and 2 + 7 − 8 = 1.
                float gra = 2 * (currentBallHeight - hitYPos - velYIniRecu * timeRecu) / (timeRecu * timeRecu);

                velYRecu += gra * Time.deltaTime;
                newPosition.z += acz * Time.deltaTime;
                newPosition.y += velYRecu * Time.deltaTime;

                // Lerp with 10·deltaTime as the fraction, so x closes a share of the gap to the
                // player's x each frame that grows with the frame time.
                newPosition.x = Mathf.Lerp(newPosition.x, GlobalData.player.transform.position.x, Time.deltaTime * 10.0f);

                traspassedTime += Time.deltaTime;

                // The return ends once the ball is at or behind the player's z or has dropped
                // below y −1; the ball goes back under parent at its origin, and the return skips
                // the position write below.
                if (newPosition.z < GlobalData.player.transform.position.z + 0.0f || newPosition.y < -1)
                {
                    bRecu = false;
                    bRotate = true;
                    bHasBall = true;
                    transform.parent = parent;
                    transform.localPosition = Vector3.zero;
                    return;
                }
            }
            else if (bShoot)
            {
                if (bRotate)
                {
                    modelTR.Rotate(Vector3.right * pc._movementSpeed * 50.0f * Time.deltaTime);
                }
                trail.enabled = true;

                // Step for this frame. The vertical part carries no accumulated speed, only
                // forceShootUp·dt plus the small ½·g·dt² term; the forward part is forceShoot·dt,
                // e.g. 100 units/s at dt 0.02 is 2 units.
                Vector3 ds = new Vector3(0, forceShootUp * Time.deltaTime + 0.5f * pc._gravity * Time.deltaTime * Time.deltaTime, forceShoot * Time.deltaTime);
                newPosition += ds;

                //RAYCASTING BALL MOVEMENT

                RaycastHit rch;
                // The ray starts one unit behind the ball and is as long as this frame's step; the
                // inverted layer mask keeps some layers out of the test.
                if (Physics.Raycast(transform.position - Vector3.forward, ds.normalized * 2.5f, out rch, ds.magnitude, ~0x10700))
                {

                    // A hit turns the shot into a return that starts upward at velYIniRecu from
                    // the current height, with the return clock reset.
                    bShoot = false;
                    bRecu = true;
                    velYRecu = velYIniRecu;
                    hitYPos = transform.position.y;                    
                    hitZPos = transform.position.z;
                    traspassedTime = 0;

                    // Objects tagged throwablecol are knocked over and counted for the mission;
                    // any other collider only picks a bounce sound by its name.
                    if (rch.collider.gameObject.tag == "throwablecol")
                    {
                        rch.collider.gameObject.GetComponent<ThrowableObjectCollectionController>().hit(true);
                        MissionControl.lastBallHitObject = rch.collider.gameObject;
                        MissionControl.UpdateMission(MissionControl.MISSION_TYPE.SHOOT_BALL_AND_HIT, 1);
                    }
                    else if(rch.collider.name == "fenceC" ||
                            rch.collider.name == "collider1" ||
                            rch.collider.name == "collider3" ||
                            rch.collider.name == "collider2" )
                    {
                        GlobalData.audioManager.PlayOnce("rebote_pelota_valla", 1f);
                    }
                    else if (rch.collider.name.Contains("mannequin"))
                    {
                        GlobalData.audioManager.PlayOnce("Rebote_barrera", 1f);
                    }
                    else
                    {
                        GlobalData.audioManager.PlayOnce("rebote_pelota_vehiculo", 1f);
                    }
                    // The hit effect sits 0.2 units back toward the player (−z) and 0.2 units
                    // above the hit point.
                    FX_Hit.transform.position = rch.point - Vector3.forward * 0.2f + Vector3.up * 0.2f;
                    FX_Hit.Play();
                    // Returning here skips the position write, so on the hit frame the ball stays
                    // where it was.
                    return;                    
                }
                // Past maxDistance ahead of the player the return starts the same way but
                // silently; there is no return statement, and since bRecu is now set, this frame's
                // step is still written below.
                if (newPosition.z - GlobalData.player.transform.position.z > maxDistance)
                {
                    bShoot = false;
                    bRecu = true;
                    hitYPos = transform.position.y;
                    hitZPos = transform.position.z;
                    traspassedTime = 0.0f;
                    velYRecu = velYIniRecu;                    
                }
                //END RAYCASTING
            } else
            {
                // Neither shooting nor returning: the ball is held and re-seated on ballBone every
                // frame.
                transform.parent = ballBone;
                transform.localPosition = Vector3.zero;
            }

                // A position with any NaN component is dropped, leaving the ball where it was this
                // frame.
                if (!float.IsNaN(newPosition.x) && !float.IsNaN(newPosition.y) && !float.IsNaN(newPosition.z))
                {
                    if (bShoot || bRecu)
                    {
                        transform.position = newPosition;
                    }
                }
        }
        else if (GlobalData.status == PlayerController.STATE.POWER_UP_SHOOT)
        {
            // During the power shot the ball is stretched and spun at 700 degrees per second
            // around world −x before the current phase runs.
            trail.enabled = true;
            transform.localScale = rotateLocalScale;
            modelTR.Rotate(-Vector3.right * 700f * Time.deltaTime, Space.World);

            switch (psState)
            {
                case POWER_SHOOT_STATE.RISING:                    
                    updateRising();
                    break;

                case POWER_SHOOT_STATE.NORMAL:
                    updateNormal();
                    break;

                case POWER_SHOOT_STATE.FALLING:
                    updateFalling();
                    break;
            }
        }
        else if (GlobalData.status != PlayerController.STATE.PENALTY 
            && GlobalData.status != PlayerController.STATE.ANIMATING_PENALTY_SHOT)
        {
            transform.parent = ballBone;
            transform.localPosition = Vector3.zero;
        }
        else if (GlobalData.status == PlayerController.STATE.PENALTY)
        {
            
            // In penalty mode the ball only spins while the camera follows it or shows the net,
            // and it draws a trail only in the follow-ball view.
            if (camFollow.getIsPenaltyFollowBall() || camFollow.getIsPenaltyXarxa())
            {
                if (camFollow.getIsPenaltyFollowBall() && !camFollow.getIsPenaltyXarxa())
                {
                    trail.enabled = true;
                }
                transform.rotation = Quaternion.identity;
                modelTR.Rotate(Vector3.right * pc._movementSpeed * 100.0f * Time.deltaTime);
            }
        }
        // Stored for next frame's direction.
        lastBallPos = transform.position;

    }

    #region Power Shoot
    public POWER_SHOOT_STATE getPowerShootState()
    {
        return psState;
    }

    #endregion

    #region Power Shoot Falling
    Vector3 lastBallPos;
    /// <summary>
    /// Same speed-then-position integration as updateRising, starting from rest. It finishes any
    /// lane change measured on the player's x, then either hands over to RECEIVE_BALL below height
    /// 1.8 or applies the new position and velocity.
    /// </summary>
    void updateFalling()
    {
        Vector3 vel = pc.getVelocity();
        Vector3 pp = GlobalData.player.transform.position;

        Vector3 bpos = transform.position;
        float inc = pc._gravity * Time.deltaTime;

        psVy0 += inc;
        bpos.y += psVy0 * Time.deltaTime;

        switch (normalState)
        {
            case NORMAL_STATE.NONE:
                break;
            case NORMAL_STATE.LEFT:
                // Once the player has moved at least one track distance from lastXPos, x is
                // snapped to exactly one track away and the sideways speed is cleared; e.g.
                // lastXPos 0 and distance 2 give −2.
                if (Mathf.Abs(pp.x - lastXPos) >= pc._distanceChangeTrack)
                {
                    pp.x = lastXPos - pc._distanceChangeTrack;
                    vel.x = 0;
                    normalState = NORMAL_STATE.NONE;

                    GlobalData.player.transform.position = pp;
                }
                break;
            case NORMAL_STATE.RIGHT:
                if (Mathf.Abs(pp.x - lastXPos) >= pc._distanceChangeTrack)
                {
                    pp.x = lastXPos + pc._distanceChangeTrack;
                    vel.x = 0;
                    normalState = NORMAL_STATE.NONE;

                    GlobalData.player.transform.position = pp;
                }
                break;
        }
        camFollow.transitionToPlayerOffset(3f);

        timePowerShootFall -= Time.deltaTime;

        // Tests the ball's current height, before this frame's step is applied. At or below 1.8
        // the ball stops moving here and the player status is changed once; later calls return at
        // once. The velocity set below is only written while the ball is still above 1.8.
        if (transform.position.y <= 1.8f)
        {
            if (GlobalData.status != PlayerController.STATE.RECEIVE_BALL)
            {
                GlobalData.pc.changeStatus(PlayerController.STATE.RECEIVE_BALL);
            }
            else
                return;

            camFollow._target = GlobalData.player.transform;
        }
        else
        {
            transform.position = bpos;
            pc.setVelocity(vel);
        }
    }
    #endregion

    /// <summary>
    /// Re-seats the ball on ballBone at its origin.
    /// </summary>
    public void onReceiveBallHasBall()
    {
        transform.parent = ballBone;
        transform.localPosition = Vector3.zero;    
    }

    public void PickUpCoinEffect()
    {
        for (int i = 0; i < pickupCoinFX.Length; i++)
        {
            pickupCoinFX[i].Play();
        }
    }

    #region Power Shoot Normal
    /// <summary>
    /// Hover phase: eases the ball toward height 7, starts a lane change on an accepted swipe,
    /// finishes it on a fixed lane, and moves to FALLING when the power duration runs out.
    /// </summary>
    void updateNormal()
    {
        Vector3 vel = pc.getVelocity();
        Vector3 pp = GlobalData.player.transform.position;

        Vector3 newPosition = transform.position;
        // Lerp with deltaTime as the fraction closes that share of the gap each frame; at y 5 and
        // dt 0.02 the ball moves to 5.04.
        newPosition.y = Mathf.Lerp(newPosition.y, 7.0f, Time.deltaTime);
        transform.position = newPosition;
        // A swipe is removed from the queue only when it is accepted; a swipe made during a lane
        // change or toward a blocked side stays queued.
        input = InputManager.getMyInput();

        if (input != null)
        {
            switch (input.input)
            {
                case InputManager.INPUT.SWIPE_LEFT:
                    if (normalState == NORMAL_STATE.NONE && canMove(-1))
                    {
                        InputManager.remove(input);
                        lastXPos = tr.position.x;
                        normalState = NORMAL_STATE.LEFT;
                        // Sideways speed of ±10 is handed to the player through pc.setVelocity
                        // below.
                        vel.x = -10;
                    }
                    break;
                case InputManager.INPUT.SWIPE_RIGHT:
                    if (normalState == NORMAL_STATE.NONE && canMove(1))
                    {
                        InputManager.remove(input);
                        lastXPos = tr.position.x;
                        normalState = NORMAL_STATE.RIGHT;
                        vel.x = 10;
                    }
                    break;
            }
        }

        switch (normalState)
        {
            case NORMAL_STATE.NONE:
                break;
            case NORMAL_STATE.LEFT:
                // Completion here is measured on the ball's own x (tr), while updateFalling
                // measures the player's x.
                if (Mathf.Abs(tr.position.x - lastXPos) >= pc._distanceChangeTrack)
                {
                    pp.x = lastXPos - pc._distanceChangeTrack;
                    vel.x = 0;
                    // The end x is rounded to a lane of −2, 0 or 2, and any other result is forced
                    // to 0. Example: lastXPos 0.1 and distance 2 give −1.9, which rounds to lane
                    // −2; lastXPos 2 moving right gives 4, which becomes 0.
                    int pos = Mathf.RoundToInt(pp.x);
                    if (pos != -2 && pos != 0 && pos != 2)
	                {
                        pos = 0;
	                }
                    pp.x = pos;
                    GlobalData.player.transform.position = pp;
                    normalState = NORMAL_STATE.NONE;
                }
                break;
            case NORMAL_STATE.RIGHT:
                if (Mathf.Abs(tr.position.x - lastXPos) >= pc._distanceChangeTrack)
                {
                    pp.x = lastXPos + pc._distanceChangeTrack;
                    vel.x = 0;
                    normalState = NORMAL_STATE.NONE;

                    int pos = Mathf.RoundToInt(pp.x);

                    if (pos != -2 && pos != 0 && pos != 2)
                    {
                        pos = 0;
                    }
                    pp.x = pos;
                    GlobalData.player.transform.position = pp;
                }
                break;
        }

        // Local z is zeroed so the ball stays level with its parent along the run.
        Vector3 ls = transform.localPosition;
        ls.z = 0;
        tr.localPosition = ls;
        pc.setVelocity(vel);

        // The clock started at the rise, so with a duration of 5 s and a 0.7 s rise this phase
        // lasts about 4.3 s.
        GlobalData.timePowerShoot += Time.deltaTime;

        if (GlobalData.timePowerShoot > GlobalData.GetPowerDuration(GlobalData.POWER_SHOOT))
        {
            changePowerShootState(POWER_SHOOT_STATE.FALLING);
        }
    }
    #endregion

    #region Power Shoot Rising
    /// <summary>
    /// Applies gravity to psVy0, then moves the ball by it. Local x is eased toward 0 at rate 2;
    /// after _timePowerShotRaise seconds x is snapped to 0 and the phase becomes NORMAL.
    /// </summary>
    void updateRising () {
        Vector3 bpos = transform.position;

        float inc = pc._gravity * Time.deltaTime;

        psVy0 += inc;
        bpos.y += psVy0 * Time.deltaTime;

        transform.position = bpos;

        Vector3 locPos = transform.localPosition;
        locPos.x = Mathf.Lerp(locPos.x, 0, Time.deltaTime * 2f);

        transform.localPosition = locPos;

        GlobalData.timePowerShoot += Time.deltaTime;

        if (GlobalData.timePowerShoot >= _timePowerShotRaise)
        {
            locPos.x = 0;
            transform.localPosition = locPos;
            changePowerShootState(POWER_SHOOT_STATE.NORMAL);
        }
    }
    #endregion

    /// <summary>
    /// Casts sideways from the ball, along −x for −1 or +x for 1, over one lane-change distance;
    /// any hit blocks the move.
    /// </summary>
    public bool canMove(int direction)
    {
        if (Physics.Raycast(tr.position, direction * Vector3.right, GlobalData.pc._distanceChangeTrack))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The forward speed scales with the player's movement speed. initLocalPos is kept as the
    /// reference the return flight aims at, and the ball is detached so that Update alone moves it
    /// in world space.
    /// </summary>
    public void shoot() {
        forceShoot = pc._movementSpeed * multForceShoot;        
        velYRecu = 0;
        bRecu = false;
        bShoot = true;
        bHasBall = false;
        initLocalPos = transform.localPosition;        
        transform.parent = null;
    }
    public bool hasBall()
    {
        return bHasBall;
    }
    public bool isShooting()
    {
        return bShoot;
    }
    Vector3 floorNormal;
    public void setFloornormal(Vector3 value)
    {
        floorNormal = value;
    }
    static Transform tr;
    public Vector3 getDirection()
    {
        return direction;
    }
    TrailRenderer trail;
}
