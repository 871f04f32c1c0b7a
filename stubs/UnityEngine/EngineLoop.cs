// Stand-in for Unity's player loop: the host builds the scene, calls LoadScene, then Frame for
// each frame. Messages (Awake, Start, Update...), coroutines, Invoke and delayed Destroy run here.
// Frames advance by a fixed step of game time, so a run gives the same result on any machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Yield instructions here are bare markers that EngineLoop reads to decide when a suspended
	/// coroutine resumes. Only WaitForSeconds, a nested Coroutine and WWW actually delay it.
	/// </summary>
	public class YieldInstruction { }
	/// <summary>
	/// Has no keepWaiting, so yielding one resumes on the next frame, whereas Unity polls
	/// keepWaiting until it is false.
	/// </summary>
	public class CustomYieldInstruction : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal IEnumerator root;
		internal float wakeAt;
		internal object waitFor;
		internal bool stopped, done;
	}

	public static class EngineLoop {
		public static float Step = 1f / 30f;
		public static bool Loading;
		/// <summary>Set by Application.Quit: the player stops after this frame.</summary>
		public static bool Quitting;
		/// <summary>Every exception a script threw (they are logged and the loop goes on, as in Unity).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; public Action action; }
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type t, string name, int args) {
			if (methods.TryGetValue((t, name, args), out MethodInfo m)) return m;
			for (Type b = t; b != null && m == null; b = b.BaseType)
				foreach (MethodInfo mi in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == args) { m = mi; break; }
			return methods[(t, name, args)] = m;
		}

		/// <summary>Calls a message on a component, as Unity does: any access level, with or without its argument.</summary>
		internal static bool Call(Component c, string name, object arg = null) {
			MethodInfo m = Find(c.GetType(), name, 1);
			object[] args = new[] { arg };
			if (m == null || (arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) { m = Find(c.GetType(), name, 0); args = null; }
			if (m == null) return false;
			try {
				object r = m.Invoke(c, args);
				if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
			} catch (TargetInvocationException ex) { Report(ex.InnerException); }
			return true;
		}
		internal static void Report(Exception ex) { Exceptions.Add(ex); Debug.LogException(ex); }

		internal static void Added(Component c) {
			if (Loading) return;
			if (c.gameObject.activeInHierarchy) Enable(c);
		}
		internal static void Enable(Component c) {
			if (c.destroyed) return;
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable");
		}

		/// <summary>What Unity does when the scene is loaded: Awake and OnEnable on every active object.</summary>
		public static void LoadScene() {
			Loading = false;
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) if (!c.awoken) Enable(c);
		}

		public static void Frame() {
			Time.Advance(Step);
			Input.BeginFrame();
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.activeInHierarchy) foreach (Component c in go.components) if (c is MonoBehaviour mb && mb.enabled && mb.awoken) live.Add(mb);
			foreach (MonoBehaviour mb in live)
				if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
			// FixedUpdate runs exactly once per frame, whatever Time.fixedDeltaTime is. Unity runs
			// it as many times as fixed steps fit in the elapsed time, possibly none.
			Each(live, "FixedUpdate");
			Physics.TriggerPass();
			Each(live, "Update");
			RunInvokes();
			RunCoroutines();
			Animator.AdvanceAll(Time.deltaTime);
			Each(live, "LateUpdate");
			Input.EndFrame();
		}
		static void Each(List<MonoBehaviour> live, string message) {
			foreach (MonoBehaviour mb in live)
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && Find(mb.GetType(), message, 0) != null) Call(mb, message);
		}

		/// <summary>Sends an application message (OnApplicationPause, OnApplicationQuit...) to every script.</summary>
		public static void Broadcast(string message, object arg = null) {
			foreach (GameObject go in GameObject.all.ToArray())
				foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Call(c, message, arg);
		}

		internal static void Later(float t, Action a) { invokes.Add(new Invocation { at = Time.time + t, repeat = -1, action = a }); }
		internal static void Invoke(MonoBehaviour mb, string method, float t, float repeat) {
			invokes.Add(new Invocation { owner = mb, method = method, at = Time.time + t, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour mb, string method) { return invokes.Exists(i => i.owner == (object)mb && i.method == method); }
		static void RunInvokes() {
			foreach (Invocation i in invokes.ToArray()) {
				if (i.at > Time.time || !invokes.Contains(i)) continue;
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				if (i.action != null) { try { i.action(); } catch (Exception ex) { Report(ex); } continue; }
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (!Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string method) {
			Coroutine co = new Coroutine { owner = mb, method = method, root = e };
			if (e == null) { co.done = true; return co; }
			co.stack.Push(e);
			Resume(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour mb, string method, IEnumerator e) {
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)mb && (method == null || co.method == method) && (e == null || co.root == e)) co.stopped = true;
		}
		static bool Ready(Coroutine co) {
			object w = co.waitFor;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= co.wakeAt;
			if (w is Coroutine sub) return sub.done || sub.stopped;
			if (w is WWW www) return www.isDone;
			// WaitForEndOfFrame, WaitForFixedUpdate and any other yielded object resume in the
			// next frame's coroutine pass, not at end of frame or after physics as in Unity.
			return true;
		}
		static void RunCoroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.stopped || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.stopped = true; continue; }
				if (Ready(co)) Resume(co);
			}
			coroutines.RemoveAll(c => c.done || c.stopped);
		}
		static void Resume(Coroutine co) {
			co.waitFor = null;
			while (co.stack.Count > 0) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception ex) { Report(ex); co.done = true; return; }
				if (co.stopped) return;
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitFor = y;
				if (y is WaitForSeconds ws) co.wakeAt = Time.time + ws.seconds;
				return;
			}
			co.done = true;
		}
	}
}
