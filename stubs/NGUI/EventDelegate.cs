// Stand-in for NGUI's EventDelegate: a callback kept in a list (a button's onClick, a tween's
// onFinished). It wraps either a C# delegate or a script and a method name (found by reflection,
// any access level, no arguments); two delegates are equal when they name the same target and method.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate {
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mRaw;
	MethodInfo mMethod;
	public bool oneShot;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mRaw = null; mMethod = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mRaw = null; mMethod = null; } }
	public bool isValid { get { return mRaw != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }
	public bool isEnabled { get { return mTarget == null ? mRaw != null : mTarget.enabled; } }

	public void Set(Callback call) {
		mMethod = null;
		if (call == null) { mTarget = null; mMethodName = null; mRaw = null; return; }
		mRaw = call;
		mTarget = call.Target as MonoBehaviour;
		mMethodName = call.Method.Name;
	}
	public void Set(MonoBehaviour target, string methodName) {
		mTarget = target; mMethodName = methodName; mRaw = null; mMethod = null;
	}
	public void Clear() { Set(null); }

	/// <summary>Runs the callback; false when there is nothing to call (no method, or the named script was destroyed).</summary>
	public bool Execute() {
		if (mRaw != null) { mRaw(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		if (mMethod == null) {
			for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == mMethodName && m.GetParameters().Length == 0) { mMethod = m; break; }
			if (mMethod == null) { Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType()); return false; }
		}
		try { mMethod.Invoke(mTarget, null); }
		catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw(); }
		return true;
	}

	public override bool Equals(object obj) {
		if (obj == null) return !isValid;
		if (obj is Callback call) {
			if (mRaw != null && mRaw.Equals(call)) return true;
			return mTarget != null && ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
		}
		if (obj is EventDelegate del) {
			if (mTarget == null && del.mTarget == null) return mRaw != null ? mRaw.Equals(del.mRaw) : del.mRaw == null && mMethodName == del.mMethodName;
			return ReferenceEquals(mTarget, del.mTarget) && mMethodName == del.mMethodName;
		}
		return false;
	}
	public override int GetHashCode() { return mMethodName == null ? 0 : mMethodName.GetHashCode(); }
	public override string ToString() {
		if (mTarget != null) return mTarget.GetType().Name + "/" + mMethodName;
		return mRaw != null ? "[delegate]" + mMethodName : "[none]";
	}

	/// <summary>Runs every delegate of the list (a snapshot, so callbacks may change the list); one-shot ones are then removed.
	/// A callback that throws is reported as the engine reports a script's exception, and the rest still run.</summary>
	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray()) {
			if (del == null) continue;
			try { del.Execute(); }
			catch (Exception ex) { EngineLoop.Exceptions.Add(ex); Debug.LogException(ex); }
			if (del.oneShot) list.Remove(del);
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback) {
		if (list == null) return null;
		list.Clear();
		return Add(list, callback);
	}
	public static void Set(List<EventDelegate> list, EventDelegate del) {
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}
	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) {
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}
	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot) {
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
		EventDelegate copy = (EventDelegate)ev.MemberwiseClone();
		copy.oneShot = oneShot;
		list.Add(copy);
	}
	public static bool Remove(List<EventDelegate> list, Callback callback) {
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++) if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}
	public static bool Remove(List<EventDelegate> list, EventDelegate ev) {
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++) if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		return false;
	}
}
