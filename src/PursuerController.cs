/*
 * Drives the chaser that runs behind the player. After init it waits in READY; FALL then plays an
 * intro and, at fixed delays, shows the model, moves the player and switches to GAME. In GAME,
 * LateUpdate keeps it zOffset behind the player on z, eases it toward the player's x, and replays
 * the player's height from a ring buffer, delayed by the time needed to cover that gap. While the
 * global state is DIE it closes in on the player and switches to GOTTCHA. initFromDeath returns it
 * to GAME and sends it backward out of view.
 */
using UnityEngine;

public class PursuerController : MonoBehaviour {

    public float initialOffsetZ = -4;
    public float XDamping = 10;
    public float YDamping = 10;
    public float enteringSpeed = 4f;
    public float exitingSpeed = 3f;
    public enum STATE { READY, FALL, GAME, GOTTCHA }
    public STATE status;
    public ParticleSystem fx_fum;
    public ParticleSystem fx_splash;
    /// <summary>
    /// On death the pursuer aims at the player position shifted by these x and z values;
    /// desiredRotation is the pose it turns toward once in GOTTCHA.
    /// </summary>
    public static float xOffsetWhenDie = 0;
    public static float zOffsetWhenDie = 0;
    public static float yOffsetWhenDie = 0;
    public static Quaternion desiredRotation;
    /// <summary>
    /// Ring buffer of the player's y per frame, written at nFrame. A value of -5 marks an empty
    /// slot, and only values above -2 are used.
    /// </summary>
    private float[] buffer;
    private int bufferSize;
    private int nFrame;
    private float yTarget;
    private float zOffset = -1.4f;
    private Renderer myRenderer;
    private Animator anim;

    private Vector3 initialPosition;
    private Quaternion initialRotation;

    private float timeToEnableRenderer = -1;
    private float timeToPlayerShouldMove = -1;
    private float timeToBegin = -1;

    private Vector3 pos;
    private bool entering = false;
    private bool exiting = false;

    private float timeInitialAcum;
    private bool initialFirstAcum;

    // Use this for initialization
    void Start()
    {
        initialPosition = transform.position;
        initialRotation = transform.rotation;
        myRenderer = gameObject.GetComponentInChildren<Renderer>();
        anim = gameObject.GetComponent<Animator>();
        // Holds about two seconds of frames at the target rate; for example, 60 fps gives 120
        // slots.
        bufferSize = Application.targetFrameRate * 2;
        buffer = new float[bufferSize];
        for (int i = 0; i < bufferSize; i++)
        {
            buffer[i] = -5;
        }
        nFrame = 0;
        yTarget = 0;
        entering = false;
        initialFirstAcum = false;
        exiting = false;
        zOffset = initialOffsetZ;
        changeStatus(STATE.READY);
    }

    /// <summary>
    /// Unlike init, keeps the current position and height buffer and skips READY. The pursuer
    /// resumes GAME and at once starts retreating through FallBack.
    /// </summary>
    public void initFromDeath()
    {
        anim.ResetTrigger("tackle");
        anim.ResetTrigger("gottcha");
        fx_fum.Clear();
        fx_splash.Clear();
        fx_fum.Stop();
        fx_splash.Stop();
        timeToEnableRenderer = -1;
        timeToPlayerShouldMove = -1;
        timeToBegin = -1;
        entering = false;
        exiting = false;
        transform.rotation = initialRotation;
        changeStatus(STATE.GAME);
        ResetAllTriggers();
        anim.SetTrigger("run");
        FallBack();
    }

    /// <summary>
    /// Full reset for a new run: clears the buffer, returns to the start pose and goes to READY,
    /// which hides the model. initialFirstAcum is also cleared, so AcumPlusPlus fires again.
    /// </summary>
    public void init()
    {
        anim.ResetTrigger("tackle");
        anim.ResetTrigger("gottcha");
        initialFirstAcum = false;
        fx_fum.Clear();
        fx_splash.Clear();
        fx_fum.Stop();
        fx_splash.Stop();
        timeToEnableRenderer = -1;
        timeToPlayerShouldMove = -1;
        timeToBegin = -1;
        for (int i = 0; i < bufferSize; i++)
        {
            buffer[i] = -5;
        }
        nFrame = 0;
        yTarget = 0;
        entering = false;
        exiting = false;
        transform.position = initialPosition;
        transform.rotation = initialRotation;
        zOffset = initialOffsetZ;
        changeStatus(STATE.READY);
    }

    void LateUpdate()
    {
        pos = transform.position;
        // During the power shoot animation the animator is frozen and the position is left as it
        // is, because returning here skips the final write.
        if (GlobalData.status == PlayerController.STATE.ANIMATING_POWER_SHOOT)
        {
            anim.speed = 0;
            return;
        }
        if (GlobalData.status == PlayerController.STATE.DIE)
        {
            if (!myRenderer.enabled)
            {
                SetRenderer(true);
            }
            anim.speed = 1;
            Vector3 posPlayer =GlobalData.player.transform.position + GlobalData.cc.center;
            RaycastHit hit;
            // Casts down from one unit above the pursuer, so the target uses the ground height
            // under the pursuer instead of the player's center height.
            if (Physics.Raycast(transform.position + Vector3.up, -Vector3.up, out hit, float.PositiveInfinity, -1793))
            {
                posPlayer.y = hit.point.y;
            }
            posPlayer.z -= zOffsetWhenDie;
            posPlayer.x += xOffsetWhenDie;
            // Moves five times deltaTime of the remaining distance each frame. GOTTCHA is entered
            // once within 0.1 units; after that only the rotation keeps easing toward
            // desiredRotation.
            pos = Vector3.Lerp(pos, posPlayer, Time.deltaTime * 5f);
            if (status != STATE.GOTTCHA && Vector3.Distance(pos, posPlayer) <= 0.1f)
            {
                changeStatus(STATE.GOTTCHA);
            }
            else if (status == STATE.GOTTCHA)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, desiredRotation, Time.deltaTime * 10f); 
            }
        }
        else
        {
            anim.speed = 1;
            switch (status)
            {
                case STATE.READY:
                    break;
                case STATE.FALL:
                    // The intro timers only fire while the player controller is READY, and each is
                    // set to -1 after firing so it runs once.
                    if (GlobalData.pc.status == PlayerController.STATE.READY)
                    {
                        if (Time.time >= timeToEnableRenderer && timeToEnableRenderer > 0 && status == STATE.FALL)
                        {
                            timeToEnableRenderer = -1;
                            SetRenderer(true);
                        }
                        if (Time.time >= timeToPlayerShouldMove && timeToPlayerShouldMove > 0 && status == STATE.FALL)
                        {
                            timeToPlayerShouldMove = -1;
                            GlobalData.player.transform.position = transform.position + Vector3.forward * 2.2f;
                            GlobalData.ac.SetTrigger("startrun");

                        }
                        if (Time.time >= timeToBegin && timeToBegin > 0)
                        {
                            timeToBegin = -1;
                            GlobalData.cam.EndCameraIntro();
                            changeStatus(STATE.GAME);
                        }
                    }
                    break;
                case STATE.GAME:
                    updateGameStatus();
                    break;
                case STATE.GOTTCHA:

                    break;
            }
        }
        transform.position = pos;
    }

    public void setAnimSpeed(float value)
    {
        anim.speed = value;
    }


    public Animator getAnimator()
    {
        return anim;
    }

    public void changeStatus(STATE newStatus)
    {
        status = newStatus;
        switch (status)
        {
            case STATE.READY:
                myRenderer.enabled = false;
                anim.Play("run");
                break;
            case STATE.FALL:
                GlobalData.audioManager.PlayOnceDelayed("grito_perseguidor_5", 0.7f, 1f);
                anim.Play("fall");
                fx_fum.Play();
                // Measured from the start of FALL: the model is shown after 0.08 s, the player is
                // placed 2.2 units ahead after 2.8 s, and GAME begins after 3.1 s.
                timeToEnableRenderer = Time.time + 0.08f;
                timeToPlayerShouldMove = Time.time + 2.8f;
                timeToBegin = Time.time + 3.1f;
                break;
            case STATE.GAME:
                // updateGameStatus calls AcumPlusPlus once, 0.6 s after GAME begins.
                timeInitialAcum = Time.time + 0.6f;
                
                break;
            case STATE.GOTTCHA:
                ResetAllTriggers();
                SetRenderer(true);
                // Skips the trigger if the gottcha state is already playing, so that state is not
                // restarted.
                if(!anim.GetCurrentAnimatorStateInfo(0).IsName("gottcha"))
                {
                  anim.SetTrigger("gottcha"); 
                }
                break;
        }
    }

    public STATE getStatus()
    {
        return status;
    }

    void ResetAllTriggers()
    {
        anim.ResetTrigger("run");
        anim.ResetTrigger("tackle");
        anim.ResetTrigger("fall");
        anim.ResetTrigger("jump");
        anim.ResetTrigger("gottcha"); 
    }

    void updateGameStatus()
    {
        buffer[nFrame] = GlobalData.player.transform.position.y;
        if (Time.time >= timeInitialAcum && !initialFirstAcum)
        {
            if (GlobalData.colc != null)
            {
                GlobalData.colc.AcumPlusPlus();
            }
            initialFirstAcum = true;
        }
        if (entering)
        {
            // Entering closes the gap until zOffset reaches -1.8. Exiting widens it back to
            // initialOffsetZ and then hides the model.
            zOffset += enteringSpeed * Time.deltaTime;
            if (zOffset >= -1.8f)
            {
                zOffset = -1.8f;
                entering = false;
            }
        }
        else if (exiting)
        {
            zOffset -= exitingSpeed * Time.deltaTime;
            if (zOffset <= initialOffsetZ)
            {
                zOffset = initialOffsetZ;
                exiting = false;
                myRenderer.enabled = false;
            }
        }

        pos.z = GlobalData.player.transform.position.z + zOffset;
        pos.x = Mathf.Lerp(pos.x,GlobalData.player.transform.position.x, Time.deltaTime * XDamping);

        // Seconds the pursuer needs to reach where the player is now. For example, zOffset -1.8 at
        // speed 9 gives 0.2 s, which at a deltaTime of 1/60 is 12 frames back in the buffer.
        float bufferBack = -zOffset / GlobalData.pc.getMovementSpeed();
        // Guards the division by deltaTime below. The frame ends here without advancing nFrame.
        if (Time.deltaTime == 0)
        {
            return;
        }
        int secondsToIndex = Mathf.FloorToInt(bufferBack / Time.deltaTime);
        int newIndex = nFrame - secondsToIndex;
        // Wraps negative indices around the ring. An offset larger than the buffer still leaves
        // the index out of range, and the bounds check below then keeps the old yTarget.
        if (newIndex < 0)
        {
            newIndex = bufferSize + newIndex;
        }
        if (newIndex >= 0 && newIndex < bufferSize && buffer[newIndex] > -2)
        {
            yTarget = buffer[newIndex];
        }

        pos.y = Mathf.Lerp(pos.y, yTarget, Time.deltaTime * YDamping);

        nFrame++;
        if (nFrame == bufferSize)
        {
            nFrame = 0;
        }

        // Mirrors the player's tackle and jump animations, setting each trigger only when this
        // animator is not already in that state.
        if (GlobalData.ac.isCurrentAnimation("tackle"))
        {
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("tackle"))
            {
                anim.SetTrigger("tackle");
            }
        }
        if (GlobalData.ac.isCurrentAnimation("jump"))
        {
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("jump"))
            {
                anim.SetTrigger("jump");
            }
        }

    }

    void onTackleMid()//called by animation event
    {
       
    }

    void onTackleFinished()//called by animation event
    {
        
    }

    /// <summary>
    /// Shows the model and starts closing the gap, cancelling any retreat in progress.
    /// </summary>
    public void MakeEntrance()
    {
        myRenderer.enabled = true;
        exiting = false;
        entering = true;
    }

    void OnJumpEnded()
    {
        
    }

    void OnPursuerAudioFall()
    {
        GlobalData.audioManager.PlayOnce("salto_caida_perseguidor_intro", 1f);

    }

    void OnSplash()
    {
        fx_splash.Play();
    }

    public void SetRenderer(bool value)
    {
        myRenderer.enabled = value;
    }

    public void FallBack()
    {
        entering = false;
        exiting = true;
    }
}
