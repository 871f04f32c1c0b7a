// Stand-in for NGUI's UITweener: the base of TweenAlpha/Scale/Position/Color. While enabled it
// moves its factor from 0 to 1 (or back) over duration seconds after delay, in Update, on
// unscaled time when ignoreTimeScale is set (the default, as in NGUI), and applies the shaped
// factor to its target. A Once tween then disables itself and runs onFinished, with
// UITweener.current set to it; Loop and PingPong tweens run until stopped.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	/// <summary>The tween whose onFinished is running.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float startTime, factor, sign = 1f;

	/// <summary>How far the factor moves a second, signed by the direction of play.</summary>
	public float amountPerDelta { get { return sign * (duration > 0f ? 1f / duration : 1000f); } }

	void Awake() {
		// A clone must not share the original's list.
		if (onFinished != null) onFinished = new List<EventDelegate>(onFinished);
	}

	protected virtual void Update() {
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float now = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!mStarted) { mStarted = true; startTime = now + delay; }
		if (now < startTime) return;

		factor += amountPerDelta * delta;
		if (style == Style.Loop) {
			if (factor > 1f) factor -= Mathf.Floor(factor);
			else if (factor < 0f) factor += Mathf.Ceil(-factor);
		} else if (style == Style.PingPong) {
			if (factor > 1f) { factor = 2f - factor; sign = -sign; }
			else if (factor < 0f) { factor = -factor; sign = -sign; }
			factor = Mathf.Clamp01(factor);
		}

		if (style == Style.Once && (duration == 0f || factor > 1f || factor < 0f)) {
			factor = Mathf.Clamp01(factor);
			Sample(factor, true);
			enabled = false;
			Finish();
		} else Sample(factor, false);
	}

	void Finish() {
		UITweener before = current;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = before; }
	}

	/// <summary>Applies the value at factor f (0..1), shaped by method.</summary>
	public void Sample(float f, bool isFinished) {
		f = Mathf.Clamp01(f);
		switch (method) {
			case Method.EaseIn: f = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f)); break;
			case Method.EaseOut: f = Mathf.Sin(0.5f * Mathf.PI * f); break;
			case Method.EaseInOut: f = f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI); break;
		}
		OnUpdate(f, isFinished);
	}
	protected abstract void OnUpdate(float f, bool isFinished);

	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void Play(bool forward) {
		sign = forward ? 1f : -1f;
		enabled = true;
	}
	/// <summary>Back to the start of the current direction (0 going forward, 1 in reverse), applied now; plays again from there.</summary>
	public void ResetToBeginning() {
		mStarted = false;
		factor = sign < 0f ? 1f : 0f;
		Sample(factor, false);
	}
	public void Toggle() {
		sign = factor > 0f ? -sign : 1f;
		enabled = true;
	}

	/// <summary>The tween of type T on go (added if missing), set to play once from 0 over duration.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.factor = 0f;
		comp.sign = 1f;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
