// Stand-in for NGUI's UISprite: a widget that holds the name of its atlas sprite and its fill
// amount (0..1, for radial and bar fills).
using UnityEngine;

public class UISprite : UIWidget {
	public string spriteName = "";
	float mFill = 1f;

	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}
