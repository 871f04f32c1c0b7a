// Stand-in for Unity Ads (UnityEngine.Advertisements): always initialized and ready; Show plays
// the ad through at once and hands ShowResult.Finished to the options' resultCallback.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static void Initialize(string appId, bool testMode) {
			Debug.Log("[UnityAds] Initialize " + appId);
		}

		public static bool isReady() { return true; }

		public static void Show(string zoneId, ShowOptions options) {
			Debug.Log("[UnityAds] Show " + zoneId + " finished");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
