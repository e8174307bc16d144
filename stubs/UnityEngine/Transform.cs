// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, local and world position/rotation/scale)
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public partial class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		public bool hasChanged { get; set; } = true;
		void Changed() { hasChanged = true; foreach (var c in m_Children) c.Changed(); }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; Changed(); } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; Changed(); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; Changed(); } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Matrix4x4 localToWorldMatrix {
			get { var m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale); return m_Parent == null ? m : m_Parent.localToWorldMatrix * m; }
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		static Vector3 Div(Vector3 v, Vector3 s) { return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z); }
		public Vector3 TransformPoint(Vector3 p) { var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p); return m_Parent == null ? v : m_Parent.TransformPoint(v); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			var v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition), m_LocalScale);
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 p) { var v = m_LocalRotation * Vector3.Scale(m_LocalScale, p); return m_Parent == null ? v : m_Parent.TransformVector(v); }
		public Vector3 InverseTransformVector(Vector3 p) {
			var v = m_Parent == null ? p : m_Parent.InverseTransformVector(p);
			return Div(Quaternion.Inverse(m_LocalRotation) * v, m_LocalScale);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) {
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if ((object)p != null && p.m_Destroyed) p = null;
			if (p == m_Parent || m_Destroyed) return;
			for (var t = p; t != null; t = t.m_Parent)
				if (t == this) { Debug.LogError("SetParent: " + name + " cannot be a child of itself"); return; }
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			bool wasActive = m_GO.activeInHierarchy, wasInScene = m_GO.m_InScene;
			if (m_Parent != null) m_Parent.m_Children.Remove(this); else Engine.Roots.Remove(m_GO);
			m_Parent = p;
			bool inScene = p == null ? wasInScene : p.m_GO.m_InScene;
			if (p != null) p.m_Children.Add(this); else if (inScene) Engine.Roots.Add(m_GO);
			if (worldPositionStays) {
				m_LocalPosition = p == null ? wp : p.InverseTransformPoint(wp);
				m_LocalRotation = p == null ? wr : Quaternion.Inverse(p.rotation) * wr;
				m_LocalScale = p == null ? ws : Div(ws, p.lossyScale);
			}
			Changed();
			if (inScene != wasInScene) SetInScene(inScene);
			if (inScene != wasInScene || wasActive != m_GO.activeInHierarchy) Engine.RefreshTree(m_GO);
		}
		void SetInScene(bool v) { m_GO.m_InScene = v; foreach (var c in m_Children) c.SetInScene(v); }

		public int childCount { get { return m_Children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here; Unity throws a
		/// UnityException reporting the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }
		/// <summary>
		/// Enumerates a copy of the child list, so reparenting during a loop doesn't change what it
		/// visits; Unity's enumerator reads live children by index on each step.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
		public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
		public Transform Find(string n) {
			var cur = this;
			foreach (var part in n.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (var c in cur.m_Children) if (c.m_GO.m_Name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		public Transform FindChild(string n) { return Find(n); }
	}
}
