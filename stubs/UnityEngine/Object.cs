// Stand-in for the Unity engine (UnityEngine): Object, the base of engine objects (identity, Unity null semantics, Destroy, Instantiate, Find)
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public partial class Object
	{
		static int s_NextId;
		int m_Id = Interlocked.Increment(ref s_NextId);
		internal string m_Name;
		internal bool m_Destroyed;

		public string name {
			get { var c = this as Component; return c == null ? m_Name : c.m_GO?.m_Name; }
			set { var c = this as Component; if (c == null) m_Name = value; else if (c.m_GO != null) c.m_GO.m_Name = value; }
		}
		internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.m_Id = Interlocked.Increment(ref s_NextId); return o; }
		public int GetInstanceID() { return m_Id; }
		public override int GetHashCode() { return m_Id; }
		public override bool Equals(object other) { var o = other as Object; return ReferenceEquals(this, other) || (other == null || o != null) && this == o; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object x, Object y) { bool xn = IsNull(x), yn = IsNull(y); return xn || yn ? xn && yn : ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
		/// <summary>
		/// The flag is ignored here; Unity refuses to destroy an asset unless allowDestroyingAssets
		/// is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Engine.DestroyImmediate(obj); }
		/// <summary>
		/// Does nothing in this stub; Unity keeps the target alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, default, default); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, default, default); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

		public static Object[] FindObjectsOfType(Type type) {
			var list = new List<Object>();
			foreach (var go in Engine.SceneObjects())
				foreach (var c in go.m_Comps) if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
			return list.ToArray();
		}
		public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}
