// The scene, as Unity would load it: the objects the scripts look up by name or path, the game's
// components on them, and their inspector references wired. Art is a blank placeholder. A reference
// that the scene leaves unset gets what Unity's loader gives: "" for a string, an empty array or
// list, a new serializable object; a reference to a game script points at the scene's one object
// of that type, and any other component reference at a blank child named after the field
// (outside the UI, only for the engine's and NGUI's components).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scene {
	static readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
	static readonly List<Component> placed = new List<Component>();

	/// <summary>Finds or makes the object at a path ("UI/uiGame/labelCoins") and adds the components.</summary>
	public static GameObject Obj(string path, params Type[] types) {
		Transform t = null;
		foreach (string part in path.Split('/')) {
			Transform next = t != null ? t.Find(part) : Root(part);
			if (next == null) {
				GameObject go = new GameObject(part);
				if (t != null) go.transform.SetParent(t, false); else roots[part] = go.transform;
				next = go.transform;
			}
			t = next;
		}
		foreach (Type type in types) {
			Component c = t.gameObject.GetComponent(type) ?? t.gameObject.AddComponent(type);
			if (!shared.ContainsKey(type)) shared[type] = c;
			placed.Add(c);
		}
		return t.gameObject;
	}
	public static T Add<T>(string path) where T : Component { return Obj(path, typeof(T)).GetComponent<T>(); }

	/// <summary>A part added without Obj's component list, so that no other script's field is pointed at it.</summary>
	static T Part<T>(string path) where T : Component {
		GameObject go = Obj(path);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>A sprite part that shows the sprite named.</summary>
	static UISprite SpritePart(string path, string spriteName) {
		UISprite s = Part<UISprite>(path);
		s.spriteName = spriteName;
		return s;
	}

	/// <summary>A label part that shows the literal of the key, which LabelLocalization looks up at its start.</summary>
	static UILabel LabelPart(string path, string key) {
		UILabel l = Part<UILabel>(path);
		l.text = key;
		Part<LabelLocalization>(path);
		return l;
	}

	/// <summary>A part that takes clicks: its collider and button.</summary>
	static UIButton PartButton(string path) {
		Part<BoxCollider>(path);
		return Part<UIButton>(path);
	}

	static readonly Dictionary<string, Transform> roots = new Dictionary<string, Transform>();
	static Transform Root(string name) { return roots.TryGetValue(name, out Transform t) ? t : null; }

	/// <summary>Fills what the scene leaves unset, as described at the top of this file.</summary>
	public static void WireAll() {
		for (int i = 0; i < placed.Count; i++) Wire(placed[i], 0);
	}

	static IEnumerable<FieldInfo> Serialized(Type t) {
		for (; t != null && t != typeof(object) && t.Namespace != "UnityEngine"; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
					yield return f;
	}

	static void Wire(object target, int depth) {
		GameObject owner = (target as Component)?.gameObject;
		foreach (FieldInfo f in Serialized(target.GetType())) {
			if (f.GetValue(target) != null) continue;
			object v = Blank(f.FieldType, f.Name, owner, depth);
			if (v != null) f.SetValue(target, v);
		}
	}

	static object Blank(Type t, string name, GameObject owner, int depth) {
		if (t == typeof(string)) return "";
		if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
		bool inUI = owner != null && owner.transform.root.name == "UI";
		if (t == typeof(GameObject)) return inUI && depth < 4 ? Obj(PathOf(owner.transform) + "/" + name) : null;
		if (typeof(Component).IsAssignableFrom(t)) {
			if (t == typeof(Transform)) return inUI && depth < 4 ? Obj(PathOf(owner.transform) + "/" + name).transform : null;
			bool script = t.Assembly == typeof(GlobalData).Assembly;
			if (script && shared.TryGetValue(t, out Component s)) return s;
			// Outside the UI a reference to a script or a place left unset stays unset, as in Unity.
			if (t.IsAbstract || owner == null || depth >= 4 || script && !inUI) return null;
			// In a holder of its own, as widgets are nested in a scene: a script may switch its parent off.
			GameObject go = Obj(PathOf(owner.transform) + "/" + name + "/" + name);
			Component c = go.GetComponent(t) ?? go.AddComponent(t);
			placed.Add(c);
			Wire(c, depth + 1);
			return c;
		}
		if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
		if (t == typeof(Material)) return new Material((Shader)null) { name = name };
		if (typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(t);
		if (t.IsClass && t.GetCustomAttribute<SerializableAttribute>() != null && t.GetConstructor(Type.EmptyTypes) != null && !typeof(IEnumerable).IsAssignableFrom(t)) {
			object o = Activator.CreateInstance(t);
			if (depth < 4) Wire(o, depth + 1);
			return o;
		}
		return null;
	}

	public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
