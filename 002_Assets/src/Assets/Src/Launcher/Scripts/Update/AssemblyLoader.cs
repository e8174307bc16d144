/*
 * Loads a .NET assembly at run time from an asset bundle fetched from AssemblyURL. Start launches
 * a coroutine that polls the download once a frame. It then reads the bundle's first asset as a
 * TextAsset and hands its bytes to Assembly.Load. Callers poll CurrentState, which reads Loading
 * while this runs. It then reads Successful with MainAssembly set, or LoadFailed after the error
 * is logged; MainAssembly stays null on every path but success.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Reflection;

namespace Pal
{
    public enum LoadState
    {
        None,
        Loading,
        Successful,
        LoadFailed,
    }

    /// <summary>
    /// Loads a code bundle (.assetbundle holding a .NET assembly) from AssemblyURL.
    /// </summary>
    public class AssemblyLoader : MonoBehaviour
    {
        private LoadState _currState = LoadState.None;
        private Assembly _mainAssembly;

        public string AssemblyURL { get; set; }

        public LoadState CurrentState
        {
            get { return _currState; }
        }

        public Assembly MainAssembly
        {
            get { return _mainAssembly; }
        }

        void Start()
        {
            StartCoroutine(LoadAssembly());
        }

        private IEnumerator LoadAssembly()
        {
            _currState = LoadState.Loading;
            WWW www = new WWW(AssemblyURL);
            while (!www.isDone)
            {
                yield return null;
            }
            try
            {
                if (www.error != null)
                {
                    throw new Exception(www.error);
                }
                AssetBundle ab = www.assetBundle;
                TextAsset code = ab.LoadAsset<TextAsset>(ab.GetAllAssetNames()[0]);
                // Unload(false) drops the bundle but keeps the TextAsset already loaded from it,
                // so its bytes stay readable on the next line.
                ab.Unload(false);
                _mainAssembly = Assembly.Load(code.bytes);
                _currState = LoadState.Successful;
            }
            catch (Exception ex)
            {
                Debug.LogError(" AssemblyLoader: load " + AssemblyURL + " failed, " + ex.Message);
                _currState = LoadState.LoadFailed;
            }
            www.Dispose();
        }
    }
}
