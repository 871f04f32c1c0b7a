/*
 * Swaps the sprite to spriteClick while pressed and back to spriteNormal on release.
 */
using UnityEngine;

public class UIButtonImage : MonoBehaviour {

	public UISprite mySprite;
	public string spriteNormal;
	public string spriteClick;

	private void OnPress (bool isDown) {
		if (isDown) mySprite.spriteName =  spriteClick;
		if (!isDown) mySprite.spriteName =  spriteNormal;
	}
}
