/*
 * Keeps the shirt button in step with the global shirt state. Refresh hides the button and its
 * children and disables its collider in three cases: no shirts left with none active or
 * recharging, a penalty, shot or death state, or a tutorial that does not offer the shirt.
 * Otherwise it shows the count and one of three looks: ready, active with an overlay fill, or
 * recharging with a blink. ShowEntrance restarts the entrance fade and scale, and EntranceFinished
 * hides the entrance sprite again.
 */
using UnityEngine;
public class UIShirtButton : MonoBehaviour {



    public TweenScale tweenScale;
    public TweenAlpha tweenAlpha;
    public UIButton button;

    public UISprite spriteBase;
    public UILabel labelNumber;
    public UISprite spriteOverlay;

    public TweenColor blinkTween;
    public UISprite blinkSprite;

    public TweenAlpha tAlphaEntrance;
    public TweenScale tScaleEntrance;
    public UISprite spriteEntrance;

    public TweenScale parentTweenScale;

    /// <summary>
    /// Records whether the recharge blink was started, so repeated Refresh calls start the tween
    /// only once. The hidden, ready and active branches clear it.
    /// </summary>
    bool blinking = false;




    public void Refresh()
    {

        if ((GlobalData.nSamarretes == 0 && !GlobalData.samarretaActive && !GlobalData.samarretaRecharging)
                || GlobalData.status == PlayerController.STATE.PENALTY
                || GlobalData.status == PlayerController.STATE.ANIMATING_PENALTY_SHOT
                || GlobalData.status == PlayerController.STATE.POWER_UP_SHOOT
                || GlobalData.status == PlayerController.STATE.DIE

         || (GlobalData.wgen.isInTutorial() && !GlobalData.shirtAvailableTutorial))
        {
            GetComponent<Collider>().enabled = false;
            spriteBase.enabled = false;
            NGUITools.SetActiveChildren(this.gameObject, false);
            blinking = false;
            return;
        }

        // Outside the tutorial, the parent's scale tween is reset to its start and left disabled.
        if(!GlobalData.wgen.isInTutorial())
        {
            parentTweenScale.enabled = true;
            parentTweenScale.ResetToBeginning();
            parentTweenScale.enabled = false;
        }
        GetComponent<Collider>().enabled = true;
        spriteBase.enabled = true;
        NGUITools.SetActiveChildren(this.gameObject, true);

        // Counts above 999 show as "+999".
        if (GlobalData.nSamarretes > 999)
        {
            labelNumber.text = "+999";
        }
        else
        {
            labelNumber.text = GlobalData.nSamarretes.ToString();
        }

        // A positive count makes the button ready only when no shirt is active or recharging; the
        // active and recharging branches take priority.
        if (!GlobalData.samarretaActive && !GlobalData.samarretaRecharging && GlobalData.nSamarretes > 0)
        {
            button.isEnabled = true;
            blinkTween.enabled = false;
            blinkSprite.enabled = false;
            blinking = false;
            spriteOverlay.fillAmount = 0;
        }
        else if (GlobalData.samarretaActive)
        {
            blinkTween.enabled = false;
            blinkSprite.enabled = false;
            blinking = false;
            button.isEnabled = false;
            spriteEntrance.enabled = false;
            // Example: with samarretaDuration 10 and timeSamarreta 4, the fill is 1 - 4/10 = 0.6.
            spriteOverlay.fillAmount = 1 - (GlobalData.timeSamarreta) / (GlobalData.samarretaDuration);
        }
        else if (GlobalData.samarretaRecharging)
        {
            blinkSprite.enabled = true;
            button.isEnabled = false;
            if (!blinking)
            {
                blinkTween.PlayForward();
                blinking = true;
            }
            spriteOverlay.fillAmount = 0;
        }
    }

    //Shot effect first time
    public void EntranceFinished ()
    {
        spriteEntrance.enabled = false;        
    }

    public void ShowEntrance()
    {
        spriteEntrance.enabled = true;
        tAlphaEntrance.ResetToBeginning();
        tScaleEntrance.ResetToBeginning();
        tAlphaEntrance.PlayForward();
        tScaleEntrance.PlayForward();

    }


}
