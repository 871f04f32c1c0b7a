// Stand-in for the Facebook SDK (FB, FBResult, FacebookDelegate, Facebook.HttpMethod): no network.
// Init succeeds; Login signs in a local user read from the FB_USER setting (a JSON file path or
// JSON text) and keeps the sign-in, as the SDK keeps its token, in the file beside the prefs
// (PREFS_FILE + ".fb"): Init finds the user signed in until Logout. API answers "/me", "/me/friends", "/me/apprequests", scores and achievements from
// that user's data and from what was posted, in the Graph API's JSON shape; AppRequest and Feed
// answer as sent (a request id, a post id). Each call is written to the log.
//
// FB_USER, all keys optional (default: user "1000" named "Player", no friends):
//   {"id":"1000","name":"Player",
//    "friends":[{"id":"1001","name":"Ann","score":1200}],        friends who play the game
//    "invitable":[{"id":"2001","name":"Bob"}],                    friends an invite goes to
//    "requests":[{"id":"r1","from":{"id":"1001","name":"Ann"},"data":"invite_request"}],
//    "app_achievements":[{"id":"a1","title":"..","url":"..","description":"..",
//                         "image":[{"url":".."}],"data":{"points":10}}]}
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Facebook {
	public enum HttpMethod { GET, POST, DELETE }
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);

public class FBResult {
	public FBResult(string text, string error = null) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB {
	public static string AppId = "1000000000";
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = string.Empty;

	/// <summary>The signed-in user's data (the FB_USER setting), null while signed out.</summary>
	public static Dictionary<string, object> User { get; private set; }
	/// <summary>What the game posted: its score and its achievements.</summary>
	public static readonly List<string> PostedAchievements = new List<string>();
	public static int? PostedScore;
	static int nextId = 1;
	static string token { get { return PlayerPrefs.file + ".fb"; } }

	/// <summary>
	/// The onHideUnity handler is taken but never called here, since no Facebook screen is ever
	/// shown over the game; the SDK calls it when its dialogs hide or restore the game.
	/// </summary>
	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null) {
		if (File.Exists(token)) SignIn();
		Debug.Log("[FB] Init" + (IsLoggedIn ? ", signed in as " + UserId : ""));
		if (onInitComplete != null) onInitComplete();
	}

	/// <summary>
	/// No login dialog is shown and nothing can be declined: whatever scope is asked for is echoed
	/// back as granted_scopes, whereas the SDK grants only what the user accepts.
	/// </summary>
	public static void Login(string scope = "", FacebookDelegate callback = null) {
		SignIn();
		File.WriteAllText(token, "local-" + UserId);
		Debug.Log("[FB] Login " + UserId + " (" + User["name"] + ") scope " + scope);
		Answer(callback, Json(new Dictionary<string, object> { { "user_id", UserId }, { "access_token", "local-" + UserId }, { "granted_scopes", scope } }), null);
	}

	public static void Logout() {
		Debug.Log("[FB] Logout");
		IsLoggedIn = false;
		UserId = string.Empty;
		User = null;
		File.Delete(token);
	}

	static void SignIn() {
		User = LoadUser();
		UserId = (string)User["id"];
		IsLoggedIn = true;
	}

	/// <summary>options: recipients chosen beforehand; with none, the invite goes to the user's invitable friends.</summary>
	public static void AppRequest(string message, string[] options = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null) {
		if (!IsLoggedIn) { Answer(callback, null, "Not logged in"); return; }
		List<object> to = new List<object>();
		if (options != null) to.AddRange(options);
		else foreach (Dictionary<string, object> f in List(User, "invitable")) to.Add(Str(f, "id"));
		if (excludeIds != null) to.RemoveAll(id => Array.IndexOf(excludeIds, (string)id) >= 0);
		if (maxRecipients.HasValue && to.Count > maxRecipients.Value) to.RemoveRange(maxRecipients.Value, to.Count - maxRecipients.Value);
		string requestId = (nextId++).ToString();
		Debug.Log("[FB] AppRequest " + requestId + " \"" + message + "\" to " + to.Count);
		Answer(callback, Json(new Dictionary<string, object> { { "request", requestId }, { "to", to } }), null);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null) {
		string postId = (IsLoggedIn ? UserId : "0") + "_" + (nextId++);
		Debug.Log("[FB] Feed " + postId + " " + linkCaption + ": " + linkDescription);
		Answer(callback, Json(new Dictionary<string, object> { { "id", postId } }), null);
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null) {
		string error = null;
		string text = Graph(query, method, formData, ref error);
		Debug.Log("[FB] API " + method + " " + query + (error != null ? " -> error: " + error : ""));
		Answer(callback, text, error);
	}

	/// <summary>
	/// Answer calls the callback at once, before Login, AppRequest, Feed or API returns, unlike the
	/// SDK, which delivers its results later; code written after one of those calls runs only after
	/// its callback in this stub.
	/// </summary>
	static void Answer(FacebookDelegate callback, string text, string error) {
		if (callback != null) callback(new FBResult(text ?? string.Empty, error));
	}

	static string Graph(string query, Facebook.HttpMethod method, Dictionary<string, string> form, ref string error) {
		if (!IsLoggedIn) { error = "An active access token must be used"; return null; }
		string path = query.Split('?')[0].Trim('/');
		string[] parts = path.Split('/');
		bool mine = parts[0] == "me" || parts[0] == UserId;
		string edge = parts.Length > 1 ? parts[1] : string.Empty;

		if (method == Facebook.HttpMethod.DELETE && parts.Length == 1 && !mine) {
			ArrayList requests = List(User, "requests");
			foreach (Dictionary<string, object> r in requests)
				if (Str(r, "id") == parts[0]) { requests.Remove(r); return "true"; }
			error = "Unknown object " + parts[0];
			return null;
		}
		if (mine && edge == string.Empty && method == Facebook.HttpMethod.GET) {
			return Json(new Dictionary<string, object> {
				{ "id", UserId }, { "first_name", Str(User, "name") }, { "name", Str(User, "name") },
				{ "friends", new Dictionary<string, object> { { "data", Friends() } } } });
		}
		if (mine && edge == "friends" && method == Facebook.HttpMethod.GET) return Data(Friends());
		if (mine && edge == "apprequests" && method == Facebook.HttpMethod.GET) {
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> r in List(User, "requests")) {
				Dictionary<string, object> x = new Dictionary<string, object>(r);
				x["id"] = Str(r, "id");
				Dictionary<string, object> from = r.ContainsKey("from") ? r["from"] as Dictionary<string, object> : null;
				if (from != null) x["from"] = new Dictionary<string, object> { { "id", Str(from, "id") }, { "name", Str(from, "name") } };
				if (!x.ContainsKey("created_time")) x["created_time"] = "2015-01-01T00:00:00+0000";
				list.Add(x);
			}
			return Data(list);
		}
		if (edge == "scores") {
			if (mine && method == Facebook.HttpMethod.POST) {
				int score;
				if (form == null || !form.ContainsKey("score") || !int.TryParse(form["score"], out score)) { error = "score is missing"; return null; }
				PostedScore = score;
				return "true";
			}
			if (method == Facebook.HttpMethod.GET && (mine || parts[0] == AppId)) {
				List<object> list = new List<object>();
				if (PostedScore.HasValue) list.Add(ScoreEntry(UserId, Str(User, "name"), PostedScore.Value));
				if (!mine)
					foreach (Dictionary<string, object> f in List(User, "friends"))
						if (f.ContainsKey("score")) list.Add(ScoreEntry(Str(f, "id"), Str(f, "name"), (int)Convert.ToDouble(f["score"])));
				list.Sort((a, b) => ((int)((Dictionary<string, object>)b)["score"]).CompareTo((int)((Dictionary<string, object>)a)["score"]));
				return Data(list);
			}
		}
		if (edge == "achievements") {
			if (parts[0] == AppId && method == Facebook.HttpMethod.GET) return Data(new List<object>(List(User, "app_achievements").ToArray()));
			if (mine && method == Facebook.HttpMethod.POST) {
				if (form == null || !form.ContainsKey("achievement")) { error = "achievement is missing"; return null; }
				if (!PostedAchievements.Contains(form["achievement"])) PostedAchievements.Add(form["achievement"]);
				return Json(new Dictionary<string, object> { { "id", AchievementInstance(form["achievement"]) } });
			}
			if (mine && method == Facebook.HttpMethod.GET) {
				List<object> list = new List<object>();
				foreach (string a in PostedAchievements)
					list.Add(new Dictionary<string, object> {
						{ "id", AchievementInstance(a) },
						{ "data", new Dictionary<string, object> { { "achievement", new Dictionary<string, object> { { "id", a }, { "url", a } } } } },
						{ "likes", new Dictionary<string, object> { { "count", 0 } } },
						{ "comments", new Dictionary<string, object> { { "count", 0 } } } });
				return Data(list);
			}
		}
		error = "Unsupported request " + method + " " + query;
		return null;
	}

	static string AchievementInstance(string achievement) { return UserId + "_ach_" + (PostedAchievements.IndexOf(achievement) + 1); }

	static Dictionary<string, object> ScoreEntry(string id, string name, int score) {
		return new Dictionary<string, object> { { "user", new Dictionary<string, object> { { "id", id }, { "name", name } } }, { "score", score } };
	}

	static List<object> Friends() {
		List<object> list = new List<object>();
		foreach (Dictionary<string, object> f in List(User, "friends"))
			list.Add(new Dictionary<string, object> { { "id", Str(f, "id") }, { "name", Str(f, "name") } });
		return list;
	}

	static string Data(List<object> list) { return Json(new Dictionary<string, object> { { "data", list } }); }
	static string Json(object o) { return JsonSerializer.Serialize(o); }

	static string Str(Dictionary<string, object> d, string key) {
		object v = d != null && d.ContainsKey(key) ? d[key] : null;
		if (v is double n) return ((long)n).ToString();
		return v == null ? string.Empty : v.ToString();
	}

	static ArrayList List(Dictionary<string, object> d, string key) {
		ArrayList l = d != null && d.ContainsKey(key) ? d[key] as ArrayList : null;
		if (l == null) { l = new ArrayList(); if (d != null) d[key] = l; }
		return l;
	}

	/// <summary>The local user: the FB_USER setting (a file path or JSON text), or "1000" named "Player".</summary>
	static Dictionary<string, object> LoadUser() {
		string setting = Environment.GetEnvironmentVariable("FB_USER");
		Dictionary<string, object> user = null;
		if (!string.IsNullOrEmpty(setting)) {
			string json = setting.TrimStart().StartsWith("{") ? setting : File.Exists(setting) ? File.ReadAllText(setting) : null;
			user = fastJSON.JsonParser.JsonDecode(json) as Dictionary<string, object>;
			if (user == null) Debug.LogError("[FB] FB_USER is neither a JSON object nor a JSON file: " + setting);
		}
		if (user == null) user = new Dictionary<string, object>();
		string id = Str(user, "id");
		user["id"] = id == string.Empty ? "1000" : id;
		if (Str(user, "name") == string.Empty) user["name"] = Str(user, "first_name") == string.Empty ? "Player" : Str(user, "first_name");
		return user;
	}
}
