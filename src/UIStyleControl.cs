/*
 * Shows one style's colour swatch and, on click, selects that style in the store, using the
 * GameObject's name parsed as an integer index and skipping the change when that index is already
 * selected.
 */
using UnityEngine;

public class UIStyleControl : MonoBehaviour
{
	public UISprite colorSprite;

	public UISprite selectedSprite;



	public void Fill(CharactersData.Character.STYLE style)
	{
		colorSprite.color = style.color;
	}


	public void ButtonClicked()
	{
		int clickedIndex = int.Parse(gameObject.name);
		
		// Check not to call ChangeStyle if not needed
		if(clickedIndex == GlobalData.ui.uiStore.me.selectedStyle)
			return;
		
		GlobalData.ui.uiStore.me.DeselectAllStyles();
		
		selectedSprite.enabled = true;
		
		GlobalData.ui.uiStore.me.ChangeStyle(clickedIndex);
	}
}
