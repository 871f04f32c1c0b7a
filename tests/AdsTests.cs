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

	[Fact]
	public void InterstitialRulesFollowInstallTimeFrequencyAndBlocking() {
		// The bundled rules (the server is out of reach). Fresh install: the post-game rule waits 30 minutes.
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			Assert.False(InterstialManager.showInterstitial(InterstialManager.KeyPoint.PostGame));
			Assert.False(InterstialManager.showInterstitial(InterstialManager.KeyPoint.PostGame));
			Assert.Equal(0, Interstitials());
		});
		Isolated.Run(this, () => {
			InstalledMinutesAgo(31);
			Host.Launch();
			Host.Wait(3);
			// Its frequency "NY": the first run end skips, the second shows.
			Assert.False(InterstialManager.showInterstitial(InterstialManager.KeyPoint.PostGame));
			Assert.Equal(0, Interstitials());
			Assert.True(InterstialManager.showInterstitial(InterstialManager.KeyPoint.PostGame));
			Assert.Equal(1, Interstitials());
			// A blocking rule that matches without showing stops the search before a later rule that would show.
			InterstialManager.LoadConditionList("1,Any,PreGame,,,,,,,N,admob,u1,Y\n2,Any,PreGame,,,,,,,Y,tappx,t1,N");
			Assert.False(InterstialManager.showInterstitial(InterstialManager.KeyPoint.PreGame));
			InterstialManager.LoadConditionList("1,Any,PreGame,,,,,,,N,admob,u1,N\n2,Any,PreGame,,,,,,,Y,tappx,t1,N");
			Assert.True(InterstialManager.showInterstitial(InterstialManager.KeyPoint.PreGame));
			Assert.Equal(1, TappxManagerUnity.InterstitialsShown);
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
