// Stand-in for NGUI's UITexture: a widget that shows one texture (a player's face, a picture);
// it holds the texture it is given.
using UnityEngine;

public class UITexture : UIWidget {
	public Texture mainTexture;
}
