// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject m_GO;
		public GameObject gameObject { get { return m_GO; } }
		public Transform transform { get { return m_GO?.m_Transform; } }
		public string tag { get { return m_GO.tag; } set { m_GO.tag = value; } }
		public bool CompareTag(string t) { return m_GO.tag == t; }

		public T GetComponent<T>() { return m_GO.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GO.GetComponent(type); }
		public Component GetComponent(string type) { return m_GO.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GO.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_GO.GetComponents(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GO.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_GO.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GO.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GO.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_GO.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GO.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GO.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GO.BroadcastMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GO.BroadcastMessage(methodName, options); }
	}

	public partial class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled {
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) Engine.Refresh(mb); }
		}
		public bool isActiveAndEnabled { get { return m_Enabled && m_GO != null && m_GO.activeInHierarchy; } }
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_Running;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }
		public static void print(object message) { Debug.Log(message); }
	}
}
