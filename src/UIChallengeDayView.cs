/*
 * Draws one day cell of a challenge calendar: Fill marks the selected day with the background
 * sprite and highlight coin color, formats the coin count, shows the tick only when the day is
 * completed, and sets the day text.
 */
using UnityEngine;

public class UIChallengeDayView : MonoBehaviour {
	public UISprite spriteBG;
	public UILabel labelDay;
	public UILabel labelCoins;
	public UISprite spriteTick;

	public Color colorLabelCoinsSelected = Color.yellow;
	public Color colorLabelCoinsNormal = Color.white;

	/// <summary>
	/// The selected day has the blue background; the others have none.
	/// </summary>
	private string spriteNameBLueBG = "challenge_daymarker_bkg";
	private string spriteNameNoBG = string.Empty;

	/// <summary>
	/// Every visible field is rewritten on each call, so a reused cell keeps nothing from its
	/// previous fill.
	/// </summary>
	public void Fill(bool _selected, string _day, int _coins, bool _completed) {
		if(_selected) {
			labelCoins.color = colorLabelCoinsSelected;
			spriteBG.spriteName = spriteNameBLueBG;
		} else {
			labelCoins.color = colorLabelCoinsNormal;
			spriteBG.spriteName = spriteNameNoBG;
		}
		labelCoins.text = LocaleManager.formatNumber(_coins);
		if(_completed) {
			
			spriteTick.enabled = true;

		} else {
			spriteTick.enabled = false;
		}

		labelDay.text = _day;
	}
}
