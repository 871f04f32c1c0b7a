/*
 * Drives a score screen that shows the local high score, the coin and cup totals, and a ranked
 * list of Facebook friends' cloud scores. Reset rebuilds the screen each time it runs: it clears
 * old rows, sets buttons from the static fromGame flag and the games sign-in state, and, when
 * Facebook is logged in, loads friend scores for keys 0 and 1 in turn before FillRank builds rows.
 * FacebookLoginClicked logs in, awards cups once, uploads both local scores, then loads friend
 * scores the same way. lRank holds the rows FillRank creates, and the picture callbacks and
 * SetRankVisible read it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStatsController : UIPanelGeneric {
	
	public UILabel labelNumHighScore;
	
	public Object prefab;
	public UILabel labelCoins;
	public UILabel labelCups;
	
	public UITable table;
	
	
	public GameObject goButtonPlussign;
	public GameObject goButtonPlusRank;
	
	public GameObject goScreenInvite;
	public GameObject buttonInvite;
	
	public UIWidget wLoginScreen;

	public GameObject buttonReplay;
	public GameObject loadingGO;
	
	public GameObject tutorialGoHome;

	/// <summary>
	/// Rows currently in the table, in rank order; index i matches the row named i, and picture
	/// callbacks find rows by that index.
	/// </summary>
	private List<UIScorePlayerView> lRank											= new List<UIScorePlayerView>();
	public UILabel labelInfoStatus;
	
	private bool animationScore																= false;

	/// <summary>
	/// Static, so every instance shares one value; when true, the replay button shows, the sign-in
	/// buttons move beside it, and closing resets the level.
	/// </summary>
	public static bool fromGame														= false;

	/// <summary>
	/// Shows exactly one of the two games buttons: the rank button when signed in to games,
	/// otherwise the sign-in button. After a game it sits one replay-button width plus 10 units
	/// left of replay, so replay at x=100 with width 80 puts it at x=10. Otherwise it takes
	/// replay's own position, since replay is hidden.
	/// </summary>
	private void checkLoggedGames()
	{
		if(UIStatsController.fromGame)
		{
			if(mobileIntegration.isLoggedGames())
			{
				goButtonPlusRank.SetActive(true);
				goButtonPlusRank.transform.localPosition = buttonReplay.transform.localPosition - ((Vector3.right)*(buttonReplay.gameObject.GetComponent<UISprite>().width+10));
			
				goButtonPlussign.SetActive(false);
			}
			else
			{
				goButtonPlussign.SetActive(true);
				goButtonPlussign.transform.localPosition = buttonReplay.transform.localPosition - ((Vector3.right)*(buttonReplay.gameObject.GetComponent<UISprite>().width+10));
			
				goButtonPlusRank.SetActive(false);
			}
		}
		else
		{
			if(mobileIntegration.isLoggedGames())
			{
				goButtonPlusRank.SetActive(true);
				goButtonPlusRank.transform.localPosition = buttonReplay.transform.localPosition;
			
				goButtonPlussign.SetActive(false);
			}
			else
			{
				goButtonPlussign.SetActive(true);
				goButtonPlussign.transform.localPosition = buttonReplay.transform.localPosition;
			
				goButtonPlusRank.SetActive(false);	
			}
		}
	}
	
	public override void Reset()
	{
		
		table.gameObject.SetActive(true);
		
		labelCoins.text = LocaleManager.formatNumber(GlobalData.totalCoins);
		labelCups.text = LocaleManager.formatNumber(GlobalData.totalCups);
		
		// Old rows are destroyed immediately rather than at the end of the frame, so they are gone
		// before any new rows are built.
		for(int i=0; i<lRank.Count; i++)
		{
			DestroyImmediate(lRank[i].gameObject);
		}
		lRank.Clear();				
		
		labelNumHighScore.text = LocaleManager.formatNumber(GlobalData.highScore);
		
		goButtonPlusRank.SetActive(false);
		goButtonPlussign.SetActive(false);
		
		goScreenInvite.SetActive(false);

		// Replay shows only after a game; checkLoggedGames then places the games buttons relative
		// to it.
		if(UIStatsController.fromGame)
		{
			buttonReplay.SetActive(true);
			
			checkLoggedGames();
		}
		else
		{
			buttonReplay.SetActive(false);
			
			checkLoggedGames();
		}
		
		// The go-home tutorial step appears only after a game, when the upgrade tutorial is not
		// done and levelJump is 1; while it is active, FillRank builds no rows.
		if(UIStatsController.fromGame && !GlobalData.DidTutorialUpgrade() && GlobalData.levelJump == 1)
		{
			//	Go back to home tutorial
			tutorialGoHome.SetActive(true);
			GlobalData.tutorialUpgradeState = 1;
		}
		else
		{
			tutorialGoHome.SetActive(false);
		}
		
		
		bool isLogged = FacebookCore.GetInstance().isLoggedIn();
		if( isLogged )
		{
			buttonInvite.SetActive( true );
			loadingGO.SetActive( true );
			labelInfoStatus.gameObject.SetActive( true );
			labelInfoStatus.text = LocaleManager.getLiteral("score_loading_scores_status");
			wLoginScreen.gameObject.SetActive( false );
		
			// Friend scores load in two passes, key 0 then key 1, and the second starts only if
			// the first succeeded. Rows are built only when both succeed and at least one friend
			// score came back; otherwise the invite screen shows.
			CloudScore.GetInstance().LoadFriendScores( FacebookCore.GetInstance().GetFriendIDList(), 0, delegate(bool ok ) {
		
			if (ok ) {
					CloudScore.GetInstance().LoadFriendScores( FacebookCore.GetInstance().GetFriendIDList(), 1, delegate(bool okgk ) {
					if(okgk)
					{
						loadingGO.SetActive( false );
						labelInfoStatus.gameObject.SetActive( false );
						wLoginScreen.gameObject.SetActive( false );
					
					
						if ( CloudScore.m_FriendScores.Count > 0 ) {
					
							goScreenInvite.SetActive( false );
							FillRank();
						} else {
							goScreenInvite.SetActive( true );
						}
					}
					else
					{
						loadingGO.SetActive( false );
						labelInfoStatus.gameObject.SetActive( true );
						labelInfoStatus.text = LocaleManager.getLiteral("scores_not_loaded_error");
						// On failure, Reset is invoked again after 10 seconds, which retries the
						// whole load.
						Invoke("Reset",10);
					}
					});
				}
				else
				{
					loadingGO.SetActive( false );
					labelInfoStatus.gameObject.SetActive( true );
					labelInfoStatus.text = LocaleManager.getLiteral("scores_not_loaded_error");
					Invoke("Reset",10);
				}
			});
		
		} else {
			loadingGO.SetActive( false );
			buttonInvite.SetActive( false );
			goScreenInvite.SetActive( false );
			labelInfoStatus.gameObject.SetActive( false );
			wLoginScreen.gameObject.SetActive( true );
			wLoginScreen.alpha = 1;
		}
	}
	
	
	/// <summary>
	/// Escape or the Menu key closes the panel only while it is visible. checkLoggedGames runs
	/// every frame, so the games button follows sign-in changes made outside this screen.
	/// </summary>
	private void Update() {
		if (Input.GetKeyDown( KeyCode.Escape ) 
		    || Input.GetKeyDown(KeyCode.Menu) ) {
			if ( visible ) {
				ButtonCloseClicked();
			}
		}
		
		checkLoggedGames();
	}
		
	/// <summary>
	/// Builds one row per profile from the friend scores plus the player's own profile, sorted by
	/// the key 0 score from highest to lowest.
	/// </summary>
	private void FillRank() {
		
		if(tutorialGoHome.activeSelf)
		{
			return;
		}
		
		Debug.Log("Fill rank");
		
		for(int i=0; i<lRank.Count; i++)
		{
			DestroyImmediate(lRank[i].gameObject);
		}
		if(lRank.Count>0){
			lRank.Clear();			
		}

		List < FBprofile > lfriends = new List < FBprofile >();
		if ( CloudScore.m_FriendScores.Count > 0 ) {
			lfriends.AddRange( CloudScore.m_FriendScores);
		}
		
		if (FacebookCore.GetInstance () != null && FacebookCore.GetInstance ().me != null) {
				
			// me.scores key 0, when loaded, holds an integer string; int.Parse throws on
			// non-numeric text. A higher cloud score replaces the local high score before ranking.
			if (FacebookCore.GetInstance ().me.scores.ContainsKey (0) && int.Parse (FacebookCore.GetInstance ().me.scores [0]) > GlobalData.highScore) {
				GlobalData.highScore = int.Parse (FacebookCore.GetInstance ().me.scores [0]);
			}
			lfriends.Add (FacebookCore.GetInstance ().me);
		}
		
		if(lfriends.Count==0){
			return;
		}
		
		// Profiles without a key 0 score get "0", so the sort below can parse every score.
		foreach ( FBprofile friend in lfriends) {
			if ( friend.scores.ContainsKey( 0 )) {
				friend.score = friend.scores[0];
			} else {
				friend.score = "0";
			}
		}
		
		// Sorts from highest to lowest by comparing s2 to s1: the scores "120", "45" and "300"
		// come out as 300, 120, 45.
		lfriends.Sort(delegate(FBprofile s1, FBprofile s2) { return int.Parse(s2.score).CompareTo(int.Parse(s1.score)); });
	
		for (int i=0; i<lfriends.Count; ++i) {
						
			// Each row is parented under the table at unit scale and named by its index, such as
			// "0" or "1".
			GameObject go = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
			go.transform.parent = table.transform;
			go.transform.localScale = Vector3.one;
			go.name = i.ToString();

			UIScorePlayerView aux			= go.GetComponent<UIScorePlayerView>();
			UISprite spBG					= go.GetComponent<UISprite>();
			
			// The background spans the panel width and keeps its aspect ratio; it starts at alpha
			// 0 and stays hidden until SetRankVisible runs.
			spBG.width				= Mathf.FloorToInt(myPanel.width);
			spBG.height				= Mathf.FloorToInt(spBG.width/spBG.aspectRatio);
			spBG.alpha				= 0;
			
			string sPos				= (i+1).ToString();
			string sName			= lfriends[i].name;
			// Names over 10 characters are cut to their first 7 plus "...", so an 11-letter name
			// becomes 7 letters and an ellipsis.
			if(sName.Length>10)
			{
				sName = sName.Substring(0,7) +"...";
			}
			string sScore			= string.Empty;
			
			if(lfriends[i].scores.ContainsKey(0))
			{
				sScore					= LocaleManager.formatNumber(int.Parse(lfriends[i].scores[0]));
			}
			
			string spriteBG			= "noProfileImg_icon";
			string sHighest			= string.Empty;
			// The key 1 score is read as gkDefeated; a value of 3 picks the sprite
			// "foto_portero_03" and the "achievements_number_3" literal. The tick shows only when
			// this text is set.
			if(lfriends[i].scores.ContainsKey(1))
			{
				int gkDefeated = int.Parse(lfriends[i].scores[1]);
				if(gkDefeated > 0)
				{
					sHighest		= LocaleManager.getLiteral("achievements_number_"+gkDefeated)+" "+GlobalData.GetGKName(gkDefeated);
					spriteBG = "foto_portero_"+gkDefeated.ToString("00");
				}
			}

			if(sHighest == string.Empty)
			{
				aux.tick.enabled = false;
			}
			else
			{
				aux.tick.enabled = true;
			}
			
			bool isMe			= false;

			if(FacebookCore.GetInstance().me != null)
			{
				isMe = (lfriends[i].id == FacebookCore.GetInstance().me.id);
			}
			
			// The player's own row uses the ME background; other rows alternate C1 and C2 by
			// position, with C1 on even indexes such as 0 and 2.
			if ( isMe ) {
				aux.Fill(sPos,null,sName,sScore,UIScorePlayerView.BG_TYPE.ME,spriteBG,sHighest);
			} else {
				if(i%2==0)
				{
					aux.Fill(sPos,null,sName,sScore,UIScorePlayerView.BG_TYPE.C1,spriteBG,sHighest);
				}
				else
				{
					aux.Fill(sPos,null,sName,sScore,UIScorePlayerView.BG_TYPE.C2,spriteBG,sHighest);
				}
			}	
			
			
			lRank.Add(aux);
			
			// The index is passed as the callback's data string and parsed back, so each picture
			// lands on the row built for it. The bounds check drops pictures whose index no longer
			// exists in lRank, as happens after Reset clears it.
			int desiredIndex = i;
			
			SocialUtil.GetInstance().FetchImageFromURLAsync( lfriends[i].picture,
			delegate(Texture2D theTexture,string data ){
				int index = int.Parse( data );
				if ( lRank.Count > 0 && index >= 0 && index < lRank.Count ) {
					
					
					lRank[index].textureFace.mainTexture = theTexture;
					
				}
			},desiredIndex.ToString());
		}
				
		// The table moves left by half the panel width, truncated to an integer, and is then
		// repositioned; the rows become visible 0.2 seconds later.
		Vector3 v = table.transform.localPosition;
		v.x = ((int)(-myPanel.width/2.0f));
		table.transform.localPosition 													= v;
		table.Reposition();
		
		Invoke("SetRankVisible",0.2f);
	}
	
	private void SetRankVisible()
	{
		for(int i=0; i<lRank.Count; i++)
		{
			lRank[i].gameObject.GetComponent<UISprite>().alpha = 1;
		}
	}
	
	
	/// <summary>
	/// Shows the connecting status, then on a successful login awards cups once and chains two
	/// score uploads and two friend-score loads. A failed login shows an error and calls Reset
	/// after 5 seconds.
	/// </summary>
	public void FacebookLoginClicked() {
	
		loadingGO.SetActive( true );
		labelInfoStatus.gameObject.SetActive( true );
		labelInfoStatus.text = LocaleManager.getLiteral("score_connecting_to_fb_status");
		wLoginScreen.gameObject.SetActive( false );
		goScreenInvite.SetActive( false );
		
		mobileIntegration.trackEvent("Social","Conectar","Social-Conectar-Score",6000);

		FacebookCore.GetInstance().Login( "user_friends", delegate ( bool result ) {

			if ( result ) {
				labelInfoStatus.text = LocaleManager.getLiteral("score_loading_scores_status");

				////Se implementa la entrega de trofeos por entrar a la red social.

				int connectFB   = Keys.GetInt("GIVEN_CUPS_FOR_LOGIN_FB", 0);

				// The GIVEN_CUPS_FOR_LOGIN_FB key stays at 1 after the first award, so the 15 cups
				// are granted only while that key is unset or 0.
				if(connectFB == 0){
					GlobalData.AwardCups(15);
					GlobalData.ui.uiComon.ShowCupsAward(15);

					Keys.SetInt("GIVEN_CUPS_FOR_LOGIN_FB", 1);

					mobileIntegration.trackEvent("Trofeos Recibidos", "Social Conectar", "TrofeosRecibidos-Social-Score-Conectar-Facebook", 15);
				}



				// Both local scores are uploaded before friend scores are loaded, so the player's
				// own row reflects this device's best. A failure in this chain rebuilds the
				// screen, which loads the friend scores again and shows the error if they fail.
				CloudScore.GetInstance().SendScore( GlobalData.highScore, 0, delegate ( bool sendOk ) {

					if (sendOk) {
						
						int gkDefeated = GlobalData.GetMaxGKDefeated();
						
						CloudScore.GetInstance().SendScore( gkDefeated , 1, delegate ( bool ok ) {
							
							if ( ok ) {

							
								CloudScore.GetInstance().LoadFriendScores( FacebookCore.GetInstance().GetFriendIDList(), 0, delegate(bool loadOk ) {
								
									if ( loadOk ) {
										CloudScore.GetInstance().LoadFriendScores( FacebookCore.GetInstance().GetFriendIDList(), 1, delegate(bool loadgk ) {
											if(loadgk)
											{
												loadingGO.SetActive( false );
												labelInfoStatus.gameObject.SetActive( false );
												buttonInvite.SetActive( true );
												
												
												if ( CloudScore.m_FriendScores.Count > 0 ) {
													goScreenInvite.SetActive( false );
													FillRank();
												} else {
													goScreenInvite.SetActive( true );
												}
											}
											else
											{
												Reset();
											}
										});
									} else {
										Reset();
									}
											
								});
							} else {
								Reset();
							}
							
						});
					} else {
						Reset();
					}
				});			
			} else {
				loadingGO.SetActive( false );
				labelInfoStatus.gameObject.SetActive( true );
				labelInfoStatus.text = LocaleManager.getLiteral("score_login_status_failed");
				Invoke("Reset",5);
			}
		});
	}
	
	public void ButtonFaceBookInvite()
	{
		
		mobileIntegration.trackEvent("Social","Invitar","Social-Invitar-Score",400);

		( FacebookCore.GetInstance() as FacebookRunner ).Invite();
	}
	
	public void ButtonGooglePlusLogin()
	{
		mobileIntegration.signInGames();
	}
	
	public void ButtonGooglePlusShowRank()
	{
		mobileIntegration.showLeaderboardsGames(GlobalData.GOOGLE_PLUS_LEADERBOARD_ID);
	}
	
	
	public void ButtonPlayClicked() {
		
		GlobalData.wgen.ResetLevel();
		GlobalData.puc.changeStatus( PursuerController.STATE.FALL );
		GlobalData.cam.startCameraIntro();
		GlobalData.ui.SetState( UI.STATE.GAME, 3.5f,0,0.2f );
		
		// Counts games played in PlayerPrefs, starting from 0 when the key is absent.
		int number = PlayerPrefs.GetInt("NUMBER_GAMES_PLAYED",0);
		number++;
		PlayerPrefs.SetInt("NUMBER_GAMES_PLAYED",number);
	}
	
	/// <summary>
	/// Ignores clicks while the panel is hidden, which also guards the Escape path in Update; the
	/// level resets only when the screen came from a game.
	/// </summary>
	public void ButtonCloseClicked ()
	{
		if(!visible)
		{
			return;
		}
		
		if(fromGame)
		{
			GlobalData.wgen.ResetLevel();
		}
		GlobalData.ui.SetState( UI.STATE.HOME,0,0,0.1f);
	}
}
