using UnityEngine;

/// <summary>
/// The tutorial's info text: Show puts the text up and hides it after the time given.
/// </summary>
public class UIInfoTutorial : MonoBehaviour {

	public UILabel labelInfo;

	private float timeHide = -1f;

	void Update() {
		// A timeHide of -1 means nothing is shown.
		if (timeHide >= 0 && Time.time >= timeHide) {
			Reset();
		}
	}

	public void Show(string text, float time) {
		labelInfo.text = text;
		labelInfo.enabled = true;
		timeHide = Time.time + time;
	}

	public void Reset() {
		timeHide = -1f;
		labelInfo.text = string.Empty;
		labelInfo.enabled = false;
	}
}
