/*
 * Subscribes to the quality-change event in Awake and applies the current quality right away. The
 * renderer is shown at quality 2 or 3 and hidden at 0 or 1; other values leave it unchanged, and
 * OnDestroy unsubscribes.
 */
using UnityEngine;

public class CoinGlowQualitySettings : MonoBehaviour {

	void Awake () {
		GlobalData.eventQualityChanged += OnQualityChanged;
		OnQualityChanged (GlobalData.quality);
	}

	void OnDestroy () {
		GlobalData.eventQualityChanged -= OnQualityChanged;
	}

	void OnQualityChanged (int quality) {
		switch (quality) {
		case 0:
			if (renderer != null) {
				renderer.enabled = false;
			}
			break;
		case 1:
			if (renderer != null) {
				renderer.enabled = false;
			}
			break;
		case 2:
			if (renderer != null) {
				renderer.enabled = true;
			}
			break;
		case 3:
			if (renderer != null) {
				renderer.enabled = true;
			}
			break;
		}
	}
}
