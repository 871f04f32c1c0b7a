/*
 * Shows one on-screen prompt during play, either an animated swipe arrow or a tap hint, and
 * records which one in a single character so incoming input can be matched against it.
 * ShowSwipeGUI hides every prompt and then enables the one for the requested input, coloured for
 * tutorial or penalty use. shouldMoveTutorial reports whether an input matches the prompt now
 * shown, and RemoveSwipeGUI, also called by Reset, hides everything and sets the character back to
 * a space.
 */
using UnityEngine;

public class UISwipeController : UIPanelGeneric
{
    public UISprite spriteLeft;
    public UISprite spriteRight;
    public UISprite spriteUp;
    public UISprite spriteDown;

    public TweenPosition leftTween;
    public TweenPosition rightTween;
    public TweenPosition upTween;
    public TweenPosition downTween;

    public UILabel labelTap;

    public Color colorTutorialSwipe;
    public Color colorPenaltySwipe;

    public Color colorBgTutorialSwipe;
    public Color colorBgPenaltySwipe;

    /// <summary>
    /// Encodes the visible prompt: a space for none, &lt; &gt; v ^ for the four swipes, . for a tap
    /// and s for the shirt tap.
    /// </summary>
    private char currentAction;

    public override void Reset()
    {
        currentAction = ' ';

        RemoveSwipeGUI();
    }


    /// <summary>
    /// True while a prompt set by ShowSwipeGUI has not been removed.
    /// </summary>
    public bool isThereAction()
    {
        return currentAction != ' ';
    }

    /// <summary>
    /// Only the case bodies assign currentAction, so an INPUT value without a case hides every
    /// prompt and keeps the previous action.
    /// </summary>
    public void ShowSwipeGUI(InputManager.INPUT type, bool tutorial)
    {
        spriteLeft.gameObject.SetActive(false);
        spriteRight.gameObject.SetActive(false);
        spriteDown.gameObject.SetActive(false);
        spriteUp.gameObject.SetActive(false);
        labelTap.gameObject.SetActive(false);

        switch(type)
        {
            case InputManager.INPUT.SWIPE_LEFT:
                GlobalData.audioManager.PlayOnce("Fletxes_guia");
                // Swipe arrows use soft clipping on the panel; the tap cases switch clipping off
                // again.
                myPanel.clipping = UIDrawCall.Clipping.SoftClip;
                spriteLeft.gameObject.SetActive(true);
                // Resetting before Play restarts the slide from its start even if the tween
                // already ran or is still running.
                leftTween.ResetToBeginning();
                // The same arrow sprite takes one colour for tutorial prompts and another for
                // penalty prompts.
                spriteLeft.color = tutorial ? colorTutorialSwipe : colorPenaltySwipe;
                leftTween.Play();
                currentAction = '<';
                break;
            case InputManager.INPUT.SWIPE_RIGHT:
                GlobalData.audioManager.PlayOnce("Fletxes_guia");
                myPanel.clipping = UIDrawCall.Clipping.SoftClip;
                spriteRight.gameObject.SetActive(true);
                rightTween.ResetToBeginning();
                spriteRight.color = tutorial ? colorTutorialSwipe : colorPenaltySwipe;
                rightTween.Play();
                currentAction = '>';
                break;
            case InputManager.INPUT.SWIPE_DOWN:
                GlobalData.audioManager.PlayOnce("Fletxes_guia");
                myPanel.clipping = UIDrawCall.Clipping.SoftClip;
                spriteDown.gameObject.SetActive(true);
                downTween.ResetToBeginning();
                spriteDown.color = tutorial ? colorTutorialSwipe : colorPenaltySwipe;
                downTween.Play();
                currentAction = 'v';
                break;
            case InputManager.INPUT.SWIPE_UP:
                GlobalData.audioManager.PlayOnce("Fletxes_guia");
                myPanel.clipping = UIDrawCall.Clipping.SoftClip;
                spriteUp.gameObject.SetActive(true);
                upTween.ResetToBeginning();
                spriteUp.color = tutorial ? colorTutorialSwipe : colorPenaltySwipe;
                upTween.Play();
                currentAction = '^';
                break;
            case InputManager.INPUT.TAP:
                myPanel.clipping = UIDrawCall.Clipping.None;
                labelTap.gameObject.SetActive(true);
                labelTap.text =  LocaleManager.getLiteral("tap_info");
                currentAction = '.';
                break;
            case InputManager.INPUT.TAP_SHIRT:
                myPanel.clipping = UIDrawCall.Clipping.None;
                labelTap.gameObject.SetActive(true);
                labelTap.text = LocaleManager.getLiteral("use_shirt_info");
                currentAction = 's';
                break;
        }
    }

    /// <summary>
    /// Example: after ShowSwipeGUI(SWIPE_UP, ...) currentAction is ^, so SWIPE_UP returns true and
    /// every other input false; with no prompt shown every input returns false.
    /// </summary>
    public bool shouldMoveTutorial(InputManager.INPUT action)
    {
        switch (action)
        {
            case InputManager.INPUT.SWIPE_LEFT:
                return currentAction == '<';
            case InputManager.INPUT.SWIPE_RIGHT:
                return currentAction == '>';
            case InputManager.INPUT.SWIPE_DOWN:
                return currentAction == 'v';
            case InputManager.INPUT.SWIPE_UP:
                return currentAction == '^';
            case InputManager.INPUT.TAP:
                return currentAction == '.';
            case InputManager.INPUT.TAP_SHIRT:
                return currentAction == 's';
            default:
                return false;
        }
    }

    public void RemoveSwipeGUI()
    {
        currentAction = ' ';

        spriteLeft.gameObject.SetActive(false);
        spriteRight.gameObject.SetActive(false);
        spriteDown.gameObject.SetActive(false);
        spriteUp.gameObject.SetActive(false);
        labelTap.gameObject.SetActive(false);
    }
}
