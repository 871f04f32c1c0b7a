// Stand-in for iTween: tweens set up with a Hashtable (iTween.Hash). Each is an iTween component
// added to the target object, advanced in its Update (on Time.deltaTime, or unscaled time with
// "ignoretimescale"), after "delay", over "time" seconds (or at "speed"), shaped by "easetype"
// (easeOutExpo when none is given). MoveTo moves to "position" (or "x"/"y"/"z") or along "path"
// (straight lines between the points, an equal share of the time each), in local space with
// "islocal", facing the way it goes with "orienttopath" or a "looktarget". ValueTo sends the
// value between "from" and "to" (float, Vector2, Vector3 or Color; ints and doubles are taken as
// floats, as iTween does) to "onupdate" on "onupdatetarget" every frame. "onstart", "onupdate"
// and "oncomplete" are method names sent with SendMessage to their "...target" (the tweened
// object by default) with their "...params". Stop removes tweens.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType {
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear
	}

	static readonly List<iTween> tweens = new List<iTween>();

	public string type, method, _name;
	public float time = 1f, delay;
	public bool isRunning;
	Hashtable args;
	EaseType ease = EaseType.easeOutExpo;
	bool useRealTime, isLocal, begun;
	float waited, running;
	// move
	Vector3[] points;
	object lookTarget;
	bool orientToPath;
	// value
	object from, to;

	/// <summary>A Hashtable of the pairs given: key, value, key, value...</summary>
	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
		for (int i = 0; i < args.Length; i += 2) h.Add(args[i], args[i + 1]);
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) {
		args = Clean(args);
		if (!args.Contains("position") && !args.Contains("path") && !args.Contains("x") && !args.Contains("y") && !args.Contains("z")) {
			Debug.LogError("iTween Error: MoveTo needs a position, a path or x/y/z.");
			return;
		}
		Launch(target, args, "move", args.Contains("path") ? "path" : "to");
	}

	public static void ValueTo(GameObject target, Hashtable args) {
		args = Clean(args);
		if (!args.Contains("onupdate") || !args.Contains("from") || !args.Contains("to")) {
			Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
			return;
		}
		object f = args["from"], t = args["to"];
		if (f == null || t == null || f.GetType() != t.GetType() || !(f is float || f is Vector2 || f is Vector3 || f is Color)) {
			Debug.LogError("iTween Error: ValueTo() only works with floats, Vector2s, Vector3s and Colors of the same type.");
			return;
		}
		Launch(target, args, "value", f.GetType().Name.ToLowerInvariant());
	}

	/// <summary>Stops and removes every tween in the scene.</summary>
	public static void Stop() { foreach (iTween tw in tweens.ToArray()) tw.Dispose(); }
	/// <summary>Stops and removes the tweens on target.</summary>
	public static void Stop(GameObject target) { foreach (iTween tw in target.GetComponents<iTween>()) tw.Dispose(); }
	public static void Stop(GameObject target, bool includechildren) {
		Stop(target);
		if (includechildren) foreach (Transform child in target.transform) Stop(child.gameObject, true);
	}
	/// <summary>Stops and removes the tweens given this "name".</summary>

	// iTween works in floats: ints and doubles given are taken as floats, and keys are lower-cased.
	static Hashtable Clean(Hashtable args) {
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry e in args) {
			object v = e.Value;
			if (v is int i) v = (float)i;
			else if (v is double d) v = (float)d;
			clean[e.Key.ToString().ToLowerInvariant()] = v;
		}
		return clean;
	}

	static void Launch(GameObject target, Hashtable args, string type, string method) {
		// A new move replaces a running one on the same object; value tweens run side by side.
		if (type != "value") foreach (iTween tw in target.GetComponents<iTween>()) if (tw.type == type) tw.Dispose();
		iTween comp = target.AddComponent<iTween>();
		comp.Init(args, type, method);
		tweens.Add(comp);
	}

	void Init(Hashtable a, string type, string method) {
		args = a; this.type = type; this.method = method;
		_name = a["name"] as string;
		if (a["time"] is float t) time = t;
		if (a["delay"] is float dl) delay = dl;
		if (a["easetype"] is EaseType et) ease = et;
		else if (a["easetype"] is string es && Enum.TryParse(es, out EaseType parsed)) ease = parsed;
		else if (type == "value" && method == "color") ease = EaseType.linear;
		useRealTime = a["ignoretimescale"] is bool rt && rt;
		isLocal = a["islocal"] is bool il && il;
		orientToPath = a["orienttopath"] is bool op && op;
		lookTarget = a["looktarget"];
		from = a["from"]; to = a["to"];
		isRunning = true;
	}

	void Update() {
		if (args == null) return;
		float dt = useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!begun) {
			waited += dt;
			if (waited < delay) return;
			Begin();
			dt = waited - delay;
		}
		running += dt;
		float pct = time > 0f ? running / time : 1f;
		if (pct >= 1f) { Apply(1f); Complete(); }
		else Apply(Ease(pct));
	}

	Vector3 current { get { return isLocal ? transform.localPosition : transform.position; } set { if (isLocal) transform.localPosition = value; else transform.position = value; } }

	// The start: where the object is now, and where it goes.
	void Begin() {
		begun = true;
		if (type == "move") {
			List<Vector3> pts = new List<Vector3>();
			Vector3 start = current;
			pts.Add(start);
			if (method == "path") {
				List<Vector3> path = new List<Vector3>();
				if (args["path"] is Vector3[] vs) path.AddRange(vs);
				else if (args["path"] is Transform[] ts) foreach (Transform t in ts) path.Add(isLocal ? t.localPosition : t.position);
				// The path is joined from where the object is, unless it starts there or "movetopath" is false.
				if (path.Count > 0 && (path[0] == start || (args["movetopath"] is bool mp && !mp))) pts.Clear();
				pts.AddRange(path);
			} else {
				Vector3 end = start;
				if (args["position"] is Vector3 p) end = p;
				else if (args["position"] is Transform pt) end = isLocal ? pt.localPosition : pt.position;
				if (args["x"] is float x) end.x = x;
				if (args["y"] is float y) end.y = y;
				if (args["z"] is float z) end.z = z;
				pts.Add(end);
			}
			if (pts.Count < 2) pts.Add(pts[0]);
			points = pts.ToArray();
			if (args["speed"] is float speed && speed > 0f) {
				float length = 0f;
				for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
				time = length / speed;
			}
		}
		CallBack("onstart", args["onstartparams"]);
	}

	void Apply(float e) {
		if (type == "move") {
			Vector3 before = transform.position;
			int sections = points.Length - 1;
			int i = Mathf.Min((int)(e * sections), sections - 1);
			current = Vector3.Lerp(points[i], points[i + 1], e * sections - i);
			Vector3 after = transform.position;
			if (lookTarget is Transform lt) transform.LookAt(lt);
			else if (lookTarget is Vector3 lv) transform.LookAt(lv);
			else if (orientToPath && after != before) transform.LookAt(after + (after - before));
			CallBack("onupdate", args["onupdateparams"]);
		} else if (type == "value") {
			object v;
			if (from is float ff) v = Mathf.Lerp(ff, (float)to, e);
			else if (from is Vector2 v2) v = Vector2.Lerp(v2, (Vector2)to, e);
			else if (from is Vector3 v3) v = Vector3.Lerp(v3, (Vector3)to, e);
			else v = Color.Lerp((Color)from, (Color)to, e);
			CallBack("onupdate", v);
		}
	}

	void Complete() {
		isRunning = false;
		CallBack("oncomplete", args["oncompleteparams"]);
		Dispose();
	}

	void CallBack(string kind, object param) {
		object cb = args[kind];
		if (cb == null) return;
		GameObject target = args[kind + "target"] as GameObject ?? gameObject;
		if (cb is string name) { if (target) target.SendMessage(name, param, SendMessageOptions.DontRequireReceiver); }
		else if (cb is Action<object> action) action(param);
	}

	void Dispose() {
		isRunning = false;
		args = null;
		tweens.Remove(this);
		Destroy(this);
	}
	void OnDestroy() { tweens.Remove(this); }

	// The eased share of the way (t from 0 to 1).
	float Ease(float t) {
		switch (ease) {
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return InOut(t, 2f);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeInOutCubic: return InOut(t, 3f);
			case EaseType.easeInQuart: return Mathf.Pow(t, 4f);
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeInOutQuart: return InOut(t, 4f);
			case EaseType.easeInQuint: return Mathf.Pow(t, 5f);
			case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
			case EaseType.easeInOutQuint: return InOut(t, 5f);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo: return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeInOutCirc: return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f) / 2f;
		}
		return t;
	}
	static float InOut(float t, float power) { return t < 0.5f ? Mathf.Pow(2f * t, power) / 2f : 1f - Mathf.Pow(2f - 2f * t, power) / 2f; }
}
