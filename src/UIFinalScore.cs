/*
 * Sets up the end-of-run score window and its Facebook share button. Reset picks one of two
 * layouts: when logged in it shows the share button and compares the run with friends' scores,
 * showing either the best friend beaten or the player's own best; otherwise it shows a shorter
 * window with the player's best. A new high score adds the sparkle tweens and a sound. The share
 * button is either ready or shows a once-a-second countdown from UpdateTimer until the share delay
 * has passed, and a successful feed grants a golden ball and restarts the countdown.
 */
using UnityEngine;

public class UIFinalScore : MonoBehaviour {
	public UISprite spriteWindow;
	public UILabel labelScore;
	public UILabel labelCoins;
	public GameObject bg1;
	public GameObject bg2;
	public UIButton shareButton;
	public UILabel labelButton;

    public UITexture texFace;
    public UILabel labelBeatName;
    public UILabel labelBeatScore;
    public UILabel labelbg1Title;

    public UISprite spriteCoins;

    public GameObject bgHighScore;

    public UILabel labeltitle;

	private System.DateTime lastTimeShare;
    private int countVideo = 0;

    float fButtonShareOptimalPos = -141;
    float fButtonShareNoBeatPos = -35;

    int iWindowHeighOptimalHeight = 414;
    int iWindowHeighOptimalNoLoginPos = 307;

	public void Reset() {
		// Stops any countdown left from a previous showing before the button is set up again.
		CancelInvoke("UpdateTimer");
		bg1.SetActive(true);
		bg2.SetActive(true);

        if(FacebookCore.instance != null && FacebookCore.instance.isLoggedIn()) {
			shareButton.gameObject.SetActive(true);
			// Passed by ref, so the value UpdateTimer counts from is whatever CanShare leaves in
			// it.
			lastTimeShare = System.DateTime.Today;
			if(GlobalData.CanShare(ref lastTimeShare)) {
				SetShareButton(true);
			} else {
				SetShareButton(false);
			}

            spriteWindow.height = iWindowHeighOptimalHeight;
            shareButton.transform.localPosition = new Vector3(shareButton.transform.localPosition.x, fButtonShareOptimalPos, shareButton.transform.localPosition.z);
            
            int position = -1;
            int iValueScore = 0;
            bool bYouAreFirst = false;
            
            for(int i = 0; i < CloudScore.m_FriendScores.Count; ++i) {
                FBprofile friend = CloudScore.m_FriendScores[i];
                if(friend.scores.ContainsKey(0)) {
                    int candidate = int.Parse(friend.scores[0]);
			        // Keeps the highest friend score still below this run's score. For example, a
			        // run of 500 against friends with 300, 450 and 600 picks 450; friend scores of
			        // 0 never qualify, since iValueScore starts at 0.
			        if(GlobalData.score > candidate && candidate > iValueScore) {
                        bYouAreFirst = true;
                        iValueScore = candidate;
                        position = i;
			        }
                }
            }

            if(!bYouAreFirst) {
                labelbg1Title.text = LocaleManager.getLiteral("your_highscore");
                texFace.mainTexture = FacebookCore.instance.me.photo;
                // Shows the first word plus the second word's initial with no space, so "First
                // Second" becomes "FirstS.".
                string[] names = FacebookCore.instance.me.name.Split(new char[] {' '}, System.StringSplitOptions.RemoveEmptyEntries);
                if(names != null && names.Length > 0 && names[0] != null) {
                    labelBeatName.text = names[0];
                }
                if(names.Length > 1 && names[1] != null) {
                    // Empty words from repeated spaces were dropped by the split, so the second
                    // word has a first letter.
                    labelBeatName.text += names[1].Substring(0, 1) + ".";
                }
                // Displays the larger of this run's score and the stored best.
                labelBeatScore.text = LocaleManager.formatNumber(GlobalData.score > GlobalData.highScore ? GlobalData.score : GlobalData.highScore);
            } else {
                labelbg1Title.text = LocaleManager.getLiteral("final_score_you_have_beaten");
                FBprofile f = CloudScore.m_FriendScores[position];
                if(f != null) {
                    // The face arrives asynchronously and is set whenever the download completes.
                    SocialUtil.GetInstance().FetchImageFromURLAsync(f.picture, (Texture2D theTexture, string data) => {
						texFace.mainTexture = theTexture;
						texFace.Update();
					});

				    string[] names = f.name.Split(new char[] {' '}, System.StringSplitOptions.RemoveEmptyEntries);
				    if(names != null && names.Length > 0 && names[0] != null) {
					    labelBeatName.text = names[0];
				    }
				    if(names.Length > 1 && names[1] != null) {
                        labelBeatName.text += names[1].Substring(0, 1) + ".";
				    }
				    if(f.scores.ContainsKey(0)) {
					    labelBeatScore.text = LocaleManager.formatNumber(int.Parse(f.scores[0]));
				    }
                }
            }
		} else {
			bg1.SetActive(true);
			bg2.SetActive(true);
			shareButton.gameObject.SetActive (false);
            
            // Uses the shorter window because the share button is hidden.
            spriteWindow.height = iWindowHeighOptimalNoLoginPos;

            labelbg1Title.text = LocaleManager.getLiteral("your_highscore");
            texFace.mainTexture = null;
            labelBeatName.text = LocaleManager.getLiteral("you");
            labelBeatScore.text = LocaleManager.formatNumber(GlobalData.score > GlobalData.highScore ? GlobalData.score : GlobalData.highScore);
		}
		
        //new Highscore Sparkle.
        if(GlobalData.score > GlobalData.highScore) {
            labeltitle.enabled = false;
            // The score label takes the title's room when the title is hidden, 83 high versus 56.
            labelScore.height = 83;
            
            bgHighScore.SetActive(true);
		    // Tweens are rewound before Play so the sparkle restarts on every showing.
		    bgHighScore.gameObject.GetComponent<TweenScale>().ResetToBeginning();
		    bgHighScore.gameObject.GetComponent<TweenScale>().Play();
		    bgHighScore.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
		    bgHighScore.gameObject.GetComponent<TweenAlpha>().Play();
            GlobalData.audioManager.PlayOnce("high_score", 1);
        } else {
            bgHighScore.SetActive(false);
        
            labeltitle.enabled = true;
            labelScore.height = 56;
        }

		labelScore.text = LocaleManager.formatNumber(GlobalData.score);
		labelCoins.text = LocaleManager.formatNumber(GlobalData.coins);

        spriteWindow.Update();

        spriteCoins.Update();
        spriteCoins.UpdateAnchors();
	}


	public void ButtonContinue() {
		//Alter game state...
		GlobalData.CheckHighScoreRunEnd();

		InterstialManager.showInterstitial(InterstialManager.KeyPoint.PostGame);

		// Any golden balls send the player to the mystery screen first; otherwise the player goes
		// straight to stats, flagged as coming from a game.
		if(GlobalData.goldenBalls > 0) {
			GlobalData.ui.SetState(UI.STATE.MYSTERY);
		} else {
			UIStatsController.fromGame = true;
			GlobalData.ui.SetState(UI.STATE.STATS);
		}
	}

	public void ButtonShareClicekd() {
        FB.Feed(string.Empty, "http://apps.facebook.com/" + FB.AppId + "/?challenge_brag=" + (FB.IsLoggedIn ? FB.UserId : "guest") , LocaleManager.getLiteral("check_this_game"), "Striker Soccer Runner", LocaleManager.getLiteral("i_scored_n_points", "n", labelScore.text), "https://fbcdn-photos-h-a.akamaihd.net/hphotos-ak-xfp1/t39.2081-0/p128x128/10173510_843509399016665_1465060757_n.png", string.Empty, string.Empty, string.Empty, string.Empty, null, OnFeedDelegate);
		mobileIntegration.trackEvent("Social", "Compartir", "Social-Compartir-PopUp", 10000);
	}

	private void SetShareButton(bool active) {
		CancelInvoke("UpdateTimer");
		if(!active) {
			// Called once now so the label shows the remaining time at once rather than after the
			// first second.
			UpdateTimer();
			InvokeRepeating("UpdateTimer", 1, 1);
		} else {
			labelButton.text = LocaleManager.getLiteral("share_and_get");
		}
		shareButton.isEnabled = active;
	}

	private void UpdateTimer() {
		System.TimeSpan diff = System.DateTime.Now - lastTimeShare;
		// For example, with a delay of 3600 and 3599.5 s elapsed, the floor gives 3599 and 1
		// second is left, shown as 00:00:01; the button comes back once the count goes below zero.
		int secondsLeft = GlobalData.iSecondsShareDelay - Mathf.FloorToInt((float)diff.TotalSeconds);
		if(secondsLeft < 0) {
			SetShareButton(true);
			return;
		}
		int hours = secondsLeft / 3600;
		int minutes = (secondsLeft % 3600) / 60;
		int seconds = (secondsLeft % 3600) % 60;
		labelButton.text = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
	}

	private void OnFeedDelegate(FBResult result) {
		// A failed share gives nothing and leaves the button as it was.
		if (result.Error != null) return;
		mobileIntegration.trackEvent("Coins Recibidas", "Social Compartir", "Compartir-PopUpScore-SurpriseBall", 1000);
		// A golden ball is awarded whenever the feed dialog returns without an error.
		GlobalData.goldenBalls++;
		GlobalData.SetSharetime();
		// Counting restarts from now, so the share button stays locked for the full delay.
		lastTimeShare = System.DateTime.Now;
		SetShareButton(false);
	}
}
