// Stand-in for the game's own server behind CloudScore (scores.php and do.php): a small HTTP server
// on this machine (127.0.0.1) that keeps what it is sent in memory and answers from it, in the
// forms CloudScore reads. Tests start it in-process (GameServer.Start()); Program.cs runs it as a
// program of its own. The host points CloudScore's URLs at it with the GAME_SERVER setting.
// g is the game id (one a score board), i the player's id; h signs the request:
// md5(d + "_" + secret), with the secret the game signs with.
//
// scores.php
//   a=s  n=name d=score h: keeps the player's best score; "true", or "false" when d or h is wrong.
//   a=lf fr=friends' ids (comma-separated) p=page li=page size: the player and those friends who
//        have a score, ranked by score: {"userScore":"..","userRank":"..","data":[{"user":{"id":
//        "..","name":".."},"score":"..","rank":".."}]} (data holds the friends, not the player).
// do.php (the cloud save: one a game id and player)
//   a=s  v=version d=data h: a version above the saved one replaces it ("true"); one at or below it
//        is a stale save from another device: the saved data stays, and loads report a conflict
//        until it is resolved ("false").
//   a=l  {"found":false}, or {"found":true,"conflict":..,"version":..,"data1":".."}.
//   a=r  d h: the data replaces the saved one and the conflict is cleared ("true").
// settings/<game>.php  RemoteSettings' JSON: the text of settings.json (video_platforms: the video
//        networks, in the order AdVideoManager tries them).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class GameServer : IDisposable {
	/// <summary>The secret the game signs with (CloudScore.CloudSaveSecret as the scene leaves it).</summary>
	public const string DefaultSecret = "YOUR_CLOUDSAVE_SECRET";

	class Score { public string name; public int score; }
	class Save { public string data; public int version; public bool conflict; }

	/// <summary>Scores by game id, then player id.</summary>
	readonly Dictionary<string, Dictionary<string, Score>> boards = new Dictionary<string, Dictionary<string, Score>>();
	/// <summary>Cloud saves by game id and player id.</summary>
	readonly Dictionary<string, Save> saves = new Dictionary<string, Save>();
	readonly HttpListener listener = new HttpListener();
	readonly string secret;

	/// <summary>The server's address, e.g. "http://127.0.0.1:8085" (the GAME_SERVER setting).</summary>
	public string Url { get; private set; }
	/// <summary>Where each request and its answer are written; Console by default.</summary>
	public Action<string> Log = Console.WriteLine;

	GameServer(string url, string secret) {
		Url = url;
		this.secret = secret;
		listener.Prefixes.Add(url + "/");
	}

	/// <summary>Starts listening on 127.0.0.1 at the port (0: a free one).</summary>
	public static GameServer Start(int port = 0, string secret = DefaultSecret) {
		if (port == 0) {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		GameServer server = new GameServer("http://127.0.0.1:" + port, secret);
		server.listener.Start();
		new Thread(server.Serve) { IsBackground = true, Name = "GameServer" }.Start();
		return server;
	}

	public void Dispose() { listener.Close(); }

	void Serve() {
		while (listener.IsListening) {
			HttpListenerContext context;
			try { context = listener.GetContext(); } catch (Exception) { return; }
			NameValueCollection q = HttpUtility.ParseQueryString(context.Request.Url.Query);
			string page = context.Request.Url.AbsolutePath.Trim('/'), answer;
			lock (this) answer = page == "scores.php" ? Scores(q) : page == "do.php" ? CloudSave(q) : page.StartsWith("settings/") ? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")) : null;
			if (Log != null) Log("[server] " + page + " a=" + q["a"] + " g=" + q["g"] + " i=" + q["i"] + " -> " + (answer == null ? "404" : answer.Length > 200 ? answer.Substring(0, 200) + "..." : answer));
			byte[] body = Encoding.UTF8.GetBytes(answer ?? "not found");
			// The asker may be gone, or the server closed meanwhile.
			try {
				context.Response.StatusCode = answer == null ? 404 : 200;
				context.Response.ContentType = answer != null && answer.StartsWith("{") ? "application/json" : "text/plain";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			} catch (Exception) { }
		}
	}

	bool Signed(NameValueCollection q) { return q["d"] != null && q["h"] == Md5(q["d"] + "_" + secret); }

	static string Md5(string text) {
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	static int Int(string s, int otherwise) { int n; return int.TryParse(s, out n) ? n : otherwise; }

	string Scores(NameValueCollection q) {
		string id = q["i"] ?? string.Empty;
		Dictionary<string, Score> board;
		if (!boards.TryGetValue(q["g"] ?? string.Empty, out board)) boards[q["g"] ?? string.Empty] = board = new Dictionary<string, Score>();
		Score mine;
		board.TryGetValue(id, out mine);
		if (q["a"] == "s") {
			int score;
			if (id == string.Empty || !int.TryParse(q["d"], out score) || !Signed(q)) return "false";
			if (mine == null) board[id] = mine = new Score { score = score };
			mine.name = q["n"] ?? mine.name ?? string.Empty;
			mine.score = Math.Max(mine.score, score);
			return "true";
		}
		if (q["a"] == "lf") {
			List<string> ranked = new List<string> { id };
			foreach (string friend in (q["fr"] ?? string.Empty).Split(','))
				if (friend != string.Empty && board.ContainsKey(friend) && !ranked.Contains(friend)) ranked.Add(friend);
			ranked = ranked.OrderByDescending(p => board.ContainsKey(p) ? board[p].score : 0).ToList();
			int size = Int(q["li"], 100);
			List<object> data = new List<object>();
			foreach (string friend in ranked.Where(p => p != id).Skip(Int(q["p"], 0) * size).Take(size))
				data.Add(new Dictionary<string, object> {
					{ "user", new Dictionary<string, object> { { "id", friend }, { "name", board[friend].name } } },
					{ "score", board[friend].score.ToString() }, { "rank", (ranked.IndexOf(friend) + 1).ToString() } });
			return JsonSerializer.Serialize(new Dictionary<string, object> {
				{ "userScore", (mine != null ? mine.score : 0).ToString() }, { "userRank", (ranked.IndexOf(id) + 1).ToString() }, { "data", data } });
		}
		return "false";
	}

	string CloudSave(NameValueCollection q) {
		string key = q["g"] + "/" + q["i"];
		Save save;
		saves.TryGetValue(key, out save);
		if (q["a"] == "l") {
			if (save == null) return JsonSerializer.Serialize(new Dictionary<string, object> { { "found", false } });
			return JsonSerializer.Serialize(new Dictionary<string, object> { { "found", true }, { "conflict", save.conflict }, { "version", save.version }, { "data1", save.data } });
		}
		if (string.IsNullOrEmpty(q["i"]) || !Signed(q)) return "false";
		if (q["a"] == "s") {
			int version = Int(q["v"], -1);
			if (version < 0) return "false";
			if (save != null && version <= save.version) {
				save.conflict = true;
				return "false";
			}
			saves[key] = new Save { data = q["d"], version = version };
			return "true";
		}
		if (q["a"] == "r") {
			if (save == null) saves[key] = save = new Save();
			save.data = q["d"];
			save.conflict = false;
			return "true";
		}
		return "false";
	}
}
