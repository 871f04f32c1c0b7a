/*
 * Shows the penalty countdown, the red and green timing bars and three progress stars.
 * BeginPenalty starts a 3-2-1 countdown that ends by switching the player to PENALTY. SetPercent
 * reveals a star each time the value passes one third, two thirds and full.
 */
using UnityEngine;

public class UIPenaltyView : UIPanelGeneric {

	public UISprite spriteSeparator;
	public UILabel labelTime;
	public UISprite redLeft,redRight;
	public UISprite leftBar;
	public UISprite rightBar;
    public UISprite star1;
    public UISprite star2;
    public UISprite star3;
	
	/// <summary>
	/// Fetched in Start, so BeginPenalty needs Start to have run first.
	/// </summary>
	private TweenScale twSTimer;

    private bool star1Visible = false;
    private bool star2Visible = false;
    private bool star3Visible = false;

	void Start() {
		twSTimer = labelTime.gameObject.GetComponent<TweenScale>();
	}

	public override void Reset() {
        // Cancels the countdown and clears the star flags before hiding the panel at once.
        CancelInvoke("TimerFunc");
		spriteSeparator.gameObject.SetActive (false);
        star1Visible = false;
        star2Visible = false;
        star3Visible = false;
		Hide (0.0f);
	}

	public void HideSpearator() {
		spriteSeparator.gameObject.SetActive (false);
	}

	void TimerFunc() {
		// The label text holds the countdown state: it is read back, lowered by one and written
		// again. With the 0.7 s repeat, it reaches 0 at about 2.1 s.
		int t = int.Parse (labelTime.text);
		t--;
		if (t == 0) {
			// Cancels every pending Invoke on this component, which stops the repeat.
			CancelInvoke();
			GlobalData.pc.changeStatus(PlayerController.STATE.PENALTY);
            labelTime.enabled = false;
		}
		labelTime.text = t.ToString ();
		twSTimer.ResetToBeginning();
		twSTimer.PlayForward();
	}

	void OnDisable() {
		// Stops the countdown if the panel is disabled mid-count.
		CancelInvoke ("TimerFunc");
	}

	public void BeginPenalty() {
		spriteSeparator.gameObject.SetActive (true);
		redLeft.enabled = false;
		redRight.enabled = false;
		labelTime.enabled = true;
		labelTime.text = "3";
		twSTimer.ResetToBeginning();
		twSTimer.PlayForward();
		InvokeRepeating ("TimerFunc",0.7f,0.7f);

        // Stars start hidden at 2.5 times their size, so ShowStar can shrink them to normal while
        // fading them in.
        TweenScale.Begin(star1.gameObject, 0.0f, Vector3.one*2.5f);
        TweenScale.Begin(star2.gameObject, 0.0f, Vector3.one * 2.5f);
        TweenScale.Begin(star3.gameObject, 0.0f, Vector3.one*2.5f);
        TweenAlpha.Begin(star1.gameObject, 0.0f, 0.0f);
        TweenAlpha.Begin(star2.gameObject, 0.0f, 0.0f);
        TweenAlpha.Begin(star3.gameObject, 0.0f, 0.0f);
        star1Visible = false;
        star2Visible = false;
        star3Visible = false;
	}

	public void HideGreenBar() {
		leftBar.enabled = false;
		rightBar.enabled = false;
	}

	public void ShowGreenBar() {
		leftBar.enabled = true;
		rightBar.enabled = true;
	}

	public void SetCirlceTime(double percent) {
		leftBar.fillAmount = (float)percent;
		rightBar.fillAmount = (float)percent;
	}

	public void ShowRed() {
		redLeft.enabled = true;
		redRight.enabled = true;
	}

	public void HideRed() {
		redLeft.enabled = false;
		redRight.enabled = false;
	}

    public void SetPercent(float percent)
    {
        percent = Mathf.Clamp(percent, 0.0f, 1.0f);

        // The flags stop each star from replaying; a jump straight to 0.7 shows stars 1 and 2 in
        // one call.
        if (percent >= 0.33f && !star1Visible)
        {
            ShowStar(1);
        }
        if (percent >= 0.66f && !star2Visible)
        {
            ShowStar(2);
        }
        if (percent >= 1.0f && !star3Visible)
        {
            ShowStar(3);
        }
    }

    void ShowStar(int n)
    {
        if (n == 1)
        {
            star1Visible = true;
            TweenScale.Begin(star1.gameObject, 0.2f, Vector3.one);
            TweenAlpha.Begin(star1.gameObject, 0.2f, 1.0f);
        }
        else if (n == 2)
        {
            star2Visible = true;
            TweenScale.Begin(star2.gameObject, 0.2f, Vector3.one);
            TweenAlpha.Begin(star2.gameObject, 0.2f, 1.0f);
        }
        else if (n == 3)
        {
            star3Visible = true;
            TweenScale.Begin(star3.gameObject, 0.2f, Vector3.one);
            TweenAlpha.Begin(star3.gameObject, 0.2f, 1.0f);
        }

    }
}
