/*
 * Checks that a launch reaches home and logs the preload end and the English locale, and that
 * totals awarded there survive a relaunch in a new process on the same prefs. The English locale
 * returns known literals, echoes unknown keys, and groups numbers with commas, keeping the sign.
 */
using UnityEngine;
using Xunit;

public class LaunchTests {
	[Fact]
	public void LaunchReachesHomeAndRelaunchShowsSavedTotals() {
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			Assert.Contains("Preload ended", string.Join("\n", Debug.Lines));
			Assert.Contains("Locale load en", Debug.Lines);
			Assert.Equal(UI.STATE.HOME, GlobalData.ui.getState());
			GlobalData.AwardCoins(1234);
			GlobalData.AwardCups(7);
			Host.Quit();
		}, prefs);
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			Assert.Equal(1234, GlobalData.totalCoins);
			// 12 is the 7 awarded on top of the 5 that a fresh save starts with.
			Assert.Equal(12, GlobalData.totalCups);
			Assert.Contains("coins: 1234   cups: 12", Host.Run("screen"));
		}, prefs);
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void LiteralsAndNumbersReadTheEnglishFile() {
		Isolated.Run(this, () => {
			Host.Launch();
			Assert.Equal("en", LocaleManager.current_locale);
			Assert.Equal("Buy", LocaleManager.getLiteral("BUY"));
			Assert.Equal("NO_SUCH_KEY", LocaleManager.getLiteral("NO_SUCH_KEY"));
			Assert.Equal("1,234,567", LocaleManager.formatNumber(1234567));
			Assert.Equal("-123,456", LocaleManager.formatNumber(-123456));
		});
	}
}
