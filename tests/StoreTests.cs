using Xunit;

public class StoreTests {
	[Fact]
	public void BuySpendsTheCostAndSavesTheTotal() {
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => {
			Host.Launch();
			GlobalData.AwardCoins(1500);
			Assert.True(GlobalData.Buy(ItemCosts.ITEM.GOLDEN_BALL));
			Assert.Equal(500, GlobalData.totalCoins);
			Assert.False(GlobalData.Buy(ItemCosts.ITEM.GOLDEN_BALL));
			Assert.Equal(500, GlobalData.totalCoins);
			Host.Quit();
			// The total is kept encoded, under an encoded key.
			string saved = UnityEngine.PlayerPrefs.GetString(EncDec.Encrypt("TOTAL_COINS", "SAVE_KEY_PLACEHOLDER"));
			Assert.Equal("500", EncDec.Decrypt(saved, "SAVE_KEY_PLACEHOLDER"));
		}, prefs);
		Isolated.Run(this, () => {
			Host.Launch();
			Assert.Equal(500, GlobalData.totalCoins);
		}, prefs);
		System.IO.File.Delete(prefs);
	}
}
