// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, lookup, messages)
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> m_Comps = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_InScene;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool inScene) {
			m_Name = name;
			m_Transform = new Transform { m_GO = this };
			m_Comps.Add(m_Transform);
			m_InScene = inScene;
			if (inScene) Engine.Roots.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any value is stored, unlike Unity, which rejects layers outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted, whereas Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string t) { return tag == t; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GO.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value) {
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy) Engine.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform)) {
				Debug.LogError("AddComponent: cannot add component of type " + type + " to " + m_Name);
				return null;
			}
			// Only RequireComponent is honoured. DisallowMultipleComponent is not checked, so a
			// second copy of such a type is added, which Unity refuses.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GO = this;
			m_Comps.Add(c);
			if (c is MonoBehaviour mb) Engine.Refresh(mb);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in m_Comps) if (c is T t && !c.m_Destroyed) return t; return default; }
		public Component GetComponent(Type type) { foreach (var c in m_Comps) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c; return null; }
		public Component GetComponent(string type) {
			foreach (var c in m_Comps) if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in m_Comps) if (c is T t && !c.m_Destroyed) l.Add(t); return l.ToArray(); }
		public Component[] GetComponents(Type type) { var l = new List<Component>(); foreach (var c in m_Comps) if (type.IsInstanceOfType(c) && !c.m_Destroyed) l.Add(c); return l.ToArray(); }

		internal void Collect<T>(List<T> list, bool includeInactive, bool firstOnly) {
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in m_Comps) if (c is T t && !c.m_Destroyed) { list.Add(t); if (firstOnly) return; }
			foreach (var ch in m_Transform.m_Children.ToArray()) { if (firstOnly && list.Count > 0) return; ch.m_GO.Collect(list, includeInactive, firstOnly); }
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, includeInactive, true); return l.Count > 0 ? l[0] : default; }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { foreach (var c in GetComponentsInChildren<Component>(includeInactive)) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, includeInactive, false); return l.ToArray(); }
		public T GetComponentInParent<T>() {
			for (var t = m_Transform; t != null; t = t.m_Parent) if (t.m_GO.activeInHierarchy) { var c = t.m_GO.GetComponent<T>(); if (c != null) return c; }
			return default;
		}

		public void SendMessage(string methodName) { Send(methodName, null, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, options, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Send(methodName, value, options, false); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Send(methodName, value, options, true); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Send(methodName, null, options, true); }

		void Send(string methodName, object value, SendMessageOptions options, bool broadcast) {
			bool found = false;
			var targets = new List<GameObject> { this };
			if (broadcast) foreach (var mb in GetComponentsInChildren<Transform>()) if (mb.m_GO != this) targets.Add(mb.m_GO);
			foreach (var go in targets) {
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.m_Comps.ToArray()) {
					if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
					MethodInfo m = Engine.FindMessage(c.GetType(), methodName, value);
					if (m == null) continue;
					found = true;
					Engine.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
				}
			}
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			string[] parts = name.TrimStart('/').Split('/');
			foreach (var go in Engine.SceneObjects()) {
				if (go.m_Name != parts[0]) continue;
				if (parts.Length == 1) return go;
				var t = go.m_Transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.m_GO.activeInHierarchy) return t.m_GO;
			}
			return null;
		}
	}
}
