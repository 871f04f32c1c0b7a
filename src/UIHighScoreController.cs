/*
 * Drives the high-score screen. Reset starts the runner animation slowly and fills the score and
 * coin labels. Update spins the flare, speeds the animation up and moves to the stats screen on a
 * tap. The share button posts a Facebook feed, logging in first when needed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHighScoreController : UIPanelGeneric {

	public AnimController ac;
	public CharacterCustomizer customizer;
	public UILabel labelScore;
	public UILabel labelCoinsRun;
	public UISprite spriteFlare;

	float animSpeed;

	public override void Reset()
	{
		ac.SetAnimation("run");
		animSpeed = 0.25f;
		ac.setSpeed(animSpeed);
		labelScore.text = LocaleManager.formatNumber(GlobalData.score);
		labelCoinsRun.text = LocaleManager.formatNumber(GlobalData.coins);
	}

	void Update()
	{
		if (GlobalData.ui.getState() != UI.STATE.HIGH_SCORE)
			return;

		//rotate flare
		spriteFlare.transform.Rotate(0, 0, 70.0f * Time.deltaTime, Space.Self);

		InputManager.INPUT input = InputManager.getInputNoList();
		if (input == InputManager.INPUT.TAP) {
			UIStatsController.fromGame = true;
			GlobalData.ui.SetState(UI.STATE.STATS, 0, 0, 0);//high score to game doesn't support tweening, so cross fade
		}

		// Speed climbs 0.1 per second and is capped at 1, so from 0.25 it reaches full speed after
		// 7.5 s.
		animSpeed += 0.1f * Time.deltaTime;
		animSpeed = Mathf.Clamp(animSpeed, 0.0f, 1.0f);
		ac.setSpeed(animSpeed);
	}

	public void ButtonShareClicked()
	{
		if (FacebookCore.GetInstance().isLoggedIn()) {
			MakeFeed();
		}
		else {

			// After a successful login, the high score is sent with 0 and
			// GlobalData.GetMaxGKDefeated() with 1, and then the feed is posted. A failed login
			// does nothing.
			FacebookCore.GetInstance().Login("user_friends", delegate(bool result) {
				
				if (result) {
					CloudScore.GetInstance().SendScore(GlobalData.highScore, 0, null);
					int gkDefeated = GlobalData.GetMaxGKDefeated();
					CloudScore.GetInstance().SendScore(gkDefeated, 1, null);
				
					MakeFeed();
				}
				
				return;
				
			});

		}
	}

	void MakeFeed()
	{
		FB.Feed (string.Empty,
		         "http://apps.facebook.com/" + FB.AppId + "/?challenge_brag=" + (FB.IsLoggedIn ? FB.UserId : "guest"), //link
		         LocaleManager.getLiteral("check_this_game"), //linkName
		         "Striker Soccer Runner",
		         LocaleManager.getLiteral("i_scored_n_points", "n", labelScore.text),
		         "https://fbcdn-photos-h-a.akamaihd.net/hphotos-ak-xpf1/t39.2081-0/p128x128/10333101_797673660266906_224554830_n.png",
		         string.Empty,
		         string.Empty,
		         string.Empty, 
		         string.Empty, 
		         null, 
		         this.OnFeedDelegate);
	}

	/// <summary>
	/// Errors, and responses that fail to parse or contain "cancelled", are ignored. Only a
	/// response with an "id" awards 100 coins and switches to the stats screen.
	/// </summary>
	private void OnFeedDelegate(FBResult result)
	{
		if (result.Error != null)
		{
			return;
		}
		
		bool success = false;
		var dict = (Dictionary<string, object>)JsonParser.JsonDecode(result.Text, out success);
		
		if (success)
		{
			if (dict.ContainsKey("cancelled"))
			{
				//feed cancelled
				return;
			}
			
			if (dict.ContainsKey("id"))
			{
				GlobalData.AwardCoins(100);
				
				//Return to stats
				UIStatsController.fromGame = true;
				GlobalData.ui.SetState(UI.STATE.STATS, 0, 0, 0);//high score to game doesn't support tweening, so cross fade
			}
		}
		
	}

}
