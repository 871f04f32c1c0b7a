using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class AdsTests {
	static void InstalledMinutesAgo(int minutes) {
		PlayerPrefs.SetString("first_install_time", DateTime.Now.AddMinutes(-minutes).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture));
	}

	static int Interstitials() { return Phone.Calls.FindAll(c => c.method == "showInterstitial").Count; }

	[Fact]
	public void StoreVideoGivesOneCupFromTheNetworksInTheRemoteSettings() {
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => {
			using (GameServer server = GameServer.Start()) {
				Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
				Host.Launch();
				Host.Wait(3);
			}
			int cups = GlobalData.totalCups;
			Host.Run("click ButtonStoreCupsClicked");
			Host.Wait(1);
			Host.Run("click WATCH_VIDEO/ButtonBuyClicked");
			Assert.Equal(cups + 1, GlobalData.totalCups);
			// The settings served (settings.json) name AdColony first.
			Assert.Equal(new[] { AdVideoPlatformAdcolony.ADCOLONY_V4VC_ZONE_ID }, AdColony.Shown);
			Host.Quit();
		}, prefs);
		// The server out of reach: the settings cached in the prefs still choose the networks.
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			Assert.True(AdVideoManager.isAwardedVideoAvailable());
		}, prefs);
		System.IO.File.Delete(prefs);
	}

	/// <summary>Two runs, each ended by a barrier: skip, then Continue from the final score, and Play again from Stats.</summary>
	static void TwoRunEnds(int[] shown) {
		RunTests.StartRun();
		for (int i = 0; i < 2; i++) {
			if (i > 0) {
				Assert.Equal("", Host.Run("click UI/Stats/ButtonPlayClicked"));
				for (int f = 0; f < 300 && GlobalData.status != PlayerController.STATE.RUN; f++) Host.Frames(1);
			}
			RunTests.DieHeadOn();
			Host.Wait(2);
			Host.Run("click OnButtonSkip");
			Assert.Equal("", Host.Run("click ButtonContinue"));
			Host.Wait(1);
			Assert.Equal(shown[i], Interstitials());
		}
	}

	[Fact]
	public void InterstitialsAtARunsEndFollowTheBundledRulesInstallTimeAndFrequency() {
		// Fresh install: the post-game rule waits 30 minutes.
		Isolated.Run(this, () => TwoRunEnds(new[] { 0, 0 }));
		// Its frequency "NY": the first run end skips, the second shows.
		Isolated.Run(this, () => {
			InstalledMinutesAgo(31);
			TwoRunEnds(new[] { 0, 1 });
			// The same rules with CRLF line endings and blank lines: "NY" again, a skip, then a show.
			InterstialManager.LoadConditionList((Resources.Load("interstitials") as TextAsset).text.Replace("\n", "\r\n\r\n"));
			Assert.False(InterstialManager.showInterstitial(InterstialManager.KeyPoint.PostGame));
			Assert.True(InterstialManager.showInterstitial(InterstialManager.KeyPoint.PostGame));
		});
	}

	[Fact]
	public void RateLikeOpensTheStorePageAndRewardsOnce() {
		Isolated.Run(this, () => {
			Environment.SetEnvironmentVariable("MAIL_HOST", null);
			Host.Launch();
			Host.Wait(3);
			Host.Run("click ShowRateWindow");
			Host.Run("click OnButtonRateLike");
			Assert.Equal(new[] { GlobalData.url_app_full }, Application.OpenedURLs);
			Host.Run("click OnButtonRateClose");
			Host.Wait(1);
			Assert.Equal(UI.STATE.MYSTERY, GlobalData.ui.getState());

			// Opened again: closing without a like or a sent message gives nothing.
			GlobalData.ui.SetState(UI.STATE.HOME);
			Host.Wait(1);
			Host.Run("click ShowRateWindow");
			Host.Run("click OnButtonRateDontLike");
			Host.Run("click OnSubmintReason");
			Assert.True(GlobalData.ui.uiComon.rateWindow.step2.activeSelf, "no mail host: the window stays on the message step");
			Host.Run("click OnButtonRateClose");
			Host.Wait(1);
			Assert.Equal(UI.STATE.HOME, GlobalData.ui.getState());
			Assert.Single(Application.OpenedURLs);
		});
	}
}
