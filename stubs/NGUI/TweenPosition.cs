// Stand-in for NGUI's TweenPosition: tweens its object's local position (world position when
// worldSpace is set).
using UnityEngine;

public class TweenPosition : UITweener {
	public Vector3 from, to;
	public bool worldSpace;

	public Vector3 value {
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void OnUpdate(float f, bool isFinished) { value = from + (to - from) * f; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
