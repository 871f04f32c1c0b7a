// Stand-in for UnityEngine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): a plain hierarchy of objects with components, driven by the host's EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum HideFlags { None = 0, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object {
		internal bool destroyed;
		string objName = "";
		/// <summary>A component's name is its object's, as in Unity.</summary>
		public string name {
			get { return this is Component c && c.gameObject != null ? c.gameObject.objName : objName; }
			set { if (this is Component c && c.gameObject != null) c.gameObject.objName = value; else objName = value; }
		}

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) {
			if (!o) return;
			if (t > 0f) { EngineLoop.Later(t, () => DestroyImmediate(o)); return; }
			// A delay of zero or less destroys the object at once in this stub, so OnDisable and
			// OnDestroy run before Destroy returns; Unity defers the destruction to the end of the
			// current frame.
			DestroyImmediate(o);
		}
		public static void DestroyImmediate(Object o) {
			if (!o) return;
			// Passing a Transform destroys its whole GameObject here, whereas Unity refuses to
			// destroy a Transform and logs an error.
			if (o is GameObject go) go.DestroyAll();
			else if (o is Transform tr) tr.gameObject.DestroyAll();
			else if (o is Component c) c.gameObject.RemoveComponent(c);
			else o.destroyed = true;
		}
		/// <summary>
		/// This does nothing in this stub, unlike Unity, which keeps the object alive across scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		public static Object Instantiate(Object original) {
			if (original is GameObject go) return go.Clone(null);
			if (original is Component c) return c.gameObject.Clone(null).GetComponent(c.GetType());
			return (Object)original.MemberwiseClone();
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Object o = Instantiate(original);
			Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t) {
			foreach (GameObject go in GameObject.all)
				if (go.activeInHierarchy) { Component c = go.GetComponent(t); if (c) return c; }
			return null;
		}
		public static Object[] FindObjectsOfType(Type t) {
			List<Object> list = new List<Object>();
			foreach (GameObject go in GameObject.all)
				if (go.activeInHierarchy) foreach (Component c in go.components) if (t.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}
	}

	public class GameObject : Object {
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		bool isActive = true;
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			transform.name = name;
			components.Add(transform);
			all.Add(this);
		}
		public GameObject(string name, params Type[] types) : this(name) { foreach (Type t in types) AddComponent(t); }

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return isActive; } }
		public bool activeInHierarchy { get { return isActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SetActive(bool value) {
			if (isActive == value) return;
			bool was = activeInHierarchy;
			isActive = value;
			if (was != activeInHierarchy) transform.HierarchyActiveChanged(!was);
		}
		public void SetActiveRecursively(bool value) { SetActive(value); foreach (Transform c in transform.children.ToArray()) c.gameObject.SetActiveRecursively(value); }
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) {
			Component c = (Component)Activator.CreateInstance(t);
			c.gameObject = this; c.name = name;
			components.Add(c);
			EngineLoop.Added(c);
			return c;
		}
		internal void RemoveComponent(Component c) {
			if (c is Behaviour b && b.enabled && activeInHierarchy) EngineLoop.Call(c, "OnDisable");
			EngineLoop.Call(c, "OnDestroy");
			c.destroyed = true;
			components.Remove(c);
		}
		internal void DestroyAll() {
			if (destroyed) return;
			foreach (Transform ch in transform.children.ToArray()) ch.gameObject.DestroyAll();
			bool act = activeInHierarchy;
			foreach (Component c in components.ToArray()) {
				if (act && c is Behaviour b && b.enabled) EngineLoop.Call(c, "OnDisable");
				EngineLoop.Call(c, "OnDestroy");
				c.destroyed = true;
			}
			destroyed = true;
			if (transform.parent != null) transform.parent.children.Remove(transform);
			all.Remove(this);
		}

		public Component GetComponent(Type t) { foreach (Component c in components) if (t.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() { foreach (Component c in components) if (c is T x) return x; return default(T); }
		public Component GetComponent(string type) { foreach (Component c in components) if (c.GetType().Name == type) return c; return null; }
		public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in components) if (c is T x) l.Add(x); return l.ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return default(T);
			T me = GetComponent<T>();
			if (me != null) return me;
			foreach (Transform ch in transform.children) { T x = ch.gameObject.GetComponentInChildren<T>(includeInactive); if (x != null) return x; }
			return default(T);
		}
		public Component GetComponentInChildren(Type t) {
			if (!activeInHierarchy) return null;
			Component me = GetComponent(t);
			if (me) return me;
			foreach (Transform ch in transform.children) { Component x = ch.gameObject.GetComponentInChildren(t); if (x) return x; }
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); Collect(l, includeInactive); return l.ToArray(); }
		void Collect<T>(List<T> l, bool inactive) {
			if (!inactive && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T x) l.Add(x);
			foreach (Transform ch in transform.children) ch.gameObject.Collect(l, inactive);
		}
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) { T x = t.gameObject.GetComponent<T>(); if (x != null) return x; }
			return default(T);
		}

		public static GameObject Find(string name) {
			foreach (GameObject go in all.ToArray())
				if (go.activeInHierarchy && go.Matches(name)) return go;
			return null;
		}
		bool Matches(string path) {
			if (!path.Contains("/")) return name == path;
			string[] parts = path.TrimStart('/').Split('/');
			Transform t = transform;
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != parts[i]) return false;
			return !path.StartsWith("/") || t == null;
		}
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in all) if (go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions o) { SendMessage(method, null, o); }
		public void SendMessage(string method, object value, SendMessageOptions options) {
			bool got = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) got |= EngineLoop.Call(c, method, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
		public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options) {
			if (!activeInHierarchy) return;
			SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform ch in transform.children.ToArray()) ch.gameObject.BroadcastMessage(method, value, options);
		}

		internal GameObject Clone(Transform parent) {
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(parent, map);
			foreach (object o in map.Values) if (o is Component c) Remap(c, map);
			if (copy.activeInHierarchy) copy.transform.Awaken();
			return copy;
		}
		GameObject CloneTree(Transform parent, Dictionary<object, object> map) {
			GameObject copy = new GameObject(name);
			copy.isActive = isActive; copy.tag = tag; copy.layer = layer;
			map[this] = copy;
			Transform t = copy.transform;
			t.localPosition = transform.localPosition; t.localRotation = transform.localRotation; t.localScale = transform.localScale;
			map[transform] = t;
			if (parent != null) t.SetParent(parent, false);
			foreach (Component c in components) {
				if (c is Transform) continue;
				// Each component is copied field by field with MemberwiseClone. Reference fields
				// such as lists therefore stay shared with the original, because Remap replaces
				// only references found in the map or inside Object arrays. Private non-serialized
				// fields keep their values. Unity instead copies only serialized fields through
				// serialization, so the copy gets fresh lists and default non-serialized fields.
				Component cc = (Component)c.CloneRaw();
				cc.gameObject = copy; cc.started = false; cc.awoken = false;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform ch in transform.children.ToArray()) ch.gameObject.CloneTree(t, map);
			return copy;
		}
		static void Remap(Component c, Dictionary<object, object> map) {
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(c);
					if (v == null || f.FieldType.IsValueType) continue;
					if (map.TryGetValue(v, out object nv)) f.SetValue(c, nv);
					else if (v is Object[] arr && arr.Length > 0) {
						Array na = (Array)arr.Clone(); bool any = false;
						for (int i = 0; i < arr.Length; i++) if (arr[i] != null && map.TryGetValue(arr[i], out object e)) { na.SetValue(e, i); any = true; }
						if (any) f.SetValue(c, na);
					}
				}
		}
	}

	public class Component : Object {
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Animation animation { get { return gameObject.animation; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Camera camera { get { return gameObject.camera; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		internal object CloneRaw() { return MemberwiseClone(); }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
		public Component GetComponent(string t) { return gameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool inactive) { return gameObject.GetComponentInChildren<T>(inactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool inactive) { return gameObject.GetComponentsInChildren<T>(inactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public bool CompareTag(string t) { return gameObject.tag == t; }
		public void SendMessage(string m) { gameObject.SendMessage(m); }
		public void SendMessage(string m, object v) { gameObject.SendMessage(m, v); }
		public void SendMessage(string m, object v, SendMessageOptions o) { gameObject.SendMessage(m, v, o); }
		public void SendMessage(string m, SendMessageOptions o) { gameObject.SendMessage(m, null, o); }
		public void BroadcastMessage(string m) { gameObject.BroadcastMessage(m); }
		public void BroadcastMessage(string m, object v) { gameObject.BroadcastMessage(m, v); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o) { gameObject.BroadcastMessage(m, v, o); }
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && awoken) EngineLoop.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object value) {
			MethodInfo m = EngineLoop.Find(GetType(), method, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started"); return null; }
			return EngineLoop.StartCoroutine(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), method);
		}
		public void StopCoroutine(string method) { EngineLoop.StopCoroutines(this, method, null); }
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, null, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }

		public void Invoke(string method, float time) { EngineLoop.Invoke(this, method, time, -1f); }
		public void InvokeRepeating(string method, float time, float repeatRate) { EngineLoop.Invoke(this, method, time, repeatRate); }
		public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string method) { EngineLoop.CancelInvoke(this, method); }
		public bool IsInvoking(string method) { return EngineLoop.IsInvoking(this, method); }
	}
}
