// Stand-in for UnityEngine's static services: Time, Input (fed by the host), Screen, Application,
// SystemInfo, PlayerPrefs (kept in the file named by the PREFS_FILE setting), Resources (files
// under Resources/ beside the build; missing art is a blank placeholder), Debug, Random, WWW (real
// HTTP, to this machine only), the settings objects and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>
	/// The engine's static services are plain public fields here, which the host sets and which
	/// Time.Advance and Input.BeginFrame and EndFrame update once a frame. Several of them, such as
	/// Time.time and Screen.width, are read-only in Unity, where they reflect the real clock and
	/// device.
	/// </summary>
	public static class Time {
		public static float time, deltaTime, unscaledTime, unscaledDeltaTime, realtimeSinceStartup, timeSinceLevelLoad;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;
		internal static void Advance(float step) {
			frameCount++;
			// realtimeSinceStartup grows by the fixed step, like game time, unlike Unity, where it
			// follows the wall clock.
			unscaledDeltaTime = step; unscaledTime += step; realtimeSinceStartup += step;
			deltaTime = step * timeScale; time += deltaTime; timeSinceLevelLoad += deltaTime;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323 }

	public static class Input {
		static readonly List<Touch> touchList = new List<Touch>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), pending = new HashSet<KeyCode>();
		static readonly Queue<Touch[]> script = new Queue<Touch[]>();
		public static Vector3 mousePosition;
		public static Vector3 acceleration;

		/// <summary>The host queues the touches of the coming frames, one array a frame.</summary>
		public static void QueueTouches(params Touch[][] frames) { foreach (Touch[] f in frames) script.Enqueue(f); }
		public static void PressKey(KeyCode k) { pending.Add(k); }
		internal static void BeginFrame() {
			touchList.Clear();
			if (script.Count > 0) touchList.AddRange(script.Dequeue());
			down.Clear(); down.UnionWith(pending); held.UnionWith(pending); pending.Clear();
			if (touchList.Count > 0) mousePosition = touchList[0].position;
		}
		internal static void EndFrame() { held.ExceptWith(down); }

		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static Touch GetTouch(int i) { return touchList[i]; }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public static class Screen {
		/// <summary>
		/// A fixed 720 by 1280 portrait screen at 320 dpi, unlike Unity, which reports the real
		/// display.
		/// </summary>
		public static int width = 720, height = 1280;
		public static float dpi = 320;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = -1;
		public static bool isPlaying = true, isEditor = false, runInBackground;
		public static string version = "1.0";
		/// <summary>The URLs the game asked the phone to open, newest last.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		/// <summary>
		/// Only records and logs the URL, unlike Unity, which hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); EngineLoop.Quitting = true; }
	}

	public static class SystemInfo {
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		/// <summary>
		/// A fixed value, unlike Unity, which reports the real graphics memory.
		/// </summary>
		public static int graphicsMemorySize = 512;
	}


	public static class RenderSettings {
		public static Color fogColor, ambientLight;
		public static float fogStartDistance, fogEndDistance, fogDensity;
		public static bool fog;
	}

	public struct LayerMask {
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Coin", "Trigger", "Ball", "", "", "", "", "", "Player" };
		public int value;
		public static int NameToLayer(string n) { return Array.IndexOf(names, n); }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	/// <summary>The saved preferences, kept in the file that the PREFS_FILE setting names.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, JsonElement> data;
		internal static string file { get { return Environment.GetEnvironmentVariable("PREFS_FILE") ?? Path.Combine(Path.GetTempPath(), "runner-prefs.json"); } }
		static Dictionary<string, JsonElement> Data {
			get {
				if (data == null)
					data = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
				return data;
			}
		}
		static void Set(string key, object v) { Data[key] = JsonSerializer.SerializeToElement(v); }
		public static void SetInt(string key, int v) { Set(key, v); }
		public static void SetFloat(string key, float v) { Set(key, v); }
		public static void SetString(string key, string v) { Set(key, v ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { return Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : def; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float def) { return Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : def; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string def) { return Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : def; }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.Remove(key); }
		public static void DeleteAll() { Data.Clear(); }
		/// <summary>
		/// The file is written only here, whereas Unity also writes preferences when the
		/// application quits.
		/// </summary>
		public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(Data)); }
	}

	public class TextAsset : Object {
		public string text;
		/// <summary>
		/// UTF-8 of the text read from the file, unlike Unity, which gives the file's raw bytes, so
		/// binary files may not come back unchanged.
		/// </summary>
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); } }
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources {
		static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
		public static Object Load(string path, Type type) {
			if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D(1, 1) { name = Path.GetFileName(path) };
			// Prefabs are never loaded: a GameObject request always gives null, unlike Unity.
			if (typeof(GameObject) == type) return null;
			foreach (string ext in new[] { "", ".txt", ".json", ".csv", ".bytes" }) {
				string f = Path.Combine(root, path + ext);
				if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
			}
			return null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug {
		/// <summary>Every line the game logged, newest last; the host and the tests read it.</summary>
		public static readonly List<string> Lines = new List<string>();
		public static bool Echo = true;
		static void Write(string s) { Lines.Add(s); if (Echo) Console.WriteLine(s); }
		public static void Log(object m) { Write(m == null ? "Null" : m.ToString()); }
		public static void Log(object m, Object context) { Log(m); }
		public static void LogWarning(object m) { Write("Warning: " + m); }
		public static void LogWarning(object m, Object context) { LogWarning(m); }
		public static void LogError(object m) { Write("Error: " + m); }
		public static void LogError(object m, Object context) { LogError(m); }
		public static void LogException(Exception e) { Write("Exception: " + e); }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 b) { }
		public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
	}

	public static class Random {
		static System.Random rnd = new System.Random(Environment.GetEnvironmentVariable("RANDOM_SEED") is string s ? int.Parse(s) : Environment.TickCount);
		public static float value { get { return (float)rnd.NextDouble(); } }
		/// <summary>
		/// Never returns max, since NextDouble stays below 1, while Unity's float Range can return
		/// either end.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rnd.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : rnd.Next(min, max); }
		public static Vector3 insideUnitSphere { get { Vector3 v; do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f); return v; } }
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}

	/// <summary>Real HTTP to the URL given, done in the background; yield on it, or read text to wait.
	/// Only this machine is reached: a URL naming another host answers as offline (an error, no text).</summary>
	public class WWW : YieldInstruction, IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<(string, string, byte[])> task;
		public readonly string url;
		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) {
			this.url = url;
			task = Task.Run(async () => {
				try {
					if (!new Uri(url).IsLoopback) return ("offline: only this machine is reached, not " + url, "", new byte[0]);
					HttpResponseMessage r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
					byte[] b = await r.Content.ReadAsByteArrayAsync();
					return (r.IsSuccessStatusCode ? null : ((int)r.StatusCode) + " " + r.ReasonPhrase, System.Text.Encoding.UTF8.GetString(b), b);
				} catch (Exception e) { return (e.Message, "", new byte[0]); }
			});
		}
		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Jumps from 0 to 1 at completion, unlike Unity, which reports the fraction downloaded.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return task.Result.Item1; } }
		public string text { get { return task.Result.Item2; } }
		public byte[] bytes { get { return task.Result.Item3; } }
		public Texture2D texture { get { Texture2D t = new Texture2D(1, 1); t.LoadImage(bytes); return t; } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
		public void Dispose() { }
	}
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string k, string v) { fields.Add(new KeyValuePair<string, string>(k, v)); }
		public void AddField(string k, int v) { AddField(k, v.ToString()); }
	}

	public enum iPhoneNetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public static class iPhoneSettings {
		public static iPhoneNetworkReachability internetReachability = iPhoneNetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public class GUIStyle { public int fontSize; }
	public static class GUILayout {
		/// <summary>
		/// Draws nothing, unlike Unity's immediate-mode GUI.
		/// </summary>
		public static void Label(string text, GUIStyle style) { }
	}

	public static class AudioListener {
		public static bool pause;
		public static float volume = 1f;
	}

	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}
