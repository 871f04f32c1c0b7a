// Stand-in for the Tappx SDK's TappxManagerUnity: an interstitial is always ready, and showing
// one completes at once as seen; each show is logged.
using UnityEngine;

public class TappxManagerUnity {
	public static TappxManagerUnity instance = new TappxManagerUnity();

	public void showInterstitial() {
		Debug.Log("[Tappx] showInterstitial (seen)");
	}
}
