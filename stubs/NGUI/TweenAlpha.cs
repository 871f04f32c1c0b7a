// Stand-in for NGUI's TweenAlpha: tweens the alpha of the UIWidget or UIPanel on its object
// (or, failing that, the first one below it).
using UnityEngine;

public class TweenAlpha : UITweener {
	public float from = 1f, to = 1f;
	UIRect mRect;
	float mAlpha = 1f;

	UIRect rect {
		get {
			if (mRect == null) { mRect = GetComponent<UIRect>(); if (mRect == null) mRect = GetComponentInChildren<UIRect>(true); }
			return mRect;
		}
	}
	public float value {
		get { return rect != null ? rect.alpha : mAlpha; }
		set { mAlpha = value; if (rect != null) rect.alpha = value; }
	}

	protected override void OnUpdate(float f, bool isFinished) { value = Mathf.Lerp(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
