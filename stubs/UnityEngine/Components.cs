// Stand-in for UnityEngine's built-in components and assets: rendering, audio, particles and
// animation hold plain data (nothing is drawn or played); the Animator keeps its parameters and
// triggers; colliders have bounds for the plain physics in Physics.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Unity's textures, materials, renderers, camera, audio, particles and animation kept as plain
	/// fields, with nothing drawn or played; the Animator moves between states only from
	/// AnimatorController data.
	/// </summary>
	public class Texture : Object { public int width = 1, height = 1; public FilterMode filterMode; public TextureWrapMode wrapMode; }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
	public class Texture2D : Texture {
		public Texture2D(int w, int h) { width = w; height = h; }
		public Texture2D(int w, int h, TextureFormat f, bool mip) : this(w, h) { }
		/// <summary>Keeps the bytes; a PNG's size is read from its header, anything else is a blank 1x1.</summary>
		public bool LoadImage(byte[] data) {
			// Only a PNG's header size is read; Unity also decodes pixels and JPG, which here
			// gives false and a 1x1 texture.
			bool png = data != null && data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			width = png ? (data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19]) : 1;
			height = png ? (data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]) : 1;
			return png;
		}
		public void Apply() { }
	}
	public class Shader : Object {
		/// <summary>
		/// Any name gives a new shader, where Unity gives null for one it can't find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object {
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public Material(Shader s) { shader = s; }
		/// <summary>
		/// The SetFloat/SetVector/SetTexture properties are not copied, unlike Unity's copy.
		/// </summary>
		public Material(Material m) { shader = m.shader; mainTexture = m.mainTexture; color = m.color; name = m.name; }
		public void SetColor(string n, Color c) { if (n == "_Color") color = c; else props[n] = c; }
		public void SetFloat(string n, float f) { props[n] = f; }
		public float GetFloat(string n) { return props.TryGetValue(n, out object v) ? (float)v : 0f; }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public Vector4 GetVector(string n) { return props.TryGetValue(n, out object v) ? (Vector4)v : Vector4.zero; }
		public void SetTexture(string n, Texture t) { if (n == "_MainTex") mainTexture = t; else props[n] = t; }
	}
	public class Mesh : Object {
		public Bounds bounds;
	}
	public class Avatar : Object { }
	public class AudioClip : Object { public float length; }
	public class RuntimeAnimatorController : Object { }

	public class MeshFilter : Component {
		public Mesh mesh = new Mesh(), sharedMesh;
	}
	public class Renderer : Component {
		Material mat;
		public bool enabled = true, castShadows, receiveShadows;
		public Material[] materials = new Material[0];
		public Material sharedMaterial { get { return mat; } set { mat = value; } }
		/// <summary>
		/// Returns the shared material itself; Unity makes a per-renderer copy on first access.
		/// </summary>
		public Material material { get { return mat ?? (mat = new Material((Shader)null)); } set { mat = value; } }
		/// <summary>
		/// A box at the position, sized by lossyScale, not the mesh's world bounds as in Unity.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class TrailRenderer : Renderer { public float time; }

	public class Camera : Behaviour {
		public float fieldOfView = 60f, farClipPlane = 1000f, nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main { get { foreach (GameObject go in GameObject.all) if (go.tag == "MainCamera" && go.activeInHierarchy) { Camera c = go.GetComponent<Camera>(); if (c) return c; } return null; } }
		// A plain pinhole: the view looks down the transform's forward axis onto a Screen-sized plane.
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float f = Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return v.z == 0 ? new Vector3(Screen.width / 2f, Screen.height / 2f, 0) : new Vector3(Screen.width / 2f + v.x * f / v.z, Screen.height / 2f + v.y * f / v.z, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) {
			float f = Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 v = new Vector3((s.x - Screen.width / 2f) * s.z / f, (s.y - Screen.height / 2f) * s.z / f, s.z);
			return transform.position + transform.rotation * v;
		}
	}

	public class ParticleSystem : Component {
		bool playing;
		public float emissionRate, startSize = 1f, startSpeed, startLifetime = 1f, time, playbackSpeed = 1f;
		public int maxParticles = 1000;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Play(bool withChildren) { Play(); if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { Stop(); if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { time = 0f; }
		public void Clear(bool withChildren) { Clear(); }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool mute, loop, playOnAwake = true;
		bool playing;
		/// <summary>
		/// Stays true until Stop or Pause; Unity's turns false when a non-looping clip ends.
		/// </summary>
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; time = 0f; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volume) { }
	}

	public class Keyframe { public float time, value; public Keyframe(float t, float v) { time = t; value = v; } }
	[Serializable]
	public class AnimationCurve {
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) { return Linear(t0, v0, t1, v1); }
	}

	public class AnimationState { public float time, speed = 1f, length = 1f, normalizedTime; public string name; }
	public class Animation : Behaviour, System.Collections.IEnumerable {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string current;
		public AnimationClip clip;
		public AnimationState this[string n] { get { if (!states.TryGetValue(n, out AnimationState s)) states[n] = s = new AnimationState { name = n }; return s; } }
		public bool isPlaying { get { return current != null; } }
		public bool Play() { return Play(clip != null ? clip.name : "default"); }
		/// <summary>
		/// Always true and creates the state; Unity returns false for a clip it lacks.
		/// </summary>
		public bool Play(string n) { current = n; this[n].time = 0f; return true; }
		public void Stop() { current = null; }
		public void Stop(string n) { if (current == n) current = null; }
		public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0f; }
		public void Rewind(string n) { this[n].time = 0f; }
		public void Sample() { }
		public System.Collections.IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
	}
	public class AnimationClip : Object { public float length = 1f; }

	public struct AnimatorStateInfo {
		internal string state;
		public float normalizedTime, length;
		public bool IsName(string n) { return state == n || (state != null && state.EndsWith("." + n)); }
	}

	/// <summary>A state's clip, as the scene gives it: its length, the state it goes on to when it
	/// ends (none for a loop), its animation events (time, method) and the animated parameters.</summary>
	public class AnimatorClip {
		public float Length = 1f;
		public string Next;
		public readonly List<KeyValuePair<float, string>> Events = new List<KeyValuePair<float, string>>();
		public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
	}
	/// <summary>The scene's animator data: the state each trigger leads to, and each state's clip.</summary>
	public class AnimatorController : RuntimeAnimatorController {
		public readonly Dictionary<string, string> Triggers = new Dictionary<string, string>();
		public readonly Dictionary<string, AnimatorClip> States = new Dictionary<string, AnimatorClip>();
		/// <summary>Adds a state reached by the triggers given; events are pairs of time and method.</summary>
		public AnimatorClip State(string state, float length, string next, params object[] events) {
			AnimatorClip c = new AnimatorClip { Length = length, Next = next };
			for (int i = 0; i + 1 < events.Length; i += 2) c.Events.Add(new KeyValuePair<float, string>(Convert.ToSingle(events[i]), (string)events[i + 1]));
			States[state] = c;
			return c;
		}
	}

	/// <summary>Holds parameters and triggers. With the scene's AnimatorController, a set trigger moves
	/// to its state, the clip's time runs at speed, its events are sent to the object as Unity's
	/// animation events are, and a clip that ends goes on to its next state.</summary>
	public class Animator : Behaviour {
		internal static readonly List<Animator> all = new List<Animator>();
		internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		internal readonly List<string> triggers = new List<string>();
		public Avatar avatar;
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public string State = "";
		public float StateTime;
		public Animator() { all.Add(this); }
		AnimatorController controller { get { return runtimeAnimatorController as AnimatorController; } }
		AnimatorClip clip { get { AnimatorClip c = null; controller?.States.TryGetValue(State, out c); return c; } }
		public void SetTrigger(string n) { if (!triggers.Contains(n)) triggers.Add(n); }
		public void ResetTrigger(string n) { triggers.Remove(n); }
		public void SetBool(string n, bool v) { parameters[n] = v; }
		public bool GetBool(string n) { return parameters.TryGetValue(n, out object v) && (bool)v; }
		public void SetFloat(string n, float v) { parameters[n] = v; }
		public float GetFloat(string n) { return parameters.TryGetValue(n, out object v) ? (float)v : 0f; }
		public void Play(string state) { Play(state, -1, 0f); }
		public void Play(string state, int layer) { Play(state, layer, 0f); }
		public void Play(string state, int layer, float normalizedTime) {
			State = state;
			AnimatorClip c = clip;
			StateTime = c != null ? normalizedTime * c.Length : 0f;
			if (c != null) foreach (KeyValuePair<string, float> f in c.Floats) parameters[f.Key] = f.Value;
		}
		/// <summary>
		/// States switch at once with no blending, so this is always false.
		/// </summary>
		public bool IsInTransition(int layer) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) {
			AnimatorClip c = clip;
			return new AnimatorStateInfo { state = State, normalizedTime = c != null ? StateTime / c.Length : StateTime, length = c != null ? c.Length : 1f };
		}

		internal static void AdvanceAll(float dt) {
			all.RemoveAll(a => a.destroyed);
			foreach (Animator a in all.ToArray()) if (a.gameObject != null && a.isActiveAndEnabled) a.Advance(dt);
		}
		void Advance(float dt) {
			AnimatorController ctl = controller;
			if (ctl == null) return;
			foreach (string t in triggers)
				if (ctl.Triggers.TryGetValue(t, out string to)) { triggers.Remove(t); Play(to); break; }
			AnimatorClip c = clip;
			if (c == null) return;
			float before = StateTime;
			StateTime += dt * speed;
			string state = State;
			// Sent with DontRequireReceiver, where Unity logs an error for an event no script
			// receives.
			foreach (KeyValuePair<float, string> e in c.Events)
				if (e.Key > before && e.Key <= StateTime && State == state) gameObject.SendMessage(e.Value, SendMessageOptions.DontRequireReceiver);
			// A looping clip's time wraps, so normalizedTime stays under 1, where Unity's counts
			// loops in its integer part.
			if (State == state && c.Next != null && StateTime >= c.Length) Play(c.Next);
			else if (State == state && c.Next == null && StateTime >= c.Length) StateTime -= c.Length;
		}
	}
}
