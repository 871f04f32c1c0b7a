// Stand-in for NGUI's TweenScale: tweens its object's local scale.
using UnityEngine;

/// <summary>
/// Lerps localScale between from and to, without NGUI's updateTable option.
/// </summary>
public class TweenScale : UITweener {
	public Vector3 from = Vector3.one, to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float f, bool isFinished) { value = from + (to - from) * f; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
