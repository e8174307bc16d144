// Stand-in for the Unity engine (UnityEngine): Object.Instantiate (deep copy of a hierarchy, serialized fields, references remapped to the copy)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_Engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

		internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.m_GO;
			if (srcGo == null) { var o = original.ShallowCopy(); o.m_Name = original.m_Name + "(Clone)"; return o; }
			var map = new Dictionary<Object, Object>();
			var go = CloneTree(srcGo, map);
			go.m_Name = srcGo.m_Name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
			var t = go.m_Transform;
			// Position and rotation are written as local values even when a parent is given,
			// whereas Unity treats them as world-space values when parenting the copy.
			if (placed) { t.m_LocalPosition = position; t.m_LocalRotation = rotation; }
			if (parent != null && !parent.m_Destroyed) {
				t.m_Parent = parent;
				parent.m_Children.Add(t);
				SetInScene(go, parent.m_GO.m_InScene);
			} else {
				SetInScene(go, true);
				Engine.Roots.Add(go);
			}
			Engine.RefreshTree(go);
			return original is Component ? map[original] : go;
		}

		static void SetInScene(GameObject go, bool v) { go.m_InScene = v; foreach (var c in go.m_Transform.m_Children) SetInScene(c.m_GO, v); }

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			var dst = new GameObject(src.m_Name, false) { layer = src.layer, tag = src.tag, m_ActiveSelf = src.m_ActiveSelf };
			var st = src.m_Transform; var dt = dst.m_Transform;
			dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
			map[src] = dst; map[st] = dt;
			foreach (var c in src.m_Comps) {
				if (c is Transform || c.m_Destroyed) continue;
				var n = (Component)New(c.GetType());
				n.m_Name = c.m_Name;
				n.m_GO = dst;
				if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
				dst.m_Comps.Add(n);
				map[c] = n;
			}
			foreach (var ch in st.m_Children) {
				if (ch.m_Destroyed) continue;
				var cc = CloneTree(ch.m_GO, map).m_Transform;
				cc.m_Parent = dt;
				dt.m_Children.Add(cc);
			}
			return dst;
		}

		static object New(Type t) {
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType || t.IsPointer) return false;
			if (t.Assembly == s_Engine) return true;
			return t.IsSerializable && !(t.Namespace ?? "").StartsWith("System");
		}

		static List<FieldInfo> Fields(Type type) {
			lock (s_Fields) {
				if (s_Fields.TryGetValue(type, out var list)) return list;
				list = new List<FieldInfo>();
				for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(Declared)) {
						if (f.IsNotSerialized || f.IsLiteral) continue;
						if (t.Assembly == s_Engine ? !typeof(Delegate).IsAssignableFrom(f.FieldType)
							: !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)) list.Add(f);
					}
				return s_Fields[type] = list;
			}
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
			foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType || v is string || depth > 8) return v;
			if (v is Array a) {
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			if (!Serializable(t)) return v;
			var copy = New(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
