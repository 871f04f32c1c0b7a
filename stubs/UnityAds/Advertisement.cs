// Stand-in for Unity Ads (UnityEngine.Advertisements): always initialized and ready; Show plays
// the ad through at once and hands ShowResult.Finished to the options' resultCallback.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static string gameId;
		public static bool isInitialized;

		/// <summary>The zone of every ad shown, in order.</summary>
		public static readonly List<string> Shown = new List<string>();

		public static void Initialize(string appId, bool testMode) {
			gameId = appId;
			isInitialized = true;
			Debug.Log("[UnityAds] Initialize " + appId);
		}

		public static bool isReady() { return true; }

		public static void Show(string zoneId, ShowOptions options) {
			Shown.Add(zoneId);
			Debug.Log("[UnityAds] Show " + zoneId + " finished");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
