// NGUI replacement (stand-in for the NGUI library): EventDelegate, a serializable "call this method on this component" used by NGUI events.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
		mTarget = call.Target as MonoBehaviour;
		if (!ReferenceEquals(mTarget, null)) mMethodName = call.Method.Name;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target { get { return mTarget; } }
	public string methodName { get { return mMethodName; } }

	bool bound { get { return !ReferenceEquals(mTarget, null); } }

	public bool isValid { get { return bound ? mTarget != null && !string.IsNullOrEmpty(mMethodName) : mCallback != null; } }

	public bool Execute()
	{
		if (!isValid) return false;
		if (mCallback != null && (!bound || ReferenceEquals(mCallback.Target, mTarget))) { mCallback(); return true; }
		MethodInfo method = null;
		// Only an instance method with no parameters is looked up here, so a target method that
		// takes arguments is logged as missing; NGUI's EventDelegate can also call methods with
		// parameters.
		for (Type t = mTarget.GetType(); t != null && method == null; t = t.BaseType)
			method = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		if (method == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()");
			return false;
		}
		try { method.Invoke(mTarget, null); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	bool Matches(Callback call)
	{
		return (mCallback != null && mCallback.Equals(call)) || (bound && ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null) list[i].Execute();
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
			foreach (EventDelegate d in list)
				if (d != null && d.isValid) return true;
		return false;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Matches(callback)) return d;
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}
}
