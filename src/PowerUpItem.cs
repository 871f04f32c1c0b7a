/*
 * Places one pickup on the track from the PowerUp children beneath it and gives the player its
 * effect when they come close. The type is either fixed or drawn from a weighted random roll.
 * Start collects the children and calls initialize, which disables every child and resets only the
 * chosen one. Update checks the distance each frame; on a hit, PickUp hides the visual and plays a
 * sound, and activatePowerUp writes the effect into GlobalData, updates missions and the UI, and
 * tracks an event. initialize can be called again to reroll the item.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpItem : MonoBehaviour {
    public enum TYPE { SHOOT_BALL, MAGNETIC, JUMP, X2_SCORE, X2_COINS, GOLDEN_BALL, RANDOM, UNKNOWN }
    public bool alwaysShow;
    /// <summary>
    /// RANDOM picks a type in initialize; any other value picks the first child of that type.
    /// </summary>
    public TYPE type = TYPE.RANDOM;
    private PowerUp[] powers;
    private bool isActive;
    private Transform playerTR;
    private PowerUp activePower;
    private TYPE activeType;
    private List<PowerUp> candidates;
    // Use this for initialization
	void Start () {
        candidates = new List<PowerUp>();
        activePower = null;
        powers = gameObject.GetComponentsInChildren<PowerUp>();
        playerTR = GlobalData.player.transform;
        initialize();
	}

    public void initialize()
    {
        isActive = true;

        if (type == TYPE.RANDOM)
        {
            for (int i = 0; i < powers.Length; i++)
            {
                powers[i].Disable();
            }
            activeType = TYPE.UNKNOWN;
            // Bands: up to 0.01 gives GOLDEN_BALL, above 0.02 to 0.14 gives X2_COINS, to 0.35
            // X2_SCORE, to 0.6 MAGNETIC, and to 0.85 JUMP. For example, a roll of 0.5 gives
            // MAGNETIC and 0.9 gives SHOOT_BALL.
            float prob = Random.Range(0f,1f);
            if (prob <= 0.01f)
            {
                activeType = TYPE.GOLDEN_BALL;
                // The first child with the GOLDEN_BALL type becomes the active visual; the other
                // children stay disabled from the loop above.
                for (int i = 0; i < powers.Length; i++)
                {
                    if (powers[i].type == TYPE.GOLDEN_BALL)
                    {
                        activePower = powers[i];
                        activePower.Reset();
                        break;
                    }
                }
            }
            else
            {
                // Rolls above 0.01 up to 0.02 match none of these bands and fall through to
                // SHOOT_BALL along with rolls above 0.85, so shoot gets about 16 percent of rolls.
                if (prob > 0.02f && prob <= 0.14f)
                {
                    activeType = TYPE.X2_COINS;
                }
                else if (prob > 0.14f && prob <= 0.35)
                {
                    activeType = TYPE.X2_SCORE;
                }
                else if (prob > 0.35f && prob <= 0.6f)
                {
                    activeType = TYPE.MAGNETIC;
                }
                else if (prob > 0.6f && prob <= 0.85f)
                {
                    activeType = TYPE.JUMP;
                }
                else
                {
                    activeType = TYPE.SHOOT_BALL;
                }
                // When the generator blocks powers, a shoot roll disables the item, so it shows and
                // grants nothing.
                if (activeType == TYPE.SHOOT_BALL && GlobalData.wgen.GetNoPowerUpFromNowOn())
                {
                    Disable();
                    return;
                }
                if (activeType != TYPE.UNKNOWN)
                {
                    for (int i = 0; i < powers.Length; i++)
                    {
                        if (powers[i].type == activeType)
                        {
                            activePower = powers[i];
                            activePower.Reset();
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // With a fixed type, every child is hidden first so that only the matching one is
            // shown by its Reset.
            for (int i = 0; i < powers.Length; i++)
            {
                powers[i].Disable();
            }
            for (int i = 0; i < powers.Length; i++)
            {
                if (powers[i].type == type)
                {
                    activeType = powers[i].type;
                    activePower = powers[i];
                    activePower.Reset();
                    break;
                }
            }
        }
    }

    void Update()
    {
        // Pickup uses a distance of at most one unit from the player's spine transform rather than
        // physics contact, and it is skipped while the player is in the power shoot state.
        if (isActive && GlobalData.status != PlayerController.STATE.POWER_UP_SHOOT)
        {
            if (Vector3.Distance(transform.position, GlobalData.spineTR.position) <= 1f)
            {
                // Passes the player's collider so that the Player tag check in processTrigger
                // decides whether the pickup counts.
                processTrigger(GlobalData.player.collider);
            }
        }
    }

    void processTrigger(Collider other)
    {
        if (other.tag == "Player")
        {
            if (isActive && GlobalData.status != PlayerController.STATE.POWER_UP_SHOOT)
            {
                PickUp();
                activatePowerUp();
            }
        }
    }

    /// <summary>
    /// Hides every child and clears both isActive and activePower, so Update and activatePowerUp do
    /// nothing until initialize runs again.
    /// </summary>
    public void Disable()
    {
        for (int i = 0; i < powers.Length; i++)
        {
            powers[i].Disable();
        }
        isActive = false;
        activePower = null;
    }

    public bool isEnabled()
    {
        return isActive;
    }

    public void PickUp()
    {
        // With no active power nothing happens and isActive stays true; activatePowerUp then also
        // returns early.
        if (activePower != null)
        {
            GlobalData.audioManager.PlayOnce("recoger_powerup", 1f);
            isActive = false;
            activePower.PickUp();
        }
    }

    public TYPE getActiveType()
    {
        return activeType;
    }

    void activatePowerUp()
    {
        if (activePower == null)
        {
            return;
        }
        // Golden balls count only toward their own mission, not the generic grab mission.
        if (activePower.type != TYPE.GOLDEN_BALL)
        {
            MissionControl.UpdateMission(MissionControl.MISSION_TYPE.GRAB_POWER, 1);
        }
        switch (activePower.type)
        {
            case TYPE.SHOOT_BALL:
				GlobalData.powerShootNormal=true;                
				GlobalData.pc.powerShootASAPS();
                MissionControl.UpdateMission(MissionControl.MISSION_TYPE.GRAB_SHOOT, 1);
                mobileIntegration.trackEvent("InGame Acciones", "PowerUps", "Acciones-PowerUps-SuperBola", 0L);
                break;
            case TYPE.MAGNETIC:
                GlobalData.powersActive[GlobalData.POWER_MAG] = 1;
                // Each timed power writes its duration from GetPowerDuration into its own
                // GlobalData timer and sets its powersActive slot to 1. Picking the same power up
                // again sets the timer back to the full duration.
                GlobalData.timeMagnet = GlobalData.GetPowerDuration(GlobalData.POWER_MAG);
                GlobalData.ui.uiGame.AddPowerGUI(UIPower.TYPE.PW_MAGNET, UIPower.STATUS.ACTIVE);
                MissionControl.UpdateMission(MissionControl.MISSION_TYPE.GRAB_MAGNET, 1);
                mobileIntegration.trackEvent("InGame Acciones", "PowerUps", "Acciones-PowerUps-Iman", 0L);
                break;
            case TYPE.JUMP:
                GlobalData.powersActive[GlobalData.POWER_JUMP] = 1;
                GlobalData.timeJump = GlobalData.GetPowerDuration(GlobalData.POWER_JUMP);
                // Jump speed is raised to 14 directly on the player controller, alongside the
                // timer.
                GlobalData.pc._jumpSpeed = 14;
                GlobalData.ui.uiGame.AddPowerGUI(UIPower.TYPE.PW_JUMP, UIPower.STATUS.ACTIVE);
                GlobalData.TriggerEventJumpOn();
                MissionControl.UpdateMission(MissionControl.MISSION_TYPE.GRAB_BOOTS, 1);
                mobileIntegration.trackEvent("InGame Acciones", "PowerUps", "Acciones-PowerUps-Salto", 0L);
                break;
            case TYPE.X2_SCORE:
                // The multiplier animation plays only when double score was not already active, so
                // a second pickup only refreshes the timer.
                if (GlobalData.powersActive[GlobalData.POWER_2XSCORE] == 0)
                {
                    GlobalData.ui.uiGame.DoMultAnimation();
                }
                GlobalData.powersActive[GlobalData.POWER_2XSCORE] = 1;
                GlobalData.timeTimesTwoScore = GlobalData.GetPowerDuration(GlobalData.POWER_2XSCORE);
                GlobalData.ui.uiGame.AddPowerGUI(UIPower.TYPE.PW_2X_SCORE, UIPower.STATUS.ACTIVE);
                GlobalData.xMult = 2;
                // The score multiplier is recomputed as base plus offset, times two; for example,
                // base 1 and offset 1 give 4.
                GlobalData.scoreMult = (GlobalData.baseMult + GlobalData.offsetMult) * GlobalData.xMult; 
                MissionControl.UpdateMission(MissionControl.MISSION_TYPE.GRAB_2XSCORE, 1);
                mobileIntegration.trackEvent("InGame Acciones", "PowerUps", "Acciones-PowerUps-Puntuacion", 0L);
                break;
            case TYPE.X2_COINS:
                GlobalData.powersActive[GlobalData.POWER_2XCOIN] = 1;
                GlobalData.timeTimesTwoCoin = GlobalData.GetPowerDuration(GlobalData.POWER_2XCOIN);
                GlobalData.ui.uiGame.AddPowerGUI(UIPower.TYPE.PW_2X_COINS, UIPower.STATUS.ACTIVE);
                MissionControl.UpdateMission(MissionControl.MISSION_TYPE.GRAB_2XCOINS, 1);
                mobileIntegration.trackEvent("InGame Acciones", "PowerUps", "Acciones-PowerUps-Monedas", 0L);
                break;
            case TYPE.GOLDEN_BALL:
                MissionControl.UpdateMission(MissionControl.MISSION_TYPE.GRAB_GOLDEN_BALL, 1);
                GlobalData.goldenBalls++;
                // The first golden ball uses a singular message. Later counts fill the n
                // placeholder, so a count of 3 gives the obtained_n_gb text with n set to 3.
                string message = (GlobalData.goldenBalls == 1 ? LocaleManager.getLiteral("obtained_1_gb") : LocaleManager.getLiteral("obtained_n_gb", "n", GlobalData.goldenBalls.ToString()));
                GlobalData.ui.uiComon.ShowCustomPopUp(message);
                mobileIntegration.trackEvent("InGame Acciones", "PowerUps", "Acciones-PowerUps-BolaSorpresa", 0L);
                break;
        }
    }
}
