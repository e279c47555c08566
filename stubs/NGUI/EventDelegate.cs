// Stand-in for NGUI (a UI toolkit for Unity): EventDelegate keeps a callback list's Add (no duplicates), Remove, Set and Execute, and binds to a component method by name so clones rebind.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// A callback on a MonoBehaviour is kept as target and method name, as NGUI serializes it; the
	// delegate itself is rebuilt from them (so an instantiated copy calls its own component).
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCachedCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		if (call != null && call.Target is MonoBehaviour mb && call.GetInvocationList().Length == 1)
		{
			mTarget = mb;
			mMethodName = call.Method.Name;
		}
	}

	public Callback callback
	{
		get
		{
			if (mCachedCallback == null && mTarget && !string.IsNullOrEmpty(mMethodName))
			{
				MethodInfo m = null;
				for (Type t = mTarget.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null && m.ReturnType == typeof(void)) mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m);
			}
			return mCachedCallback;
		}
	}

	public bool isValid { get { return callback != null; } }

	public bool Execute()
	{
		Callback c = callback;
		if (c == null) return false;
		c();
		return true;
	}

	public override bool Equals(object obj)
	{
		if (ReferenceEquals(this, obj)) return true;
		Callback mine = callback;
		if (mine == null) return false;
		if (obj is Callback other) return mine.Equals(other);
		if (obj is EventDelegate ed) return mine.Equals(ed.callback);
		return false;
	}

	public override int GetHashCode() { return 0; }

	/// <summary>Runs each delegate of the list in order; one removed from the list by an earlier callback is skipped.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null && list.Contains(d)) d.Execute();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, new EventDelegate(callback)); }

	/// <summary>Adds the delegate unless the same callback is already in the list (then returns that one).</summary>
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(ev)) return d;
		list.Add(ev);
		return ev;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return false;
		int i = list.FindIndex(d => d != null && d.Equals(callback));
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return false;
		int i = list.FindIndex(d => d != null && d.Equals(ev));
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}

	/// <summary>Replaces the list's contents with the one callback.</summary>
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		if (callback != null) list.Add(new EventDelegate(callback));
	}
}
