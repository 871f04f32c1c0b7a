// Stand-in for NGUI's UIPanel and UIDrawCall.Clipping: the panel's own alpha (which its widgets'
// finalAlpha multiplies by), its clipping mode, and its size (the screen's, or the clip region's
// when it clips).
using UnityEngine;

public class UIDrawCall {
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
}

public class UIPanel : UIRect {
	float mAlpha = 1f;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	/// <summary>Clip region: x, y centre and z, w size.</summary>
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public float width { get { return clipping != UIDrawCall.Clipping.None ? baseClipRegion.z : Screen.width; } }
	public float height { get { return clipping != UIDrawCall.Clipping.None ? baseClipRegion.w : Screen.height; } }

	public void Refresh() { }
}
