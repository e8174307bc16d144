// Stand-in for the Unity engine (UnityEngine): AssetBundle in the stand-in's own format (a zip archive, one entry per asset)
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed partial class AssetBundle : Object
	{
		readonly List<KeyValuePair<string, byte[]>> m_Entries = new List<KeyValuePair<string, byte[]>>();
		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

		AssetBundle() { m_Name = ""; }

		public static AssetBundle LoadFromMemory(byte[] binary) {
			try {
				var ab = new AssetBundle();
				using (var zip = new ZipArchive(new MemoryStream(binary ?? new byte[0]), ZipArchiveMode.Read)) {
					foreach (var e in zip.Entries) {
						if (e.FullName.EndsWith("/")) continue;
						using (var s = e.Open()) using (var ms = new MemoryStream()) { s.CopyTo(ms); ab.m_Entries.Add(new KeyValuePair<string, byte[]>(e.FullName, ms.ToArray())); }
					}
				}
				return ab;
			}
			catch (Exception e) {
				Debug.LogError("AssetBundle: failed to decompress data for the AssetBundle (" + e.GetType().Name + ": " + e.Message + ")");
				return null;
			}
		}

		public static AssetBundle LoadFromFile(string path) {
			if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			var ab = LoadFromMemory(File.ReadAllBytes(path));
			if (ab != null) ab.m_Name = Path.GetFileName(path);
			return ab;
		}

		public string[] GetAllAssetNames() { return m_Entries.ConvertAll(e => e.Key).ToArray(); }

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type) {
			if (m_Destroyed) { Debug.LogError("AssetBundle.LoadAsset: the AssetBundle has been unloaded"); return null; }
			if (string.IsNullOrEmpty(name)) return null;
			var e = m_Entries.Find(x => string.Equals(x.Key, name, StringComparison.OrdinalIgnoreCase));
			if (e.Key == null) e = m_Entries.Find(x => string.Equals(Path.GetFileName(x.Key), name, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Path.GetFileNameWithoutExtension(x.Key), name, StringComparison.OrdinalIgnoreCase));
			if (e.Key == null) return null;
			// Any requested type that a TextAsset fits, Object included, turns a .prefab entry
			// into its raw text here, so LoadAsset(name) on a prefab gives a TextAsset; Unity
			// gives the prefab's GameObject in that case.
			bool prefab = e.Key.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) && !type.IsAssignableFrom(typeof(TextAsset));
			string key = (prefab ? "p:" : "t:") + e.Key;
			if (!m_Loaded.TryGetValue(key, out var asset) || !asset) {
				string n = Path.GetFileNameWithoutExtension(e.Key);
				asset = prefab ? Prefab.Parse(System.Text.Encoding.UTF8.GetString(e.Value), n) : new TextAsset(n, e.Value);
				m_Loaded[key] = asset;
			}
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public void Unload(bool unloadAllLoadedObjects) {
			if (unloadAllLoadedObjects) foreach (var a in m_Loaded.Values) if (a) a.m_Destroyed = true;
			m_Loaded.Clear();
			m_Destroyed = true;
		}
	}
}
