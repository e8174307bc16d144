// Stand-in for the Unity engine (UnityEngine): Resources.Load from <dataPath>/Resources (prefabs, text assets)
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class Resources
	{
		static readonly Dictionary<string, KeyValuePair<DateTime, Object>> s_Cache = new Dictionary<string, KeyValuePair<DateTime, Object>>();
		static readonly string[] s_Exts = { ".prefab", ".json", ".txt", ".bytes" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance) {
			// Assets are read straight from files under dataPath/Resources here; Unity loads them
			// from data packed at build time.
			string basePath = Application.dataPath + "/Resources/" + path;
			foreach (var ext in s_Exts) {
				string file = basePath + ext;
				if (!File.Exists(file)) continue;
				var asset = LoadFile(file, Path.GetFileName(path));
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		internal static void ClearCache() { lock (s_Cache) s_Cache.Clear(); }

		static Object LoadFile(string file, string name) {
			var stamp = File.GetLastWriteTimeUtc(file);
			lock (s_Cache) {
				if (s_Cache.TryGetValue(file, out var kv) && kv.Key == stamp && kv.Value) return kv.Value;
				Object asset = file.EndsWith(".prefab") ? Prefab.Parse(File.ReadAllText(file), name) : new TextAsset(name, File.ReadAllBytes(file));
				if (asset != null) s_Cache[file] = new KeyValuePair<DateTime, Object>(stamp, asset);
				return asset;
			}
		}
	}
}
