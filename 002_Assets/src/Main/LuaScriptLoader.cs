/*
 * Collects the version entries that describe Lua bundles into the static LuaAssetBundle
 * dictionary. Start takes the entries already cached by the AssetbundleUpdater, or else starts a
 * coroutine that loads the local version bundle; Update then waits for one of the two, parses the
 * bundle when needed, keeps the Lua entries, unloads the bundle and raises IsFinished. ABUpdater
 * must be assigned before Start runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Pal{
	public class LuaScriptLoader : MonoBehaviour {
		private AssetbundleUpdater	_abUpdater;
		private bool	_isFinished;
		
		/// <summary>
		/// Static, so every instance shares it and it keeps its entries after the component is
		/// destroyed.
		/// </summary>
		private static Dictionary<string,VersionControlElement>  _luaAB = new Dictionary<string, VersionControlElement>();
		private Dictionary<string,VersionControlElement>	_latestABCache;
		private AssetBundle				 _versionControlAB;
		
		public static Dictionary<string,VersionControlElement> LuaAssetBundle {
			get { return _luaAB;}
		}
		
		public AssetbundleUpdater ABUpdater {
			set {
				_abUpdater = value;
			}
		}
		
		public bool IsFinished {
			get { return _isFinished;}
		}
		
		// Use this for initialization
		void Start () {
			if(LauncherConst.UpdateMode) {
			   if((_abUpdater.LatestABCacheDict != null) && (_abUpdater.LatestABCacheDict.Count > 0)) {
			 	  _latestABCache = _abUpdater.LatestABCacheDict;
				} else {
		 		  LoadAssetbundle(LauncherConst.VersionFile);
				}
			} else {
				_isFinished = true;
			}
		}
		
		// Update is called once per frame
		void Update () {
			// Polls each frame until a data source exists; if the local version file is missing,
			// neither is ever set and IsFinished stays false.
			if(_isFinished || _abUpdater == null || (_versionControlAB == null && _latestABCache == null)) {
				return ;
			}
			if(_luaAB == null) {
				_luaAB = new Dictionary<string,VersionControlElement>();
			}
			if(_latestABCache == null) {
				_latestABCache = new Dictionary<string, VersionControlElement>();
				_abUpdater.ParseVersionFile(_versionControlAB,ref _latestABCache);
			}
			foreach(var pair in _latestABCache) {
				// Both prefixes must match, so a key starting with "lua" whose export path lies
				// outside "lua/" is skipped; a key already in the dictionary makes Add throw.
				if(pair.Key.StartsWith("lua") && pair.Value.ExportRelativePath.StartsWith("lua/")) {
					_luaAB.Add(pair.Key,pair.Value);
				}
			}
			if(_versionControlAB != null) {
				// The bundle is only needed for parsing, so it is released together with its
				// loaded assets once the entries are copied.
				_versionControlAB.Unload(true);
			    _versionControlAB = null;
			}
			Debug.Log (string.Format(" Find total {0} lua asset bundle.", LuaAssetBundle.Count));
			_isFinished = true;
		}
		
		private void LoadAssetbundle(string localABPath) {
			StartCoroutine(LoadLocalAB(localABPath));
		}
		
		private IEnumerator LoadLocalAB(string localPath) {
		    if(string.IsNullOrEmpty(localPath)) {
				yield break;
			}
			string path = CrossPlatformAttribute.BUNDLE_REAL_PATH(false) + localPath + LauncherConst.AssetbundlePostfix;
			if(!File.Exists(path)) {
				Debug.LogWarning(" LuaScriptLoader: cant find " + path + ".");
				yield break;
			}
			
			string url = CrossPlatformAttribute.BUNDLE_FILE_URL(false) + localPath + LauncherConst.AssetbundlePostfix;
			WWW www = new WWW(url);
			while(!www.isDone) {
				yield return null;
			}
			if (www.error != null) {
				string error = www.error;
				www.Dispose();
				www = null;
				// The exception ends the coroutine, so _versionControlAB stays null and Update
				// keeps waiting.
				throw new System.Exception("can't load " + url + " from local, and Error is " + error);
			}
			_versionControlAB = www.assetBundle;
			www.Dispose();
			www = null;
			Debug.Log (string.Format(" LuaScriptLoader: load {0} for load lua assetbundle.", LauncherConst.BundleVersionFile));
		}
	}
}
