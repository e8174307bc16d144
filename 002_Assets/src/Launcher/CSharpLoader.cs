/*
 * Drives the launcher step that fetches and loads the game's C# assemblies, one per asset bundle,
 * as a state machine stepped by Update once per frame. Start builds one AssemblyAssetbundle per
 * name in LauncherConst.CSharpDLLArray. Later steps attach an AssetbundleDownloader or an
 * AssemblyLoader component to each entry and poll it. Whether to download comes from the
 * FirstUpdateControl passed in through FirstUpdateCtrl, which must be set before the first frame
 * that reaches UpdateCSharpVersion. That object also records the new assembly MD5s after a
 * download, and blanks them when loading fails so the next launch downloads again.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using Pal;

/*
 * #2 of the Launcher
 * The CSharpLoader loads the C# Code(dlls in .assetbundle) from server and run.
*/

namespace Pal
{

    public class CSharpLoader : MonoBehaviour
    {
        /// <summary>
        /// Written only through ChangeState. Update does nothing in UpdateCSharpAssetbundle,
        /// Successful or Failed: the first waits on the download coroutine, and the last two are
        /// final.
        /// </summary>
        private CSharpLoadState _currState;
        /// <summary>
        /// 记录主下载控制流程中更新控制对象的引用
        /// </summary>
        private FirstUpdateControl _firstUpdateCtrl;

        /// <summary>
        /// C#更新顺序列表, 越靠前的越先更新
        /// </summary>
        private List<string> _updateOrderList = new List<string>();

        /// <summary>
        /// Keyed by DLL name and filled in Start. Later lookups by name expect the key to exist and
        /// throw KeyNotFoundException otherwise. Each value carries that DLL's downloader and
        /// loader components.
        /// </summary>
        private Dictionary<string, AssemblyAssetbundle> _allAssemblyDict = new Dictionary<string, AssemblyAssetbundle>();

        private bool _simulateDeviceMode;
        /// <summary>
        /// File-system folder of the cached assembly bundles, used only to delete them. Loading
        /// uses the file-URL form built in LoadCSharpABFromLocal.
        /// </summary>
        private string _assemblyLocalPath;

        /// <summary>
        /// True only once the load reached Successful; a Failed load leaves it false.
        /// </summary>
        public bool IsFinishedAll
        {
            get { return _currState == CSharpLoadState.Successful; }
        }

        public FirstUpdateControl FirstUpdateCtrl
        {
            set { _firstUpdateCtrl = value; }
        }


        void Start()
        {
            _assemblyLocalPath = CrossPlatformAttribute.BUNDLE_REAL_PATH(false) + LauncherConst.CSAssemblyFolder;

            for (int i = 0; i < LauncherConst.CSharpDLLArray.Length; ++i)
            {
                string name = LauncherConst.CSharpDLLArray[i];
                // Add throws ArgumentException if CSharpDLLArray lists a name twice.
                _allAssemblyDict.Add(name, new AssemblyAssetbundle(name));
            }
        }

        // Update is called once per frame
        void Update()
        {
            switch (_currState)
            {
                // If the key class file exists, code is fetched only when both UpdateMode and
                // CSharpBundleMode are on. If it is absent, UpdateMode alone decides. Every other
                // combination goes straight to Successful without loading any assembly.
                case CSharpLoadState.None:
                    {
                        // 本地没有拷贝任何代码的情况下, 必须从服务器上下载
                        if (File.Exists(LauncherConst.CSKeyClassPath))
                        {
                            if (LauncherConst.UpdateMode && LauncherConst.CSharpBundleMode)
                            {
                                ChangeState(CSharpLoadState.UpdateCSharpVersion);
                            }
                            else
                            {
                                ChangeState(CSharpLoadState.Successful);
                            }
                        }
                        else
                        {
                            // 本地没有代码，必须更新
                            if (LauncherConst.UpdateMode)
                            {
                                ChangeState(CSharpLoadState.UpdateCSharpVersion);
                            }
                            else
                            {
                                ChangeState(CSharpLoadState.Successful);
                            }
                        }
                    }
                    break;
                case CSharpLoadState.UpdateCSharpVersion:
                    {
                        // Runs once, because each branch below leaves this state in the same
                        // frame. When an update is needed it queues every DLL name, so the queue
                        // is empty only when CSharpDLLArray is, and loading then starts without a
                        // download.
                        bool needUpdate = UpdateCSharpVersion();
                        if (needUpdate)
                        {
                            if (_updateOrderList.Count > 0)
                            {
                                ChangeState(CSharpLoadState.UpdateCSharpAssetbundle);
                            }
                            else
                            {
                                ChangeState(CSharpLoadState.LoadCSharp);
                            }
                        }
                        else
                        {
                            ChangeState(CSharpLoadState.LoadCSharp);
                        }
                    }
                    break;
                case CSharpLoadState.UpdateCSharpAssetbundle:
                    break;
                // ChangeState already wrote the new MD5s on entering this state; the next frame
                // moves on to load the downloaded bundles.
                case CSharpLoadState.SaveCSharpVersion:
                    ChangeState(CSharpLoadState.LoadCSharp);
                    break;
                case CSharpLoadState.LoadCSharp:
                    {
                        // Polled every frame until all loaders succeed or one fails.
                        UpdateLoadCSharp();
                    }
                    break;
                case CSharpLoadState.Successful:
                    break;
                case CSharpLoadState.Failed:
                    break;
            }
        }


        /// <summary>
        /// Entering a state starts its work. UpdateCSharpAssetbundle starts the download coroutine,
        /// LoadCSharp sets up the loaders, and SaveCSharpVersion copies the server's assembly MD5s
        /// into the saved FirstConfig so the next launch compares against them.
        /// </summary>
        public void ChangeState(CSharpLoadState nextState)
        {
            _currState = nextState;

            if (nextState == CSharpLoadState.UpdateCSharpAssetbundle)
            {
                StartCoroutine(UpdateABListFromServer());
            }
            else if (nextState == CSharpLoadState.LoadCSharp)
            {
                StartCoroutine(LoadCSharpABFromLocal());
            }
            else if (nextState == CSharpLoadState.UpdateCSharpVersion)
            {
            }
            else if (nextState == CSharpLoadState.SaveCSharpVersion)
            {
                // 只更新FirstConfig.txt的assembly
                _firstUpdateCtrl.RefreshAssembly(true);
            }
        }

        private void UpdateCSharp()
        {
        }

        /// <summary>
        /// Reads the decision already made by FirstUpdateControl.RefreshUpdateAB. When an update is
        /// needed, it queues every DLL in CSharpDLLArray order.
        /// </summary>
        private bool UpdateCSharpVersion()
        {
            if (_firstUpdateCtrl.NeedUpdateAssembly)
            {
                for (int i = 0; i < LauncherConst.CSharpDLLArray.Length; ++i)
                {
                    _updateOrderList.Add(LauncherConst.CSharpDLLArray[i]);
                }
                Debug.Log(" ----------> UpdateCSharpVersion: Updating dlls now......");
            }
            else
            {
                Debug.Log(" ----------> UpdateCSharpVersion: all dlls are the latest! dont need update");
            }

            return _firstUpdateCtrl.NeedUpdateAssembly;
        }

        /// <summary>
        /// The state moves to SaveCSharpVersion only after every bundle reports IsDownloadOK.
        /// </summary>
        private IEnumerator UpdateABListFromServer()
        {
            yield return StartCoroutine(UpdateAssetbundles());
            ChangeState(CSharpLoadState.SaveCSharpVersion);
        }

        public IEnumerator UpdateAssetbundles()
        {
            // One downloader per queued DLL, saving its bundle to a file under CSAssemblyFolder.
            // It is stored on the DLL's entry so the wait loop and RemoveAllABDownloader can reach
            // it.
            for (int i = 0; i < _updateOrderList.Count; ++i)
            {
                AssetbundleDownloader abDownloader = gameObject.AddComponent<AssetbundleDownloader>();

                abDownloader.SetDownloadParams((LauncherConst.CSAssemblyFolder + _updateOrderList[i]), ABSaveMode.ToFile);
                _allAssemblyDict[_updateOrderList[i]].ABDownloader = abDownloader;
            }
            
            // 所有AB的下载都成功才为成功
            while (true)
            {
                // Checked once per frame: the first entry not yet done ends the scan and the
                // coroutine yields. When reached from UpdateCSharpVersion, the queue holds every
                // DLL name, so each entry has a downloader.
                bool downloadAll = true;
                foreach (AssemblyAssetbundle assemAB in _allAssemblyDict.Values)
                {
                    if (!assemAB.ABDownloader.IsDownloadOK)
                    {
                        downloadAll = false;
                        break;
                    }
                }

                if (downloadAll)
                {
                    break;
                }
                yield return null;
            }

            yield return null;
        }

        /// <summary>
        /// Only attaches one AssemblyLoader per DLL, pointing at folder + DLL name + bundle postfix
        /// under the bundle file URL. UpdateLoadCSharp then polls each loader's CurrentState. The
        /// coroutine yields nothing, so it ends on its first step.
        /// </summary>
        public IEnumerator LoadCSharpABFromLocal()
        {
            for (int i = 0; i < LauncherConst.CSharpDLLArray.Length; ++i)
            {
                string dllName = LauncherConst.CSharpDLLArray[i];
                AssemblyLoader assemLoader = gameObject.AddComponent<AssemblyLoader>();
                assemLoader.AssemblyURL = CrossPlatformAttribute.BUNDLE_FILE_URL(false) + LauncherConst.CSAssemblyFolder + dllName + LauncherConst.AssetbundlePostfix;
                _allAssemblyDict[dllName].ABLoader = assemLoader;
            }
            yield break;
        }


        /// <summary>
        /// Failure is checked before completion, so one LoadFailed loader aborts at once even while
        /// others are still loading. The caches are then cleared so the next launch downloads
        /// again. When every loader is Successful, each assembly must also list its types before
        /// the state becomes Successful and the downloaders are removed.
        /// </summary>
        private void UpdateLoadCSharp()
        {
            if (IsLoadAssemblyFromLocalFailed())
            {
                ClearCSharpCaches();
                ChangeState(CSharpLoadState.Failed);
                return;
            }

            if (!IsLoadAssemblyFromLocalFinished())
            {
                return;
            }

            // 所有的dll都已经成功插入, 检查是否正常
            if (CheckAllLoadedAssembly())
            {
                ChangeState(CSharpLoadState.Successful);
                RemoveAllABDownloader();
            }
            else
            {
                ChangeState(CSharpLoadState.Failed);
            }
        }

        private void OnAssemblyLoadFailed(string url)
        {
            // 加载某个代码失败了, 也许是应为FileNotExist, 删除全部代码
            ClearCSharpCaches();
        }

        /// <summary>
        /// True when every loader is Successful; an empty dictionary counts as finished. Each entry
        /// needs a loader, which entering LoadCSharp provides.
        /// </summary>
        private bool IsLoadAssemblyFromLocalFinished()
        {
            bool allFinished = true;
            foreach (AssemblyAssetbundle assem in _allAssemblyDict.Values)
            {
                if (assem.ABLoader.CurrentState != LoadState.Successful)
                {
                    allFinished = false;
                    break;
                }
            }
            return allFinished;
        }

        /// <summary>
        /// True as soon as any loader reports LoadFailed; loaders still in progress do not count.
        /// </summary>
        private bool IsLoadAssemblyFromLocalFailed()
        {
            bool atLeastOneFailed = false;
            foreach (AssemblyAssetbundle assem in _allAssemblyDict.Values)
            {
                if (assem.ABLoader.CurrentState == LoadState.LoadFailed)
                {
                    atLeastOneFailed = true;
                    break;
                }
            }
            return atLeastOneFailed;
        }

        /// <summary>
        /// First blanks every assembly MD5 in the saved FirstConfig, so RefreshUpdateAB finds empty
        /// values next launch and sets NeedUpdateAssembly. It then deletes each DLL's bundle file.
        /// An exception is logged and swallowed, and files not yet reached stay on disk.
        /// </summary>
        private void ClearCSharpCaches()
        {
            string localFile = null;

            try
            {
                _firstUpdateCtrl.RefreshAssembly(true, true);

                for (int i = 0; i < LauncherConst.CSharpDLLArray.Length; ++i)
                {
                    localFile = _assemblyLocalPath + LauncherConst.CSharpDLLArray[i] + LauncherConst.AssetbundlePostfix;
                    if (File.Exists(localFile))
                    {
                        File.Delete(localFile);
                    }
                    Debug.LogWarning(" ClearCodeCaches: remove " + localFile);
                }

                Debug.LogWarning(" ClearCodeCaches: remove all codes .assetbundle from " + _assemblyLocalPath + ". And are you sure?");
            }
            catch (Exception ex)
            {
                Debug.LogWarning(" ClearCodeCaches: Exception " + ex.ToString());
            }
        }


        /// <summary>
        /// GetTypes throws when a type in the assembly cannot be loaded, and a null MainAssembly
        /// throws too. The first exception clears the caches and ends the scan with false. The
        /// number logged is a count of types.
        /// </summary>
        private bool CheckAllLoadedAssembly()
        {
            bool allOK = true;
            foreach (AssemblyAssetbundle assem in _allAssemblyDict.Values)
            {
                // 检查加载的结果
                try
                {
                    System.Type[] allTypes = assem.ABLoader.MainAssembly.GetTypes();
                    Debug.Log("  ----------> CheckAllLoadedAssembly: " + assem.Name + " has total " + allTypes.Length + " methods. load successfully.");
                }
                catch (Exception ex)
                {
                    Debug.LogError(" CheckAllLoadedAssembly: Load " + assem.Name + " Failed, and exception is " + ex.ToString());
                    ClearCSharpCaches();
                    allOK = false;
                    break;
                }
            }

            return allOK;
        }

        /// <summary>
        /// Runs after a successful load to destroy each entry's downloader component and drop the
        /// reference.
        /// </summary>
        private void RemoveAllABDownloader()
        {
            foreach (AssemblyAssetbundle assem in _allAssemblyDict.Values)
            {
                Destroy(assem.ABDownloader);
                assem.ABDownloader = null;
            }

        }
    }
}
