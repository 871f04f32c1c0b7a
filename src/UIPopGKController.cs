/*
 * Animates the goalkeeper popup. Initialize caches the sprite and positions, and it must run
 * before the other calls. Show and Hide slide the popup between its original position and an
 * off-screen one, and Update marks the slide done once its time has passed. SetStatus starts timed
 * sequences through Invoke. One shows the next keeper's face and a label that later turns into the
 * keeper's number and name. The other shows a defeated message that fades out and is followed by
 * the next keeper.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopGKController : MonoBehaviour
{

    public enum STATE
    {
        INITIAL_GAME,
        JUST_BEAT_GK,
        UNKNOWN
    }

    private STATE status = STATE.UNKNOWN;

    private UISprite m_sWindow;
    private bool m_bVisible;
    private bool animating = false;
    /// <summary>
    /// Time.time at which the current slide ends; -1 when idle.
    /// </summary>
    private float timeEndAnim = -1.0f;
    private Vector3 m_v3OriginalPos;
    private Vector3 m_v3HiddenPos;
    /// <summary>
    /// Set by Show and Hide; 's' or 'h' tells OnTweenCompleted which visibility to record.
    /// </summary>
    private char action;




    public void OnTweenCompleted()
    {
        if (action == 's')
        {
            m_bVisible = true;
        }
        if (action == 'h')
        {
            m_bVisible = false;
        }
        animating = false;
        timeEndAnim = -1.0f;
    }

    void Update()
    {
        // Once timeEndAnim is back at -1, this test passes every frame and re-applies the last
        // action's visibility.
        if (Time.time >= timeEndAnim)
        {
            OnTweenCompleted();
        }
    }

    public void Initialize()
    {
        status = STATE.UNKNOWN;
        animating = false;
        m_sWindow = this.gameObject.GetComponent<UISprite>();
        m_v3OriginalPos = m_sWindow.transform.localPosition;
        // The hidden position is the width plus 25 units to the right; for example, width 200 puts
        // it 225 units right.
        float fOffset = 20.0f + m_sWindow.width + 5.0f;
        m_v3HiddenPos = m_v3OriginalPos + Vector3.right * fOffset;
        m_bVisible = false;

        mySprite = this.gameObject.GetComponent<UISprite>();
        // Clears the anchor target so the anchor no longer drives the position.
        mySprite.rightAnchor.target = null;
        originalPos = this.transform.localPosition;
    }

    public UISprite face;
    public UILabel text;

    public ObjectShake shake;

    void Shake()
    {
        shake.Shake();
    }

    void ShowName()
    {
        CancelInvoke("ShowName");
        // Tells OnFinishTextAlpha to swap in the keeper's name when this fade-out ends.
        dissapearingText = true;
        TweenAlpha tA = TweenAlpha.Begin(text.gameObject, 0.2f, 0.0f);
        tA.onFinished = null;
        // Replaces any earlier callbacks so only OnFinishTextAlpha runs when the fade ends.
        tA.onFinished = new List<EventDelegate>(1);
        tA.onFinished.Add(new EventDelegate(this, "OnFinishTextAlpha"));

    }

    void HideEverything()
    {
        TweenAlpha.Begin(text.gameObject, 0.4f, 0.0f);
        TweenAlpha.Begin(mySprite.gameObject, 0.4f, 0.0f);
        TweenAlpha.Begin(face.gameObject, 0.4f, 0.0f);
    }

    public void SetStatus(STATE newStatus)
    {
        // Cancels pending steps from an earlier status so they can't run over the new one.
        CancelInvoke("ShowName");
        CancelInvoke("ShowNewGK");
        CancelInvoke("HideEverything");
        transform.localPosition = originalPos;
        status = newStatus;

        switch (status)
        {
            case STATE.INITIAL_GAME:
                mySprite.alpha = 1.0f;
                text.alpha = 1.0f;
                face.alpha = 1.0f;
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // The face sprite uses the penalty number padded to two digits; for example, 7
                // gives foto_portero_07.
                face.spriteName = "foto_portero_" + GlobalData.penaltyNum.ToString("00");
                text.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                text.text = LocaleManager.getLiteral("NEXT_GK");
                Invoke("ShowName", 5.0f);
                break;


            case STATE.JUST_BEAT_GK:
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                text.text = LocaleManager.getLiteral("DEFEATED");
                text.transform.localScale = new Vector3(4.0f, 4.0f, 1.0f);
                TweenScale.Begin(text.gameObject, 0.25f, new Vector3(1.0f, 1.0f, 1.0f));
                GlobalData.audioManager.PlayOnceDelayed("porter_defeated", 0.25f);
                // Sequence: a shake at 0.25 s alongside the sound, a fade-out at 3 s and the next
                // keeper at 4 s.
                Invoke("Shake", 0.25f);
                Invoke("ShowNewGK", 4.0f);
                Invoke("HideEverything", 3.0f);
                break;
        }
    }

    void ShowNewGK()
    {
        CancelInvoke("ShowNewGK");
        mySprite.alpha = 0.0f;
        text.alpha = 0.0f;
        face.alpha = 0.0f;
        face.spriteName = "foto_portero_" + GlobalData.penaltyNum.ToString("00");
        // Starts at four times its size and transparent, then zooms and fades in over 0.2 s.
        face.transform.localScale = new Vector3(4.0f, 4.0f, 1.0f);
        text.text = LocaleManager.getLiteral("NEXT_GK");
        text.transform.localScale = new Vector3(4.0f, 4.0f, 1.0f);
        transform.localScale = new Vector3(4.0f, 4.0f, 1.0f);

        TweenScale.Begin(this.gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
        TweenScale.Begin(face.gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
        TweenScale.Begin(text.gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
        TweenAlpha.Begin(this.gameObject, 0.2f, 1.0f);
        TweenAlpha.Begin(face.gameObject, 0.2f, 1.0f);
        TweenAlpha.Begin(text.gameObject, 0.2f, 1.0f);

        GlobalData.audioManager.PlayOnceDelayed("porter_nou", 0.2f);

        Invoke("ShowName", 5.0f);
    }

    void OnFinishTextAlpha()
    {
        if (text.gameObject.GetComponent<TweenAlpha>() != null)
        {
            // Removes the tween at once, so the fade-in below gets a fresh component without this
            // callback and doesn't call this method again.
            DestroyImmediate(text.gameObject.GetComponent<TweenAlpha>());
        }

        if (dissapearingText)
        {
            // For example, penalty number 3 shows "3. " followed by the keeper's short name.
            text.text = GlobalData.penaltyNum + ". " + GlobalData.GetGKNameShort(GlobalData.penaltyNum);
            TweenAlpha.Begin(text.gameObject, 0.2f, 1.0f);
        }
         
    }

    public void Show(float time = 0.2f)
    {
        action = 's';
        animating = true;
        TweenPosition.Begin(this.gameObject, time, m_v3OriginalPos);
        timeEndAnim = Time.time + time;
    }

    public void Hide(float time = 0.2f)
    {
        action = 'h';
        animating = true;
        TweenPosition.Begin(this.gameObject, time, m_v3HiddenPos);
        timeEndAnim = Time.time + time;
    }

    private UISprite mySprite;
    private Vector3 originalPos;
    private bool dissapearingText = false;

    public bool GetVisible()
    {
        return m_bVisible;
    }
    public bool GetIsAnimating()
    {
        return animating;
    }





}
