using UnityEngine;

public class UIChallengeDayView : MonoBehaviour {
	public UISprite spriteBG;
	public UILabel labelDay;
	public UILabel labelCoins;
	public UISprite spriteTick;

	public Color colorLabelCoinsSelected = Color.yellow;
	public Color colorLabelCoinsNormal = Color.white;

	/// <summary>
	/// The background sprite names are set here but Fill never applies them, and _coins is not
	/// shown either.
	/// </summary>
	private string spriteNameBLueBG = "challenge_daymarker_bkg";
	private string spriteNameNoBG = string.Empty;

	public void Fill(bool _selected, string _day, int _coins, bool _completed) {
		if(_selected) {
			labelCoins.color = colorLabelCoinsSelected;
		} else {
			labelCoins.color = colorLabelCoinsNormal;
		}
		if(_completed) {
			
			spriteTick.enabled = true;

		} else {
			spriteTick.enabled = false;
		}

		labelDay.text = _day;
	}
}
