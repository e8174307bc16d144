// Stand-in for the Unity engine (UnityEngine): prefab assets in the stand-in's own JSON format, and component type lookup by name
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Prefab
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject Parse(string json, string name) {
			try {
				using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true })) {
					var pending = new List<KeyValuePair<object, JsonElement>>();
					var root = Build(doc.RootElement, null, name, pending);
					foreach (var p in pending) SetMembers(p.Key, p.Value, root);
					return root;
				}
			}
			catch (Exception e) { Debug.LogError("Prefab " + name + ": " + e.GetType().Name + ": " + e.Message); return null; }
		}

		static GameObject Build(JsonElement e, Transform parent, string name, List<KeyValuePair<object, JsonElement>> pending) {
			var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : name, false);
			var t = go.m_Transform;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			if (e.TryGetProperty("active", out var a)) go.m_ActiveSelf = a.GetBoolean();
			if (e.TryGetProperty("layer", out var l)) go.layer = l.GetInt32();
			if (e.TryGetProperty("tag", out var tg)) go.tag = tg.GetString();
			if (e.TryGetProperty("position", out var p)) t.m_LocalPosition = (Vector3)Convert(p, typeof(Vector3), null);
			if (e.TryGetProperty("rotation", out var r)) t.m_LocalRotation = (Quaternion)Convert(r, typeof(Quaternion), null);
			if (e.TryGetProperty("scale", out var s)) t.m_LocalScale = (Vector3)Convert(s, typeof(Vector3), null);
			if (e.TryGetProperty("components", out var comps))
				foreach (var c in comps.EnumerateArray()) {
					string tn = c.GetProperty("type").GetString();
					var type = TypeFinder.Find(tn);
					if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("Prefab " + go.m_Name + ": unknown component type " + tn); continue; }
					Component comp = t;
					if (type != typeof(Transform)) {
						comp = (Component)Activator.CreateInstance(type, true);
						comp.m_GO = go;
						go.m_Comps.Add(comp);
					}
					if (c.TryGetProperty("enabled", out var en)) SetMember(comp, "enabled", en, null);
					if (c.TryGetProperty("fields", out var f)) pending.Add(new KeyValuePair<object, JsonElement>(comp, f));
				}
			if (e.TryGetProperty("children", out var ch))
				foreach (var c in ch.EnumerateArray()) Build(c, t, "GameObject", pending);
			return go;
		}

		static void SetMembers(object target, JsonElement fields, GameObject root) {
			foreach (var p in fields.EnumerateObject()) SetMember(target, p.Name, p.Value, root);
		}

		static void SetMember(object target, string name, JsonElement v, GameObject root) {
			try {
				for (var t = target.GetType(); t != null; t = t.BaseType) {
					var f = t.GetField(name, Declared);
					// Unity's serializer never fills readonly fields. This check leaves out only
					// const fields, so a public or SerializeField readonly field is still set from
					// the JSON.
					if (f != null && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) { f.SetValue(target, Convert(v, f.FieldType, root)); return; }
				}
				// Unity serializes fields only. This fallback also sets any public instance
				// property that has a public setter, when no field of that name qualifies in the
				// type chain.
				var pr = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
				if (pr != null && pr.GetSetMethod() != null) { pr.SetValue(target, Convert(v, pr.PropertyType, root)); return; }
				Debug.LogWarning("Prefab: " + target.GetType().Name + " has no field " + name);
			}
			catch (Exception e) { Debug.LogError("Prefab: cannot set " + target.GetType().Name + "." + name + ": " + (e.InnerException ?? e).Message); }
		}

		static GameObject At(GameObject root, string path) {
			var t = string.IsNullOrEmpty(path) ? root.m_Transform : root.m_Transform.Find(path);
			if (t == null) Debug.LogWarning("Prefab " + root.m_Name + ": no object at path " + path);
			return t?.m_GO;
		}

		static object Convert(JsonElement v, Type t, GameObject root) {
			var u = Nullable.GetUnderlyingType(t) ?? t;
			switch (v.ValueKind) {
			case JsonValueKind.Null:
			case JsonValueKind.Undefined:
				return u.IsValueType ? Activator.CreateInstance(u) : null;
			case JsonValueKind.Object:
				if (v.TryGetProperty("ref", out var r)) {
					var go = At(root, r.GetString());
					if (go == null) return null;
					if (u.IsAssignableFrom(typeof(GameObject))) return go;
					return typeof(Component).IsAssignableFrom(u) ? go.GetComponent(u) : null;
				}
				if (v.TryGetProperty("resource", out var res)) return Resources.Load(res.GetString(), u);
				if (v.TryGetProperty("method", out var m) && u.GetConstructor(new[] { typeof(MonoBehaviour), typeof(string) }) is ConstructorInfo ctor) {
					MonoBehaviour mb = null;
					var go = v.TryGetProperty("target", out var tp) ? At(root, tp.GetString()) : root;
					if (go != null) {
						var ct = v.TryGetProperty("component", out var cn) ? TypeFinder.Find(cn.GetString()) : typeof(MonoBehaviour);
						mb = ct == null ? null : go.GetComponent(ct) as MonoBehaviour;
						if (mb == null) Debug.LogWarning("Prefab " + root.m_Name + ": no component " + cn + " on " + go.m_Name);
					}
					return ctor.Invoke(new object[] { mb, m.GetString() });
				}
				var inst = Activator.CreateInstance(u, true);
				SetMembers(inst, v, root);
				return inst;
			case JsonValueKind.Array:
				if (u.IsArray || u.IsGenericType && u.GetGenericTypeDefinition() == typeof(List<>)) {
					var et = u.IsArray ? u.GetElementType() : u.GetGenericArguments()[0];
					var items = new List<object>();
					foreach (var x in v.EnumerateArray()) items.Add(Convert(x, et, root));
					if (u.IsArray) { var arr = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); return arr; }
					var list = (IList)Activator.CreateInstance(u);
					foreach (var x in items) list.Add(x);
					return list;
				}
				var f = new List<float>();
				foreach (var x in v.EnumerateArray()) f.Add(x.GetSingle());
				float F(int i) { return i < f.Count ? f[i] : 0f; }
				if (u == typeof(Vector2)) return new Vector2(F(0), F(1));
				if (u == typeof(Vector3)) return new Vector3(F(0), F(1), F(2));
				if (u == typeof(Vector4)) return new Vector4(F(0), F(1), F(2), F(3));
				if (u == typeof(Color)) return new Color(F(0), F(1), F(2), f.Count > 3 ? f[3] : 1f);
				if (u == typeof(Color32)) return new Color32((byte)F(0), (byte)F(1), (byte)F(2), (byte)(f.Count > 3 ? f[3] : 255f));
				if (u == typeof(Rect)) return new Rect(F(0), F(1), F(2), F(3));
				if (u == typeof(Quaternion)) return f.Count == 4 ? new Quaternion(F(0), F(1), F(2), F(3)) : Quaternion.Euler(F(0), F(1), F(2));
				if (u == typeof(Bounds)) return new Bounds(new Vector3(F(0), F(1), F(2)), new Vector3(F(3), F(4), F(5)));
				throw new FormatException("array value for " + u.Name);
			case JsonValueKind.String:
				string s = v.GetString();
				if (u == typeof(string) || u == typeof(object)) return s;
				if (u.IsEnum) return Enum.Parse(u, s, true);
				return System.Convert.ChangeType(s, u, CultureInfo.InvariantCulture);
			case JsonValueKind.True:
			case JsonValueKind.False:
				bool b = v.GetBoolean();
				return u == typeof(bool) || u == typeof(object) ? b : System.Convert.ChangeType(b ? 1 : 0, u, CultureInfo.InvariantCulture);
			default:
				if (u == typeof(string)) return v.GetRawText();
				if (u.IsEnum) return Enum.ToObject(u, v.GetInt64());
				if (u == typeof(object)) return v.GetDouble();
				return System.Convert.ChangeType(v.GetDouble(), u, CultureInfo.InvariantCulture);
			}
		}
	}

	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();

		internal static Type Find(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			lock (s_Cache) {
				if (s_Cache.TryGetValue(name, out var t)) return t;
				t = Search(name);
				if (t == null) { LoadReferenced(); t = Search(name); }
				if (t != null) s_Cache[name] = t;
				return t;
			}
		}

		static bool Candidate(Assembly a) {
			if (a.IsDynamic) return false;
			if (a == typeof(Component).Assembly) return true;
			foreach (var r in a.GetReferencedAssemblies()) if (r.Name == "UnityEngine") return true;
			return false;
		}

		static Type Search(string name) {
			var asms = Array.FindAll(AppDomain.CurrentDomain.GetAssemblies(), Candidate);
			foreach (var a in asms) { var t = a.GetType(name, false); if (t != null && typeof(Component).IsAssignableFrom(t)) return t; }
			foreach (var a in asms) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (var t in types) if (t != null && t.Name == name && !t.IsNested && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		static void LoadReferenced() {
			var seen = new HashSet<string>();
			var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (queue.Count > 0) {
				var a = queue.Dequeue();
				if (a.IsDynamic || !seen.Add(a.FullName)) continue;
				foreach (var rn in a.GetReferencedAssemblies()) {
					if (rn.Name.StartsWith("System") || rn.Name.StartsWith("Microsoft") || rn.Name == "netstandard" || rn.Name == "mscorlib" || seen.Contains(rn.FullName)) continue;
					try { queue.Enqueue(Assembly.Load(rn)); } catch (Exception) { }
				}
			}
		}
	}
}
