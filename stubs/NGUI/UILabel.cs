// Stand-in for NGUI's UILabel: a widget that holds its text (null is kept as "") and its effect
// settings; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget {
	public enum Effect { None, Shadow, Outline, Outline8 }

	string mText = "";
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public void UpdateNGUIText() { }
	public void AssumeNaturalSize() { }
}
