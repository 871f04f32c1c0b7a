// Stand-in for the phone's Java side behind AndroidJavaObject / AndroidJavaClass: the Unity
// activity (Play Games, Google Play billing, AdMob banner and interstitial, share, notifications,
// requests), the analytics tracker and the display metrics. Every call is kept in Phone.Calls and
// written to the log (one without arguments only the first time: the game polls some every frame),
// and answered plainly:
// - Play Games: not signed in until "signInGames"; what is sent is kept; no leaderboard data.
// - billing: answers unpaid. A purchase stays pending and nothing is awarded; only a test's own
//   call (Phone.CompletePurchase, CancelPurchase, FailPurchase, CompleteRestore) settles one.
//   The store has no prices unless a test puts them in Phone.Prices.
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
	public const int IAB_OK = 0, IAB_PENDING = 1, IAB_CANCEL = 2, IAB_FAIL = 3, IAB_RESTORE = 4;

	/// <summary>Every call made on a Java object, in order.</summary>
	public static readonly List<PhoneCall> Calls = new List<PhoneCall>();
	static readonly HashSet<string> logged = new HashSet<string>();

	public static int VersionCode = 1;

	// Play Games
	public static bool SignedIn;
	public static string PlayerId = "g1000", PlayerName = "Player";
	public static readonly Dictionary<string, int> LeaderboardScores = new Dictionary<string, int>();
	public static readonly List<string> UnlockedAchievements = new List<string>();
	public static readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();
	public static readonly Dictionary<int, string> CloudSaves = new Dictionary<int, string>();
	public static int DefaultCloudKey;

	// billing
	public static int BillingState = IAB_PENDING;
	public static string BillingSku = string.Empty;
	public static string PendingPurchase;
	public static readonly List<string> Products = new List<string>(), PermanentProducts = new List<string>();
	/// <summary>The prices the store reports, by sku: none unless a test gives some.</summary>
	public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

	// ads, notifications
	public static bool BannerShown, AdsDisabled;
	public static int InterstitialsShown;
	public static readonly List<PhoneNotification> Notifications = new List<PhoneNotification>();

	// display
	public static int DensityDpi = 320;
	public static float Density = 2f;

	static AndroidJavaObject activity;

	/// <summary>Test hook: a freshly started phone (nothing recorded, signed out, no purchase pending).</summary>
	public static void Reset() {
		Calls.Clear();
		SignedIn = false;
		LeaderboardScores.Clear(); UnlockedAchievements.Clear(); AchievementSteps.Clear(); CloudSaves.Clear();
		DefaultCloudKey = 0;
		BillingState = IAB_PENDING; BillingSku = string.Empty; PendingPurchase = null;
		Products.Clear(); PermanentProducts.Clear(); Prices.Clear();
		BannerShown = false; AdsDisabled = false; InterstitialsShown = 0;
		Notifications.Clear();
	}

	/// <summary>Test hook: the store reports the pending purchase (or the given sku) as paid.</summary>
	public static bool CompletePurchase(string sku = null) { return Settle(IAB_OK, sku); }
	/// <summary>Test hook: the buyer backs out of the pending purchase.</summary>
	public static bool CancelPurchase(string sku = null) { return Settle(IAB_CANCEL, sku); }
	/// <summary>Test hook: the store fails the pending purchase.</summary>
	public static bool FailPurchase(string sku = null) { return Settle(IAB_FAIL, sku); }
	/// <summary>Test hook: the store restores these skus as already owned.</summary>
	public static void CompleteRestore(params string[] skus) {
		if (skus.Length == 0) return;
		BillingState = IAB_RESTORE;
		BillingSku = "[\"" + string.Join("\",\"", skus) + "\"]";
		Debug.Log("[phone] restore " + BillingSku + " (by the test)");
	}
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
			case "sendIncrementalAchievementGame": {
				int steps;
				AchievementSteps.TryGetValue(Arg(args, 0), out steps);
				AchievementSteps[Arg(args, 0)] = steps + IntArg(args, 1);
				return null;
			}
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
				CloudSaves[IntArg(args, 0)] = Arg(args, 1);
				return null;
			case "showRequestList":
			case "sendRequest":
			case "getRequests":
			case "loadRequests":
			case "acceptRequests":
			case "dismissRequests":
				return null;

			// billing
			case "setProductsIAB": {
				Products.Clear(); PermanentProducts.Clear();
				AddSkus(Products, Arg(args, 0));
				AddSkus(PermanentProducts, Arg(args, 1));
				Dictionary<string, object> prices = new Dictionary<string, object>();
				foreach (string sku in Products) if (Prices.ContainsKey(sku)) prices[sku] = Prices[sku];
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
				return null;
			case "showAd": if (!AdsDisabled) BannerShown = true; return null;
			case "hideAd": BannerShown = false; return null;
			case "disableAds": AdsDisabled = true; BannerShown = false; return null;
			case "isInterstitialReady": return !AdsDisabled;
			case "showInterstitial":
				if (AdsDisabled) return false;
				InterstitialsShown++;
				return true;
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

	static void AddSkus(List<string> list, string json) {
		System.Collections.ArrayList skus = fastJSON.JsonParser.JsonDecode(json) as System.Collections.ArrayList;
		if (skus != null) foreach (object s in skus) list.Add(s.ToString());
	}
}
