// Stand-in for the phone's Java side behind AndroidJavaObject / AndroidJavaClass: the Unity
// activity (Play Games, Google Play billing, AdMob banner and interstitial, share, notifications,
// requests), the analytics tracker and the display metrics. Every call is kept in Phone.Calls and
// written to the log (one without arguments only the first time: the game polls some every frame),
// and answered plainly:
// - Play Games: not signed in until "signInGames"; what is sent is kept; no leaderboard data.
// - billing: answers unpaid. A purchase stays pending and nothing is awarded; only a test's own
//   call (Phone.CompletePurchase, CancelPurchase) settles one. The prices come from the store's
//   catalogue, stubs/Android/prices.json (a price by product id).
// - ads: always ready; a shown interstitial counts as seen.
// - display: 720x1280 (Screen.width x height) at 320 dpi, density 2.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhoneCall {
	public string target, method;
	public object[] args;
	public override string ToString() {
		string[] a = new string[args.Length];
		for (int i = 0; i < args.Length; i++) a[i] = args[i] == null ? "null" : args[i].ToString();
		return target + "." + method + "(" + string.Join(", ", a) + ")";
	}
}

public class PhoneNotification {
	public string title, text, id;
	public int millisFromNow;
}

public static class Phone {
	public const string UnityPlayer = "com.unity3d.player.UnityPlayer";
	public const string Activity = "com.unity3d.player.UnityPlayerActivity";
	public const string Tracker = "com.melrotia.androidtracker.Alerts";
	const string WindowManager = "android.view.WindowManager", Display = "android.view.Display", DisplayMetrics = "android.util.DisplayMetrics";

	// billing answers, as InAppAndroid reads them
	public const int IAB_OK = 0, IAB_PENDING = 1, IAB_CANCEL = 2;

	/// <summary>Every call made on a Java object, in order.</summary>
	public static readonly List<PhoneCall> Calls = new List<PhoneCall>();
	static readonly HashSet<string> logged = new HashSet<string>();

	public static int VersionCode = 1;

	// Play Games
	public static bool SignedIn;
	public static string PlayerId = "g1000", PlayerName = "Player";
	public static readonly Dictionary<string, int> LeaderboardScores = new Dictionary<string, int>();
	public static readonly List<string> UnlockedAchievements = new List<string>();
	public static int DefaultCloudKey;

	// billing
	public static int BillingState = IAB_PENDING;
	public static string BillingSku = string.Empty;
	public static string PendingPurchase;
	/// <summary>The prices the store reports, by sku: its catalogue.</summary>
	public static readonly Dictionary<string, string> Prices = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Android", "prices.json")));

	// ads, notifications
	public static bool AdsDisabled;
	public static readonly List<PhoneNotification> Notifications = new List<PhoneNotification>();

	// display
	public static int DensityDpi = 320;
	public static float Density = 2f;

	static AndroidJavaObject activity;

	/// <summary>Test hook: the store reports the pending purchase (or the given sku) as paid.</summary>
	public static bool CompletePurchase(string sku = null) { return Settle(IAB_OK, sku); }
	/// <summary>Test hook: the buyer backs out of the pending purchase.</summary>
	public static bool CancelPurchase(string sku = null) { return Settle(IAB_CANCEL, sku); }
	static bool Settle(int state, string sku) {
		sku = sku ?? PendingPurchase;
		if (sku == null) { Debug.Log("[phone] no purchase is pending"); return false; }
		PendingPurchase = null;
		BillingState = state;
		BillingSku = sku;
		Debug.Log("[phone] purchase " + sku + " -> state " + state + " (by the test)");
		return true;
	}

	internal static T To<T>(object v) {
		if (v == null) return default(T);
		if (v is T t) return t;
		return (T)Convert.ChangeType(v, typeof(T));
	}

	static AndroidJavaObject New(string className) { return new AndroidJavaObject(className, true); }

	internal static void Created(AndroidJavaObject o, object[] args) {
		Debug.Log("[phone] new " + o.className);
		if (o.className == DisplayMetrics) {
			foreach (string f in new[] { "density", "scaledDensity", "xdpi", "ydpi" }) o.fields[f] = 0f;
			foreach (string f in new[] { "densityDpi", "widthPixels", "heightPixels" }) o.fields[f] = 0;
		}
	}

	internal static object GetStatic(string className, string field) {
		if (className == UnityPlayer && field == "currentActivity") {
			if (activity == null) activity = New(Activity);
			return activity;
		}
		Debug.LogWarning("[phone] no static field " + className + "." + field);
		return null;
	}

	internal static object Call(AndroidJavaObject target, string method, object[] args) {
		args = args ?? new object[0];
		PhoneCall call = new PhoneCall { target = target.className, method = method, args = args };
		Calls.Add(call);
		if (args.Length > 0 || logged.Add(target.className + "." + method)) Debug.Log("[phone] " + call);
		switch (target.className) {
			case Activity: return ActivityCall(method, args);
			case Tracker: return null;
			case WindowManager: if (method == "getDefaultDisplay") return New(Display); break;
			case Display:
				if (method == "getMetrics" && args.Length == 1 && args[0] is AndroidJavaObject dm) { FillMetrics(dm); return null; }
				break;
		}
		Debug.LogWarning("[phone] " + target.className + " has no method " + method);
		return null;
	}

	static void FillMetrics(AndroidJavaObject dm) {
		dm.fields["density"] = Density;
		dm.fields["scaledDensity"] = Density;
		dm.fields["densityDpi"] = DensityDpi;
		dm.fields["xdpi"] = (float)DensityDpi;
		dm.fields["ydpi"] = (float)DensityDpi;
		dm.fields["widthPixels"] = Screen.width;
		dm.fields["heightPixels"] = Screen.height;
	}

	static string Arg(object[] args, int i) { return i < args.Length && args[i] != null ? args[i].ToString() : string.Empty; }
	static int IntArg(object[] args, int i) { return i < args.Length && args[i] != null ? Convert.ToInt32(args[i]) : 0; }

	static object ActivityCall(string method, object[] args) {
		switch (method) {
			case "getVersionCode": return VersionCode;
			case "getWindowManager": return New(WindowManager);

			// Play Games
			case "isSignedIn": return SignedIn;
			case "signInGames": SignedIn = true; return null;
			case "signOutGames": SignedIn = false; return null;
			case "getShowNameGame": return SignedIn ? PlayerName : string.Empty;
			case "getPlayerId": return SignedIn ? PlayerId : string.Empty;
			case "sendScoreGame": {
				string board = Arg(args, 0);
				int score = IntArg(args, 1), best;
				LeaderboardScores[board] = LeaderboardScores.TryGetValue(board, out best) ? Math.Max(best, score) : score;
				return null;
			}
			case "sendAchievementGame":
				if (!UnlockedAchievements.Contains(Arg(args, 0))) UnlockedAchievements.Add(Arg(args, 0));
				return null;
			case "sendIncrementalAchievementGame":
			case "showLeaderboardsGames":
			case "showAchievementsGames":
			case "requestPlayerAvatarUrlGame":
			case "fetchNewImageGame":
			case "loadCloudDataGames":
				return null;
			case "getAvatarUrlGame": return string.Empty;
			case "getLeaderboardsDataTopGame":
			case "getLeaderboardsDataCenteredGame":
			case "getLeaderboardMetaDataFriendsGame":
			case "getThreeRandomFriends":
				return "[]";
			case "isLoadedImageGame": return false;
			case "getLoadedImageGame": return new byte[0];
			case "getDefaultKeyGames": return DefaultCloudKey;
			case "setDefaultKeyGames": DefaultCloudKey = IntArg(args, 0); return null;
			case "saveCloudDataGames":
			case "resolveConflictCloudDataGames":
			case "showRequestList":
			case "sendRequest":
			case "getRequests":
			case "loadRequests":
			case "acceptRequests":
			case "dismissRequests":
				return null;

			// billing
			case "setProductsIAB": {
				Dictionary<string, object> prices = new Dictionary<string, object>();
				foreach (object sku in (System.Collections.ArrayList)fastJSON.JsonParser.JsonDecode(Arg(args, 0)))
					if (Prices.ContainsKey(sku.ToString())) prices[sku.ToString()] = Prices[sku.ToString()];
				return System.Text.Json.JsonSerializer.Serialize(prices);
			}
			case "purchaseIAB":
				PendingPurchase = Arg(args, 0);
				Debug.Log("[phone] purchase " + PendingPurchase + " pending (unpaid)");
				return null;
			case "getResponseStateIAB": return BillingState;
			case "getSKU": return BillingSku;
			case "restorePurchasesIAB": return null;
			case "unityMessageReadIAB":
				BillingState = IAB_PENDING;
				BillingSku = string.Empty;
				return null;

			// ads
			case "setupAds":
			case "createInterstitial":
			case "showAd":
			case "hideAd":
				return null;
			case "disableAds": AdsDisabled = true; return null;
			case "isInterstitialReady": return !AdsDisabled;
			case "showInterstitial": return !AdsDisabled;
			case "getAdHeight": return AdsDisabled ? 0 : (int)(50 * Density);
			case "getAdWidth": return AdsDisabled ? 0 : (int)(320 * Density);

			// share, notifications
			case "shareIntent":
			case "shareImageIntent":
				return null;
			case "createNotification":
				Notifications.Add(new PhoneNotification { title = Arg(args, 0), text = Arg(args, 1), millisFromNow = IntArg(args, 2), id = Arg(args, 3) });
				return null;
		}
		Debug.LogWarning("[phone] the activity has no method " + method);
		return null;
	}
}
