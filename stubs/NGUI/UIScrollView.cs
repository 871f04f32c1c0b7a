// Stand-in for NGUI's UIScrollView: nothing scrolls here; ResetPosition puts the view back where
// it started (its first local position).
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	bool mHasStart;
	Vector3 mStart;

	void Awake() { Remember(); }
	void Remember() { if (!mHasStart) { mStart = transform.localPosition; mHasStart = true; } }

	public void ResetPosition() {
		Remember();
		transform.localPosition = mStart;
	}
}
