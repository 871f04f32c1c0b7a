// Stand-in for the Tappx SDK's TappxManagerUnity: an interstitial is always ready, and showing
// one completes at once as seen; each show is counted and logged.
using UnityEngine;

public class TappxManagerUnity {
	public static TappxManagerUnity instance = new TappxManagerUnity();

	/// <summary>How many interstitials were shown.</summary>
	public static int InterstitialsShown;

	public void showInterstitial() {
		InterstitialsShown++;
		Debug.Log("[Tappx] showInterstitial (seen)");
	}
}
