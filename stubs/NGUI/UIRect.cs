// Stand-in for NGUI's UIRect: what widgets and panels share. An alpha that multiplies with the
// alpha of the UIRect above it (finalAlpha), and the anchor points, kept as data (nothing is
// laid out from them).
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	/// <summary>An anchor side: the target it follows, a relative point on it and a pixel offset. A struct, so a
	/// cloned widget does not share its anchors with the original.</summary>
	public struct AnchorPoint {
		public Transform target;
		public float relative;
		public int absolute;
		public AnchorPoint(float relative) { target = null; this.relative = relative; absolute = 0; }
	}

	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	/// <summary>The UIRect above this one in the hierarchy, if any.</summary>
	public UIRect parent {
		get {
			for (Transform t = transform.parent; t != null; t = t.parent) { UIRect r = t.GetComponent<UIRect>(); if (r != null) return r; }
			return null;
		}
	}
	/// <summary>This alpha times the final alpha of the UIRect above, as NGUI draws it.</summary>
	public float finalAlpha { get { UIRect p = parent; return p != null ? alpha * p.finalAlpha : alpha; } }

	public void UpdateAnchors() { }
	public virtual void Update() { }
}
