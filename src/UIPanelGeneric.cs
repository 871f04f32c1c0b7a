/*
 * Base for panels that fade in and out. Show and Hide tween myPanel's alpha through iTween and
 * call virtual hooks that subclasses override, once before the fade and again when it completes.
 */
using UnityEngine;

public class UIPanelGeneric : MonoBehaviour
{
    public UIPanel myPanel;

    public bool visible = true;

    /// <summary>
    /// Set by Show; when true, the main camera is switched off once the fade-in ends.
    /// </summary>
    private bool MainCameraShouldDisable = false;

    virtual public void Reset()
    {
    }

	virtual public void OnCompleteShow()
	{
	}

    virtual public void OnIsGoingToShow()
    {
    }

    virtual public void OnIsGoingToHide()
    {
    }

	virtual public void OnCompleteHide()
	{
	}

	//State's panels functions -----------------------------

    public void Show(float time,bool _mainCamShouldDisable = false)
	{
        // The visible flag only changes when a fade finishes, so Show called during a fade-out
        // still returns here.
        if (visible) return;
        MainCameraShouldDisable = _mainCamShouldDisable;
        NGUITools.SetActiveChildren(gameObject,true);
   
        OnIsGoingToShow();
		iTween.ValueTo(this.myPanel.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "onupdatetarget", this.gameObject, "onupdate", "OnUpdateValueToShow", "oncompletetarget", this.gameObject, "oncomplete", "ActivateChildren"));
	}

    public void Hide(float time)
	{
        if (!visible) return;
        OnIsGoingToHide();
        iTween.ValueTo(this.myPanel.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", time, "onupdatetarget", this.gameObject, "onupdate", "OnUpdateValueToShow", "oncompletetarget", this.gameObject, "oncomplete", "DeactivateChildren"));
	}

    void ActivateChildren()
    {
        OnCompleteShow();
        // Every completed show sets the camera, so it is re-enabled unless this show asked to
        // disable it.
        if (MainCameraShouldDisable)
            GlobalData.camera.enabled = false;
        else
            GlobalData.camera.enabled = true;
        visible = true;
    }

    void DeactivateChildren()
    {
        OnCompleteHide();
        NGUITools.SetActiveChildren(gameObject, false);
        visible = false;
    }

    void OnUpdateValueToShow(float newValue)
    {
        myPanel.alpha = newValue;
    }
}
