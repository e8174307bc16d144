// Stand-in for the Unity engine (UnityEngine): the player's frame loop, scene and script lifecycle (host/test side: EngineLoop)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		public static bool QuitRequested { get; set; }

		/// <summary>
		/// One frame here runs Start, Update, coroutines, animation time, LateUpdate and due
		/// destroys, in that order. It has no FixedUpdate, physics or rendering step, all of which
		/// Unity's player loop includes.
		/// </summary>
		public static void Step() {
			Time.Advance();
			for (int pass = 0; pass < 16; pass++) {
				bool any = false;
				foreach (var mb in Engine.Live.ToArray())
					if (mb.m_Running && !mb.m_Started && !mb.m_Destroyed) { mb.m_Started = true; any = true; Engine.Call(mb, "Start"); }
				if (!any) break;
			}
			Engine.CallAll("Update");
			Coroutines.Run(false);
			Animation.TickAll(Time.deltaTime);
			Engine.CallAll("LateUpdate");
			Coroutines.Run(true);
			Engine.ProcessDestroys();
		}

		public static int RunUntil(Func<bool> done, int maxFrames) {
			int n = 0;
			while (n < maxFrames && !QuitRequested && !done()) {
				if (n > 0) Thread.Sleep(1);
				Step();
				n++;
			}
			return n;
		}

		public static void Reset() {
			foreach (var go in Engine.Roots.ToArray()) Engine.DestroyImmediate(go);
			Engine.Roots.Clear();
			Engine.Live.Clear();
			Engine.ClearPending();
			Coroutines.Clear();
			Animation.s_All.Clear();
			Resources.ClearCache();
			QuitRequested = false;
			Time.Reset();
			Application.lastOpenedURL = null;
			Screen.width = 1280;
			Screen.height = 720;
		}
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> Roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, double>> s_Pending = new List<KeyValuePair<Object, double>>();
		static readonly HashSet<Object> s_Destroying = new HashSet<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Lifecycle = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<(Type, string), List<MethodInfo>> s_Messages = new Dictionary<(Type, string), List<MethodInfo>>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static IEnumerable<GameObject> SceneObjects() {
			var stack = new Stack<GameObject>();
			for (int i = Roots.Count - 1; i >= 0; i--) stack.Push(Roots[i]);
			while (stack.Count > 0) {
				var go = stack.Pop();
				if (go.m_Destroyed || !go.m_ActiveSelf) continue;
				yield return go;
				var ch = go.m_Transform.m_Children;
				for (int i = ch.Count - 1; i >= 0; i--) stack.Push(ch[i].m_GO);
			}
		}

		static MethodInfo Lifecycle(Type type, string name) {
			lock (s_Lifecycle) {
				if (s_Lifecycle.TryGetValue((type, name), out var m)) return m;
				for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
				return s_Lifecycle[(type, name)] = m;
			}
		}

		internal static MethodInfo FindMessage(Type type, string name, object value) {
			List<MethodInfo> cands;
			lock (s_Messages) {
				if (!s_Messages.TryGetValue((type, name), out cands)) {
					cands = new List<MethodInfo>();
					for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
						foreach (var m in t.GetMethods(Declared))
							if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) cands.Add(m);
					s_Messages[(type, name)] = cands;
				}
			}
			MethodInfo none = null, one = null;
			foreach (var m in cands) {
				var ps = m.GetParameters();
				if (ps.Length == 0) none = none ?? m;
				else if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)) one = one ?? m;
			}
			return value != null ? one ?? none : none ?? one;
		}

		internal static object Invoke(object target, MethodInfo m, object[] args) {
			// Exceptions thrown by the called method are logged through Debug.LogException and
			// never reach the caller; null is then returned.
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		internal static void Call(MonoBehaviour mb, string name) {
			var m = Lifecycle(mb.GetType(), name);
			if (m == null) return;
			if (Invoke(mb, m, null) is IEnumerator e && !mb.m_Destroyed && mb.m_GO.activeInHierarchy) mb.StartCoroutine(e);
		}

		internal static void CallAll(string name) {
			foreach (var mb in Live.ToArray())
				if (mb.m_Running && mb.m_Started && !mb.m_Destroyed) Call(mb, name);
		}

		internal static void Refresh(MonoBehaviour mb) {
			if (mb.m_Destroyed || mb.m_GO == null) return;
			var go = mb.m_GO;
			if (!mb.m_Awoken && go.m_InScene && go.activeInHierarchy) {
				mb.m_Awoken = true;
				Live.Add(mb);
				Call(mb, "Awake");
				if (mb.m_Destroyed) return;
			}
			bool act = go.m_InScene && go.activeInHierarchy;
			bool run = act && mb.m_Enabled && mb.m_Awoken;
			if (run != mb.m_Running) {
				mb.m_Running = run;
				Call(mb, run ? "OnEnable" : "OnDisable");
			}
			if (!act) Coroutines.StopAll(mb);
		}

		internal static void RefreshTree(GameObject go) {
			foreach (var c in go.m_Comps.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
			foreach (var ch in go.m_Transform.m_Children.ToArray()) if (!ch.m_Destroyed) RefreshTree(ch.m_GO);
		}

		internal static void Destroy(Object obj, float t) {
			if (obj == null) return;
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead."); return; }
			s_Pending.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + Math.Max(0f, t)));
		}

		internal static void ClearPending() { s_Pending.Clear(); s_Destroying.Clear(); }

		internal static void ProcessDestroys() {
			for (int guard = 0; guard < 16; guard++) {
				var due = s_Pending.FindAll(p => Time.Reached(p.Value));
				if (due.Count == 0) return;
				s_Pending.RemoveAll(p => Time.Reached(p.Value));
				foreach (var p in due) DestroyImmediate(p.Key);
			}
		}

		internal static void DestroyImmediate(Object obj) {
			if (obj == null || !s_Destroying.Add(obj)) return;
			try {
				if (obj is GameObject go) DestroyGameObject(go);
				else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
				else if (obj is Component c) { DestroyComponent(c); c.m_GO.m_Comps.Remove(c); }
				else obj.m_Destroyed = true;
			}
			finally { s_Destroying.Remove(obj); }
		}

		static void DestroyComponent(Component c) {
			if (c is MonoBehaviour mb) {
				if (mb.m_Running) { mb.m_Running = false; Call(mb, "OnDisable"); }
				Coroutines.StopAll(mb);
				if (mb.m_Awoken) Call(mb, "OnDestroy");
				Coroutines.StopAll(mb);
				Live.Remove(mb);
			}
			c.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go) {
			var all = new List<GameObject>();
			void Walk(GameObject g) { all.Add(g); foreach (var ch in g.m_Transform.m_Children) Walk(ch.m_GO); }
			Walk(go);
			foreach (var g in all)
				foreach (var c in g.m_Comps.ToArray())
					if (c is MonoBehaviour mb && mb.m_Running) { mb.m_Running = false; Call(mb, "OnDisable"); }
			foreach (var g in all) foreach (var c in g.m_Comps.ToArray()) DestroyComponent(c);
			var t = go.m_Transform;
			if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else Roots.Remove(go);
			foreach (var g in all) g.m_Destroyed = true;
		}
	}
}
