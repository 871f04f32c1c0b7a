/*
 * Runs the goal screen shown after a round. Start caches star positions, tween components and
 * label centres, and Reset puts the stars back and stops all particles. StartAnim fades in the
 * background, goal image, star slots and score, then starts a timed Invoke chain. ShowStars
 * reveals each star earned in GlobalData.penaltyStars, and with three stars on certain penalty
 * counts it hands over to StartCupAnim and ShowCup. Start must have run before Reset or StartAnim,
 * which use the cached components.
 */
using UnityEngine;

public class UIGoalController : MonoBehaviour {

	public UISprite texGoal;

	public UISprite sBG;
	public UISprite spriteCup;
	public UISprite bgBlue;
	public UILabel labelBonus;
	public UILabel labelScore;
	public ParticleSystem[] fxStars;
	public ParticleSystem fxCup;
	public UILabel labelNumCups;
	public UISprite star1;
	public UISprite star2;
	public UISprite star3;
	public UISprite star1bg;
	public UISprite star2bg;
	public UISprite star3bg;
	Vector3 star1InitialPos;
	Vector3 star2InitialPos;
	Vector3 star3InitialPos;

	Vector3 vInitialBonusPosition;
	Vector3 vInitialScorePosition;
	Vector3 vCenterBonusPosition;
	Vector3 vCenterScorePosition;

	Vector3 vHiddenPosGoal;

	UIPanel myPanel;
	Vector3 vCenteredPosGoal;

	int currentStar;
	/// <summary>
	/// Score that the second and third stars each add, fixed once per StartAnim.
	/// </summary>
	int incrementPerStar;

	/// <summary>
	/// Integer value currently shown in labelScore, so the label is rewritten only when that value
	/// changes.
	/// </summary>
	int currentScoreBonus;

	TweenAlpha twStar1Bg;
	TweenAlpha twStar2Bg;
	TweenAlpha twStar3Bg;

	TweenAlpha twStar1;
	TweenAlpha twStar2;
	TweenAlpha twStar3;

	TweenScale twScaleStar1;
	TweenScale twScaleStar2;
	TweenScale twScaleStar3;

	void Start()
	{
		myPanel = GetComponent<UIPanel>();
		vCenteredPosGoal = texGoal.transform.localPosition;

		star1InitialPos = star1.transform.localPosition;
		star2InitialPos = star2.transform.localPosition;
		star3InitialPos = star3.transform.localPosition;

		twStar1Bg = star1bg.gameObject.GetComponent<TweenAlpha>();
		twStar2Bg = star2bg.gameObject.GetComponent<TweenAlpha>();
		twStar3Bg = star3bg.gameObject.GetComponent<TweenAlpha>();

		twStar1 = star1.gameObject.GetComponent<TweenAlpha>();
		twStar2 = star2.gameObject.GetComponent<TweenAlpha>();
		twStar3 = star3.gameObject.GetComponent<TweenAlpha>();

		twScaleStar1 = star1.gameObject.GetComponent<TweenScale>();
		twScaleStar2 = star2.gameObject.GetComponent<TweenScale>();
		twScaleStar3 = star3.gameObject.GetComponent<TweenScale>();

		vCenterBonusPosition = labelBonus.transform.localPosition;
		vCenterScorePosition = labelScore.transform.localPosition;
	}

	/// <summary>
	/// Disables the panel so nothing draws until StartAnim enables it again.
	/// </summary>
	public void Reset()
	{
		star1.transform.localPosition = star1InitialPos;
		star2.transform.localPosition = star2InitialPos;
		star3.transform.localPosition = star3InitialPos;

		fxCup.Clear();
		fxCup.Stop();

		myPanel.enabled = false;
		for (int i=0; i<fxStars.Length; ++i) {
			fxStars[i].Clear();
			fxStars[i].Stop();
		}
	}

	public void StartAnim()
	{
		labelNumCups.text = string.Empty;
		myPanel.enabled = true;

		spriteCup.enabled = false;
		bgBlue.enabled = true;
		bgBlue.alpha = 0.0f;
		labelScore.alpha = 0.0f;
		labelBonus.alpha = 0.0f;

		star1bg.enabled = true;
		star1bg.alpha = 0.0f;
		star2bg.enabled = true;
		star2bg.alpha = 0.0f;
		star3bg.enabled = true;
		star3bg.alpha = 0.0f;

		star1.enabled = false;
		star2.enabled = false;
		star3.enabled = false;

		sBG.alpha = 0.0f;
		TweenAlpha.Begin(sBG.gameObject, 0.15f, 1f);
		// The goal image is sized to 70% of the background, floored: a 600-wide background gives
		// 420.
		texGoal.width = Mathf.FloorToInt(sBG.width * 0.7f);
		// Offset by one panel width plus the image width plus 2 to the right; with panel 800 and
		// image 420 that is 1222.
		vHiddenPosGoal = vCenteredPosGoal + Vector3.right * (myPanel.width + texGoal.width + 2);

		texGoal.alpha = 0.0f;
		TweenAlpha.Begin(texGoal.gameObject, 0.2f, 1f);

		texGoal.gameObject.GetComponent<TweenScale>().ResetToBeginning();
		texGoal.gameObject.GetComponent<TweenScale>().PlayForward();

		currentStar = 1;

		vInitialBonusPosition = vCenterBonusPosition - Vector3.right * (myPanel.width + labelBonus.width + 2);
		vInitialScorePosition = vCenterScorePosition + Vector3.right * (myPanel.width + labelScore.width + 2);

		twStar1Bg.ResetToBeginning();
		twStar1Bg.PlayForward();
		twStar2Bg.ResetToBeginning();
		twStar2Bg.PlayForward();
		twStar3Bg.ResetToBeginning();
		twStar3Bg.PlayForward();
		
		labelScore.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
		labelScore.gameObject.GetComponent<TweenAlpha>().PlayForward();
		
		labelBonus.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
		labelBonus.gameObject.GetComponent<TweenAlpha>().PlayForward();
		
		bgBlue.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
		bgBlue.gameObject.GetComponent<TweenAlpha>().PlayForward();

		// The increment is 5% of fakeScore taken before the boost below. With fakeScore 1000 and
		// three stars the increment is 50 while fakeScore becomes 1100, and one star leaves
		// fakeScore unchanged.
		incrementPerStar = (int)System.Math.Floor(GlobalData.fakeScore * 0.05);
		if (GlobalData.penaltyStars == 2) {
			GlobalData.fakeScore *= 1.05f;
		} else if (GlobalData.penaltyStars == 3) {
			GlobalData.fakeScore *= 1.1f;
		}

		currentScoreBonus = 0;
		labelScore.text = "0";
		labelScore.UpdateNGUIText();//force text update

		Invoke("ShowStars", 1.1f);
	}

	/// <summary>
	/// Each call cancels every pending Invoke on this component, shows the star numbered
	/// currentStar if it was earned, and schedules itself again. With two stars the calls run at
	/// 1.1 s, 1.7 s and 2.3 s, and the last call finds currentStar 3 above the count and does
	/// nothing more.
	/// </summary>
	void ShowStars()
	{
		CancelInvoke();
		if (currentStar <= GlobalData.penaltyStars) {
			if (currentStar == 1) {
				star1.enabled = true;
				twStar1.ResetToBeginning();
				twStar1.PlayForward();
				twScaleStar1.ResetToBeginning();
				twScaleStar1.PlayForward();
				Invoke("ShowStars", 0.6f);
			}
			if (currentStar == 2) {
				star2.enabled = true;
				twStar2.ResetToBeginning();
				twStar2.PlayForward();
				twScaleStar2.ResetToBeginning();
				twScaleStar2.PlayForward();
				Invoke("ShowStars", 0.6f);
			}
			if (currentStar == 3) {
				star3.enabled = true;
				twStar3.ResetToBeginning();
				twStar3.PlayForward();
				twScaleStar3.ResetToBeginning();
				twScaleStar3.PlayForward();
				Invoke("ShowStars", 0.5f);
			}
			++currentStar;
		} else if (GlobalData.penaltyStars > 1 && GlobalData.penaltyStars == 3) {
			if (GlobalData.penaltyNum-1 == 3
			    || GlobalData.penaltyNum-1 == 7
			    || GlobalData.penaltyNum-1 == 11
			    || GlobalData.penaltyNum-1 == 15
			    || GlobalData.penaltyNum-1 == 19
			    || GlobalData.penaltyNum-1 == 20
			    || GlobalData.wgen.isInTutorial()) {
				Invoke("StartCupAnim", 0.96f);
			}
		}
	}

	/// <summary>
	/// Tweens from currentScoreBonus to currentScoreBonus plus increment over time seconds, and
	/// iTween passes the interpolated float to OnUpdateScoreBonus as it goes.
	/// </summary>
	void IncreaseScore(int increment, float time)
	{
		iTween.ValueTo(gameObject,
		               iTween.Hash("from", currentScoreBonus,
		            "to", currentScoreBonus + increment,
		            "time", time,
		            "onupdatetarget", gameObject,
		            "onupdate", "OnUpdateScoreBonus",
		            "oncompletetarget", gameObject,
		            "oncomplete", "OnIncreaseScoreComplete"));
	}

	void OnIncreaseScoreComplete()
	{
	}

	void OnUpdateScoreBonus(float value)
	{
		// Truncates the float, so 49.9 still shows 49.
		int param = (int)value;
		if (currentScoreBonus == param)
			return;
		
		currentScoreBonus = param;
		
		labelScore.text = LocaleManager.formatNumber(param);
	}

	/// <summary>
	/// Hides every star and star slot so the cup takes their place, and shows the cup 0.5 s later.
	/// </summary>
	void StartCupAnim()
	{
		fxCup.Play();
		star1bg.enabled = false;
		star2bg.enabled = false;
		star3bg.enabled = false;
		star1.enabled = false;
		star2.enabled = false;
		star3.enabled = false;
		Invoke("ShowCup", 0.5f);
		GlobalData.audioManager.PlayOnce("copa", 1.0f);
	}

	void ShowCup()
	{
		CancelInvoke("ShowCup");
		// The count text is set only for the listed values; for any other value it keeps the empty
		// text set by StartAnim.
		if (GlobalData.wgen.isInTutorial()) {
			labelNumCups.text = string.Empty;
		} else if (GlobalData.penaltyNum-1 == 3) {
			labelNumCups.text = string.Empty;
		} else if (GlobalData.penaltyNum-1 == 7) {
			labelNumCups.text = "x2";
		} else if (GlobalData.penaltyNum-1 == 11) {
			labelNumCups.text = "x3";
		} else if (GlobalData.penaltyNum-1 == 15) {
			labelNumCups.text = "x4";
		} else if (GlobalData.penaltyNum-1 == 19) {
			labelNumCups.text = "x5";
		} else if (GlobalData.penaltyNum-1 == 20) {
			labelNumCups.text = string.Empty;
		}
		spriteCup.enabled = true;
		spriteCup.alpha = 0.0f;
		TweenAlpha.Begin(spriteCup.gameObject, 0.25f, 1f);
	}

	public void OnStar1Finished()
	{
		GlobalData.audioManager.PlayOnce("estrelles", 1.0f);
		fxStars[0].Play();
	}

	/// <summary>
	/// The first star only plays effects, while the second and third each add incrementPerStar over
	/// 0.1 s. As a result, two stars show one increment and three stars show two.
	/// </summary>
	public void OnStar2Finished()
	{
		GlobalData.audioManager.PlayOnce("estrelles", 1.0f);
		fxStars[1].Play();
		IncreaseScore(incrementPerStar, 0.1f);
	}

	public void OnStar3Finished()
	{
		GlobalData.audioManager.PlayOnce("estrelles", 1.0f);
		fxStars[2].Play();
		IncreaseScore(incrementPerStar, 0.1f);
	}

	void FadeGoal()
	{
	}

}
