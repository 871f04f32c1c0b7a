// The start: does Unity's part and no more. Builds the scene (Scene.cs), runs the frame loop, turns
// typed commands into touches, key presses and button clicks, and prints what the game logs and,
// on request, what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host {
	public const string Commands = "wait <seconds> | tap | swipe left|right|up|down | click <object> | key escape | app pause|resume | screen | quit";

	/// <summary>Builds the scene and loads it, as Unity does when the game starts.</summary>
	public static void Launch() {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scene.Build();
		EngineLoop.LoadScene();
		Frames(1);
	}

	public static void Frames(int n) { for (int i = 0; i < n && !EngineLoop.Quitting; i++) EngineLoop.Frame(); }
	public static void Wait(float seconds) { Frames(Mathf.CeilToInt(seconds / EngineLoop.Step)); }

	static Touch T(TouchPhase phase, Vector2 p) { return new Touch { fingerId = 0, phase = phase, position = p, tapCount = 1, deltaTime = EngineLoop.Step }; }

	/// <summary>Runs one typed command; returns what it prints.</summary>
	public static string Run(string line) {
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		string arg = w.Length > 1 ? w[1].Trim() : "";
		Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f);
		switch (w[0]) {
			case "wait":
				Wait(float.Parse(arg, CultureInfo.InvariantCulture));
				return "";
			case "tap":
				Input.QueueTouches(new[] { T(TouchPhase.Began, c) }, new[] { T(TouchPhase.Ended, c) });
				Frames(3);
				return "";
			case "swipe":
				Vector2 d = arg == "left" ? new Vector2(-300, 0) : arg == "right" ? new Vector2(300, 0) : arg == "up" ? new Vector2(0, 300) : arg == "down" ? new Vector2(0, -300) : Vector2.zero;
				if (d == Vector2.zero) return "swipe left|right|up|down";
				Input.QueueTouches(new[] { T(TouchPhase.Began, c) }, new[] { T(TouchPhase.Moved, c + d) }, new[] { T(TouchPhase.Ended, c + d) });
				Frames(4);
				return "";
			case "click":
				return arg == "" ? "click <object>" : Click(arg);
			case "key":
				if (arg != "escape") return "key escape";
				Input.PressKey(KeyCode.Escape);
				Frames(2);
				return "";
			case "app":
				// The phone sends the app to the background or brings it back; Unity writes the prefs as it goes.
				if (arg != "pause" && arg != "resume") return "app pause|resume";
				EngineLoop.Broadcast("OnApplicationPause", arg == "pause");
				if (arg == "pause") PlayerPrefs.Save();
				Frames(1);
				return "";
			case "screen":
				return ScreenText();
			default:
				return "commands: " + Commands;
		}
	}

	/// <summary>A click as NGUI sends it: the object under the finger gets OnClick.</summary>
	public static string Click(string name) {
		GameObject go = FindVisible(name);
		if (go == null) return "no visible object " + name;
		UICamera.lastHit = new RaycastHit { collider = go.GetComponent<Collider>(), point = go.transform.position };
		UICamera.hoveredObject = go;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Frames(2);
		return "";
	}

	static GameObject FindVisible(string name) {
		GameObject exact = GameObject.Find(name);
		if (exact != null) return exact;
		foreach (UIButton b in UnityEngine.Object.FindObjectsOfType(typeof(UIButton)).Cast<UIButton>())
			if (b.name == name || b.name.EndsWith(name, StringComparison.OrdinalIgnoreCase)) return b.gameObject;
		return null;
	}

	static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

	/// <summary>What the screen shows: UI state, the shown panel, the visible labels, the totals, the visible sprites by name.</summary>
	public static string ScreenText() {
		StringBuilder sb = new StringBuilder();
		UI ui = GlobalData.ui;
		sb.AppendLine("state: " + (ui != null ? ui.getState().ToString() : "none") + "   status: " + GlobalData.status);
		if (ui != null)
			foreach (UIPanelGeneric p in new UIPanelGeneric[] { ui.uiGame, ui.uiHome, ui.uiMission, ui.uiMystery, ui.uiHigh, ui.uiStore, ui.uiAch, ui.uiStats })
				if (p != null && p.visible) sb.AppendLine("panel: " + p.name);
		if (GlobalData.player != null) {
			Vector3 p = GlobalData.player.transform.position;
			sb.AppendLine(string.Format("player: x {0:F1}  y {1:F1}  z {2:F1}   zone: {3}   score: {4}", p.x, p.y, p.z, GlobalData.runState, GlobalData.score));
			StringBuilder blocs = new StringBuilder();
			foreach (Transform b in GlobalData.wgen.transform) if (b.gameObject.activeSelf) blocs.Append(b.name).Append(string.Format(" ({0:F0}) ", b.position.z));
			sb.AppendLine("blocs: " + blocs);
		}
		sb.AppendLine("coins: " + GlobalData.totalCoins + "   cups: " + GlobalData.totalCups + "   high score: " + GlobalData.highScore + "   run coins: " + GlobalData.coins);
		foreach (UILabel l in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>())
			if (l.isVisible && !string.IsNullOrEmpty(l.text)) sb.AppendLine("  " + Path(l.transform) + ": " + l.text.Replace("\n", " "));
		foreach (UISprite s in UnityEngine.Object.FindObjectsOfType(typeof(UISprite)).Cast<UISprite>())
			if (s.isVisible && !string.IsNullOrEmpty(s.spriteName)) sb.AppendLine("  " + Path(s.transform) + ": [" + s.spriteName + "]");
		return sb.ToString();
	}

	public static void Quit() {
		EngineLoop.Broadcast("OnApplicationQuit");
		PlayerPrefs.Save();
	}

	public static int Main(string[] args) {
		Launch();
		string line;
		while (!EngineLoop.Quitting && (line = Console.ReadLine()) != null) {
			if (line.Trim() == "quit") break;
			string output = Run(line);
			if (output.Length > 0) Console.WriteLine(output.TrimEnd());
		}
		Quit();
		return 0;
	}
}
