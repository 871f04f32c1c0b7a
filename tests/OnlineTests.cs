using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

public class OnlineTests {
	const string Ann = "{\"id\":\"2701\",\"name\":\"Ann\",\"friends\":[{\"id\":\"2702\",\"name\":\"Bob\"},{\"id\":\"2703\",\"name\":\"Cy\"}],\"invitable\":[{\"id\":\"2711\",\"name\":\"Dee\"}]}";

	/// <summary>The Stats screen, from Home.</summary>
	static UIStatsController OpenStats() {
		Assert.Equal("", Host.Run("click ButtonStatsClicked"));
		Host.Wait(1);
		return GlobalData.ui.uiStats;
	}

	/// <summary>Facebook's Connect on the Stats screen, as the local user given (the FB_USER setting).</summary>
	static void SignIn(string user) {
		Environment.SetEnvironmentVariable("FB_USER", user);
		OpenStats();
		Assert.Equal("", Host.Run("click FacebookLoginClicked"));
	}

	/// <summary>Runs frames until the condition holds: the game server answers in real time, which the
	/// frames outrun.</summary>
	static void Until(Func<bool> done) {
		Stopwatch clock = Stopwatch.StartNew();
		while (!done() && clock.ElapsedMilliseconds < 5000) { Host.Frames(1); Thread.Sleep(5); }
		Assert.True(done());
	}

	/// <summary>The ranking rows shown: "rank name score".</summary>
	static List<string> Rows() {
		List<string> rows = new List<string>();
		foreach (Transform t in GlobalData.ui.uiStats.table.transform) {
			UIScorePlayerView row = t.GetComponent<UIScorePlayerView>();
			rows.Add(row.labelRank.text + " " + row.labelName.text + " " + row.labelScore.text);
		}
		return rows;
	}

	/// <summary>From the Stats screen to Home, a run until it dies head-on, then skip: the final score
	/// window, with the score given (0: the run's own).</summary>
	static UIFinalScore EndARun(int score) {
		Host.Run("click UI/Stats/ButtonCloseClicked");
		Host.Wait(1);
		Assert.Equal("", Host.Run("click ButtonPlayClicked"));
		for (int i = 0; i < 300 && GlobalData.status != PlayerController.STATE.RUN; i++) Host.Frames(1);
		RunTests.DieHeadOn();
		Host.Wait(2);
		if (score > 0) GlobalData.score = score;
		Assert.Equal("", Host.Run("click OnButtonSkip"));
		Assert.True(GlobalData.ui.uiGame.finalScore.gameObject.activeSelf);
		return GlobalData.ui.uiGame.finalScore;
	}

	/// <summary>Runs the parts with a game server stand-in started in this process, which their own
	/// processes find through GAME_SERVER (in a part's process it is already named).</summary>
	static void WithServer(Action parts) {
		if (Environment.GetEnvironmentVariable("GAME_SERVER") != null) { parts(); return; }
		using (GameServer server = GameServer.Start()) {
			Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
			try { parts(); } finally { Environment.SetEnvironmentVariable("GAME_SERVER", null); }
		}
	}

	[Fact]
	public void SignInGivesFifteenCupsOnceAndTheFriendsAndRewardsAnInvitedFriendWhoJoins() {
		string prefs = Isolated.NewPrefs();
		WithServer(() => {
			Isolated.Run(this, () => {
				Host.Launch();
				Host.Wait(3);
				int cups = GlobalData.totalCups;
				SignIn(Ann);
				Host.Wait(1);
				FacebookCore fb = FacebookCore.GetInstance();
				Assert.True(fb.isLoggedIn());
				Assert.Equal("Ann", fb.me.name);
				Assert.Equal(new[] { "2702", "2703" }, fb.GetFriendIDList());
				Assert.Equal(cups + 15, GlobalData.totalCups);
				// An achievements answer that is no JSON is passed over; a user's achievement given at the top level is read.
				FacebookParser.ParseFBAchievements("");
				Assert.True(FacebookParser.ParseMYAchievements("{\"data\":[{\"id\":\"2701_1\",\"achievement\":{\"id\":\"a1\"},\"likes\":{\"count\":0},\"comments\":{\"count\":0}}]}"));
				// The award's pop-up shows on the Stats screen.
				Assert.Equal("15", GlobalData.ui.uiComon.spritePopup.labelCups.text);
				// The invite button comes once the friends' scores are in.
				Until(() => GlobalData.ui.uiStats.buttonInvite.activeSelf);
				Assert.Equal("", Host.Run("click ButtonFaceBookInvite"));
				Assert.Equal("2711", PlayerPrefs.GetString("INVITATION_SENT"));
				// The server holds Ann's save from before the invited friend joins.
				Host.Run("app pause");
				Until(() => PlayerPrefs.GetInt("CloudSaveVersionControl") == 1);
				Host.Quit();
			}, prefs);
			// Dee has joined: she is among Ann's friends now. Ann is still signed in at launch.
			Isolated.Run(this, () => {
				Environment.SetEnvironmentVariable("FB_USER", Ann.Replace("{\"id\":\"2703\",\"name\":\"Cy\"}", "{\"id\":\"2703\",\"name\":\"Cy\"},{\"id\":\"2711\",\"name\":\"Dee\"}"));
				Host.Launch();
				Until(() => Keys.GetInt("INVITED_2711") == 1);
				Host.Wait(1);
				// The friends kept from the last sign-in are not added twice.
				Assert.Equal(new[] { "2702", "2703", "2711" }, FacebookCore.GetInstance().GetFriendIDList());
				// No second 15 over the new player's 5; one cup for the invited friend, kept over the cloud load.
				Assert.Equal(5 + 15 + 1, GlobalData.totalCups);
				Assert.Equal("", PlayerPrefs.GetString("INVITATION_SENT"));
			}, prefs);
		});
		// The game server out of reach: the failed cloud load still lets the invites be checked.
		Isolated.Run(this, () => {
			PlayerPrefs.SetString("INVITATION_SENT", "2711");
			Host.Launch();
			Host.Wait(3);
			SignIn(Ann.Replace("\"id\":\"2703\"", "\"id\":\"2711\""));
			Until(() => Keys.GetInt("INVITED_2711") == 1);
		});
		System.IO.File.Delete(prefs);
		System.IO.File.Delete(prefs + ".fb");
	}

	[Fact]
	public void SentScoreComesBackRankedAmongTheFriends() {
		WithServer(() => {
			// Ann's phone: a high score at the end of a run waits for the sign-in, then reaches the server.
			Isolated.Run(this, () => {
				Host.Launch();
				Host.Wait(3);
				GlobalData.score = 1500;
				GlobalData.CheckHighScoreRunEnd();
				Assert.NotEqual("", Keys.GetString("Social_Cloud_Score_to_send_soccerrunner", ""));
				SignIn("{\"id\":\"2801\",\"name\":\"Ann\",\"friends\":[{\"id\":\"2800\",\"name\":\"Max\"}]}");
				Until(() => Keys.GetString("Social_Cloud_Score_to_send_soccerrunner", "") == "");
			});
			Isolated.Run(this, () => {
				Host.Launch();
				Host.Wait(3);
				// Cy has sent no score: he is not ranked.
				SignIn("{\"id\":\"2800\",\"name\":\"Max\",\"friends\":[{\"id\":\"2801\",\"name\":\"Ann\"},{\"id\":\"2802\",\"name\":\"Cy\"}]}");
				Until(() => Rows().Count > 0);
				Assert.Equal(new List<string> { "1 Ann 1,500", "2 Max 0" }, Rows());
				GlobalData.score = 2000;
				GlobalData.CheckHighScoreRunEnd();
				Until(() => Keys.GetString("Social_Cloud_Score_to_send_soccerrunner", "") == "");
				Host.Run("click UI/Stats/ButtonCloseClicked");
				Host.Wait(1);
				OpenStats();
				Until(() => Rows().Count > 0);
				Assert.Equal(new List<string> { "1 Max 2,000", "2 Ann 1,500" }, Rows());
				Assert.Equal(1, FacebookCore.GetInstance().me.rank);
			});
			// A run's end names the nearest friend beaten, or else the player: the first name and
			// the initial of the next, whatever spaces lie between them.
			Isolated.Run(this, () => {
				PlayerPrefs.SetInt("TUTORIAL_COMPLETED", 1);
				Host.Launch();
				Host.Wait(3);
				SignIn("{\"id\":\"2803\",\"name\":\"Bob  Lee\"}");
				Assert.Equal("BobL.", EndARun(0).labelBeatName.text);
				Assert.Equal("", Host.Run("click ButtonContinue"));
				Until(() => Keys.GetString("Social_Cloud_Score_to_send_soccerrunner", "") == "");
			});
			Isolated.Run(this, () => {
				PlayerPrefs.SetInt("TUTORIAL_COMPLETED", 1);
				Host.Launch();
				Host.Wait(3);
				SignIn("{\"id\":\"2804\",\"name\":\"Dee\",\"friends\":[{\"id\":\"2803\",\"name\":\"Bob  Lee\"}]}");
				Until(() => Rows().Count > 0);
				Assert.Equal("BobL.", EndARun(1000000).labelBeatName.text);
			});
		});
		// With the game server out of reach, the sign-in shows the scores' error rather than loading
		// on, and a run starts with the player's own score not loaded.
		Isolated.Run(this, () => {
			PlayerPrefs.SetInt("TUTORIAL_COMPLETED", 1);
			Host.Launch();
			Host.Wait(3);
			SignIn("{\"id\":\"2805\",\"name\":\"Eve\"}");
			UIStatsController stats = GlobalData.ui.uiStats;
			Until(() => !stats.loadingGO.activeSelf);
			Assert.Equal(LocaleManager.getLiteral("scores_not_loaded_error"), stats.labelInfoStatus.text);
			Assert.Equal("Eve", EndARun(0).labelBeatName.text);
			Assert.Empty(EngineLoop.Exceptions);
		});
	}

	[Fact]
	public void CloudSaveRestoresThePrefsOnAnotherLaunch() {
		string prefs = Isolated.NewPrefs();
		WithServer(() => {
			string user = "{\"id\":\"2900\",\"name\":\"Eve\"}";
			Isolated.Run(this, () => {
				Host.Launch();
				Host.Wait(3);
				SignIn(user);
				GlobalData.AwardCoins(1234);
				// Saved, and going to the background at once saves again: the two saves cross, and
				// the server holds the first with a conflict.
				Keys.SaveCloudState();
				Host.Run("app pause");
				Until(() => PlayerPrefs.GetInt("CloudSaveVersionControl") == 1);
				Thread.Sleep(200);
			}, prefs);
			// Another phone: fresh prefs, restored at the sign-in; it resolves the conflict.
			Isolated.Run(this, () => {
				Host.Launch();
				Host.Wait(3);
				Assert.Equal(0, GlobalData.totalCoins);
				SignIn(user);
				Until(() => GlobalData.totalCoins == 1234);
				Assert.Equal(1, Keys.GetInt("GIVEN_CUPS_FOR_LOGIN_FB"));
				Thread.Sleep(200);
			});
			// The first phone again, still signed in: the resolved save holds what the other phone loaded.
			Isolated.Run(this, () => {
				Environment.SetEnvironmentVariable("FB_USER", user);
				Host.Launch();
				bool loaded = false;
				Keys.LoadCloudState(() => loaded = true);
				Until(() => loaded);
				Assert.Equal(1234, GlobalData.totalCoins);
			}, prefs);
		});
		System.IO.File.Delete(prefs);
		System.IO.File.Delete(prefs + ".fb");
	}

	[Fact]
	public void StatsAndAchievementsScreensShowTheTotalsAndPlayGames() {
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			GlobalData.AwardCoins(1234);
			GlobalData.AwardCups(7);
			GlobalData.score = 4321;
			GlobalData.CheckHighScoreRunEnd();
			GlobalData.SetAchievement(1, true, 3);
			GlobalData.SetAchievement(2, true, 2);
			UIStatsController stats = OpenStats();
			Assert.Equal("1,234", stats.labelCoins.text);
			Assert.Equal("12", stats.labelCups.text);
			Assert.Equal("4,321", stats.labelNumHighScore.text);
			// Signed out of Facebook: its Connect widget; signed out of Play Games: its sign-in button.
			Assert.True(stats.wLoginScreen.gameObject.activeSelf);
			Assert.True(stats.goButtonPlussign.activeSelf);
			Assert.False(stats.goButtonPlusRank.activeSelf);
			Host.Run("click ButtonGooglePlusLogin");
			Assert.True(Phone.SignedIn);
			Assert.True(stats.goButtonPlusRank.activeSelf);
			Host.Run("click ButtonGooglePlusShowRank");
			Assert.Contains(Phone.Calls, c => c.method == "showLeaderboardsGames");
			// The high score made while signed out is sent with the next one.
			Assert.False(Phone.LeaderboardScores.ContainsKey(GlobalData.GOOGLE_PLUS_LEADERBOARD_ID));
			GlobalData.score = 4400;
			GlobalData.CheckHighScoreRunEnd();
			Assert.Equal(4400, Phone.LeaderboardScores[GlobalData.GOOGLE_PLUS_LEADERBOARD_ID]);
			// It waits for its own board only.
			mobileIntegration.sendScoreGame(100, "OTHER_BOARD");
			Assert.Equal(100, Phone.LeaderboardScores["OTHER_BOARD"]);
			// Play Games' cloud save: one made with no coins and no last date loads where a last date is set,
			// and a conflict on another slot is resolved on that slot.
			mobileIntegration.saveCloudDataGames();
			string saved = (string)Phone.Calls.FindLast(c => c.method == "saveCloudDataGames").args[1];
			PlayerPrefs.SetString("lastdate", DateTime.Now.ToString());
			Assert.True(mobileIntegration.decodeAppState(saved));
			GameObject.Find("Services").SendMessage("resolveConflictCloudSaveGamesSelector", "3)" + saved + "#" + saved);
			Assert.Equal(3, (int)Phone.Calls.FindLast(c => c.method == "resolveConflictCloudDataGames").args[0]);

			Host.Run("click UI/Stats/ButtonCloseClicked");
			Host.Wait(1);
			Assert.Equal("", Host.Run("click ButtonAchievementsClicked"));
			Host.Wait(1);
			UIAchievementsController ach = GlobalData.ui.uiAch;
			Assert.Equal("Goalkeepers defeated: 2", ach.labelDefeated.text);
			Assert.Equal("5", ach.labelTotalStars.text);
			Assert.Equal(new[] { true, true, true }, Array.ConvertAll(ach.gkViews[0].spriteStars, s => s.enabled));
			Assert.Equal(new[] { true, true, false }, Array.ConvertAll(ach.gkViews[1].spriteStars, s => s.enabled));
			Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_1", "YOUR_ACHIEVEMENT_ID_2" }, Phone.UnlockedAchievements);
			Host.Run("click ButtonShowAchievementsGoogle");
			Assert.Contains(Phone.Calls, c => c.method == "showAchievementsGames");
		});
	}

	[Fact]
	public void PausingTheAppSavesAndSchedulesNotificationsAndSavedSettingsApplyAtLaunch() {
		Isolated.Run(this, () => {
			// Saved by an earlier launch: sound off, low quality, the tutorial done.
			PlayerPrefs.SetInt("AUDIO_ON", 0);
			PlayerPrefs.SetInt("QUALITY_SETTINGS", 0);
			PlayerPrefs.SetInt("TUTORIAL_COMPLETED", 1);
			Host.Launch();
			Host.Wait(3);
			Assert.True(GlobalData.audioManager.musicSource.mute);
			Assert.Equal(0, GlobalData.quality);
			// Sent to the background from the pause menu.
			Host.Run("click ButtonPlayClicked");
			Host.Wait(5);
			Host.Run("key escape");
			Assert.Equal(0f, Time.timeScale);
			GlobalData.secondsLeftDoubleCoins = 100;
			Host.Run("app pause");
			Assert.Equal(new[] { 259200000, 86400000 }, Phone.Notifications.ConvertAll(n => n.millisFromNow));
			Assert.Equal(new[] { "soccer_runner_3_days_notification", "soccer_runner_1_days_notification" }, Phone.Notifications.ConvertAll(n => n.id));
			Assert.NotEqual("", Keys.GetString("DOUBLE_COINS_TIME", ""));
		});
	}

	[Fact]
	public void ScreenChangesAndEventsReachTheTracker() {
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			OpenStats();
			Assert.Contains(Phone.Calls, c => c.target == Phone.Tracker && c.method == "trackPageView" && (string)c.args[0] == "STATS");
			Host.Run("click FacebookLoginClicked");
			Assert.Contains(Phone.Calls, c => c.target == Phone.Tracker && c.method == "trackEvent" && (string)c.args[2] == "Social-Conectar-Score");
			Assert.Contains(GA.Events, e => e.name == "Social:Conectar:Social-Conectar-Score" && e.value == 6000);
		});
	}
}
