// Stand-in for NGUI's TweenColor: tweens the color of the UIWidget on its object.
using UnityEngine;

/// <summary>
/// Lerps the UIWidget's color; without a widget the color is only stored, where NGUI also tweens
/// lights and renderer materials.
/// </summary>
public class TweenColor : UITweener {
	public Color from = Color.white, to = Color.white;
	UIWidget mWidget;
	Color mColor = Color.white;

	UIWidget widget { get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget; } }
	public Color value {
		get { return widget != null ? widget.color : mColor; }
		set { mColor = value; if (widget != null) widget.color = value; }
	}

	protected override void OnUpdate(float f, bool isFinished) { value = Color.Lerp(from, to, f); }

	public static TweenColor Begin(GameObject go, float duration, Color color) {
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
