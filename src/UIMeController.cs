using UnityEngine;

/// <summary>
/// The costume tab of the store. It shows one character of CharactersData at a time on a preview
/// model, with a swatch for each of its styles (UIStyleControl children named by style index). A
/// style that is not purchased shows its cost and a buy button; a purchased one can be chosen, and
/// the chosen one is saved and worn by the player.
/// </summary>
public class UIMeController : MonoBehaviour {

	/// <summary>
	/// The store's own model, not the player: its ball is not the in-game ball, so showing a preset
	/// on it leaves the player as he is.
	/// </summary>
	public CharacterCustomizer preview;

	public UILabel labelName;
	public UILabel labelStyle;

	// The buy button carries the cost and the coin or cup sprite, so they hide with it.
	public GameObject goBuy;
	public UILabel labelCost;
	public UISprite spriteCostCoin;
	public UISprite spriteCostCup;

	public GameObject goChoose;
	public GameObject goChosen;

	public int selectedCharacter = 0;
	public int selectedStyle = 0;

	/// <summary>
	/// Opens on the character and style the player wears.
	/// </summary>
	public void Reset() {
		int index = 0;
		for (int i = 0; i < GlobalData.characterData.characters.Length; i++) {
			if (GlobalData.characterData.characters[i].presetNum == GlobalData.currentCharacterPreset) {
				index = i;
				break;
			}
		}
		ShowCharacter(index);
	}

	/// <summary>
	/// Called by the store before the tab is hidden: the preview drops its textures and they are
	/// unloaded.
	/// </summary>
	public void Release() {
		preview.Release();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Clears the highlight of every style swatch.
	/// </summary>
	public void DeselectAllStyles() {
		UIStyleControl[] styles = GetComponentsInChildren<UIStyleControl>(true);
		for (int i = 0; i < styles.Length; i++) {
			if (styles[i].selectedSprite != null)
				styles[i].selectedSprite.enabled = false;
		}
	}

	public void ChangeStyle(int style) {
		selectedStyle = style;
		Fill();
	}

	public void ButtonNextClicked() {
		ShowCharacter((selectedCharacter + 1) % GlobalData.characterData.characters.Length);
	}

	public void ButtonPreviousClicked() {
		int count = GlobalData.characterData.characters.Length;
		ShowCharacter((selectedCharacter + count - 1) % count);
	}

	/// <summary>
	/// A bought style is worn at once. Too few coins or cups sends the player to the trophies tab,
	/// as the store's other purchases do.
	/// </summary>
	public void ButtonBuyClicked() {
		if (GlobalData.BuyCostume(selectedCharacter, selectedStyle)) {
			GlobalData.ui.uiStore.UpdateCoinsCupsLabels();
			ButtonChooseClicked();
		} else {
			GlobalData.ui.uiStore.ButtonRealClicked();
		}
	}

	/// <summary>
	/// Saves the shown style as the player's and puts it on the player's model, so the next run is
	/// played in it.
	/// </summary>
	public void ButtonChooseClicked() {
		GlobalData.currentCharacterPreset = GlobalData.characterData.characters[selectedCharacter].presetNum;
		GlobalData.currentCharacterStyle = selectedStyle;
		GlobalData.SaveCurrentCostume();
		GlobalData.pc.SetCurrentCostume();
		Keys.SaveCloudState();
		Fill();
	}

	/// <summary>
	/// The worn character opens on the worn style, any other on its first style.
	/// </summary>
	void ShowCharacter(int index) {
		selectedCharacter = index;
		if (GlobalData.characterData.characters[index].presetNum == GlobalData.currentCharacterPreset) {
			selectedStyle = GlobalData.currentCharacterStyle;
		} else {
			selectedStyle = 0;
		}
		Fill();
	}

	void Fill() {
		CharactersData.Character character = GlobalData.characterData.characters[selectedCharacter];
		CharactersData.Character.STYLE style = character.styles[selectedStyle];
		labelName.text = character.name;
		labelStyle.text = style.name;

		// Swatches past the character's last style are hidden; only the shown style's is lit.
		UIStyleControl[] styles = GetComponentsInChildren<UIStyleControl>(true);
		for (int i = 0; i < styles.Length; i++) {
			int index = int.Parse(styles[i].gameObject.name);
			styles[i].gameObject.SetActive(index < character.styles.Length);
			if (index < character.styles.Length) {
				styles[i].Fill(character.styles[index]);
				styles[i].selectedSprite.enabled = index == selectedStyle;
			}
		}

		bool worn = character.presetNum == GlobalData.currentCharacterPreset && selectedStyle == GlobalData.currentCharacterStyle;
		goBuy.SetActive(!style.purchased);
		goChoose.SetActive(style.purchased && !worn);
		goChosen.SetActive(worn);
		if (!style.purchased) {
			// Coin prices in yellow, as on the store's coin rows; cup prices plain.
			bool coins = style.cost.costType == CharactersData.Character.COST.COST_TYPE.COINS;
			labelCost.text = (coins ? "[ffff00]" : string.Empty) + LocaleManager.formatNumber(style.cost.cost);
			spriteCostCoin.gameObject.SetActive(coins);
			spriteCostCup.gameObject.SetActive(!coins);
		}

		preview.preset = character.presetNum;
		preview.style = selectedStyle;
		preview.SetCurrentPreset();
	}
}
