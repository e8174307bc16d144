/*
 * Brings local asset bundles up to date with the game asset server, driven as a state machine from
 * Update. It downloads the remote version file and the manifest, then compares per-GUID timestamps
 * with the local version file. After an optional size warning on a carrier data network, it runs a
 * pool of AssetbundleDownloader components on one GameObject until every outdated bundle has
 * finished. The remote version file is written locally only after the bundles, so anything left
 * undone still looks outdated on the next run. FirstUpdateCtrl must be set before Start, since
 * Init reads it. Callers poll IsFinished and AssetbundleUpdateRatio.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Ionic.Zlib;
namespace Pal
{
    public class AssetbundleUpdater: MonoBehaviour
    {
        private ABUpdateState _currState;
        private AssetBundle _versionAB;
        /// <summary>
        /// Copy of the remote version file's bytes. It is held until UpdateABProcess ends so the
        /// file can be saved after the bundles it lists.
        /// </summary>
        private byte[] _versionABBytes = null;
        /// <summary>
        /// Remote version entries keyed by GUID. CalcNeedUpdateAssets sets IsNeedUpdate on each
        /// entry that is new or newer than the local copy.
        /// </summary>
        private Dictionary<string, VersionControlElement> _latestABCacheDict;
        private string _bundleVersionLocalPath = null;
        private FirstUpdateControl _firstUpdateCtrl = null;
        /// <summary>
        /// Hosts every downloader component. Destroying it at the end also removes the manifest
        /// downloader, which leaves the list but stays attached here.
        /// </summary>
        private GameObject _abUpdateRootGo = null;
        // config field.
        private List<AssetbundleDownloader> _abDownloaderList = new List<AssetbundleDownloader>();
        private int _totalUpdateABCount = 0;
        private int _finishedDownloadABCount = 0;
        private int _failedDownloadABCount = 0;
        /// <summary>
        /// GUIDs waiting for a downloader to free up once MaxABDownloaders is reached.
        /// </summary>
        private Queue<string> _allNeedUpdateABQueue;
        private int _abUpdateTotalSize = 0;
        private string _assetServerUrlRoot = LauncherConst.GameAssetServerURLRoot;
        private string _configUrlBase = LauncherConst.GameAssetServerURLRoot;
        /// <summary>
        /// Includes the marker at index 0, so at most 49 bundles download at once.
        /// </summary>
        private const int MaxABDownloaders = 50;
        private const float MaxDownloadTimeout = 30.0f;
        // the property, api writes here
        public bool IsFinished { get { return _currState == ABUpdateState.Successful; } }
        public Dictionary<string, VersionControlElement> LatestABCacheDict { get { return _latestABCacheDict; } }
        public FirstUpdateControl FirstUpdateCtrl { set { _firstUpdateCtrl = value; } }
        void Awake()
        {
        }

        /// <summary>
        /// When the first-update control reports nothing to update, it goes straight to Successful
        /// without creating a host or the local path. Otherwise it replaces any previous host and
        /// resets the counters and collections.
        /// </summary>
        void Init()
        {
            if (!_firstUpdateCtrl.NeedUpdateGameAB)     //dont need create ABDownloader when first update is false.
            {
                ChangeState(ABUpdateState.Successful);
                return;
            }
            if (_abUpdateRootGo != null)
            {
                GameObject.Destroy(_abUpdateRootGo);
            }
            _abUpdateRootGo = new GameObject("AssetbundleUpdater");

            _abDownloaderList.Clear();

            Debug.Log("-------------Game Asset Server Url is ---------------" + _assetServerUrlRoot);
            _latestABCacheDict = new Dictionary<string, VersionControlElement>();
            _totalUpdateABCount = 0;
            _finishedDownloadABCount = 0;
            _allNeedUpdateABQueue = new Queue<string>();
            _abUpdateTotalSize = 0;

            _bundleVersionLocalPath = CrossPlatformAttribute.BUNDLE_REAL_PATH() + LauncherConst.BundleVersionFile;
        }

        void Start()
        {
            Init();
        }

        void Update()
        {
            switch (_currState)
            {
                case ABUpdateState.None:
                    // The update runs only when a saved version file exists or
                    // LauncherConst.UpdateMode is on; otherwise the updater finishes without
                    // downloading.
                    if (File.Exists(_bundleVersionLocalPath) || LauncherConst.UpdateMode)
                    {
                        ChangeState(ABUpdateState.CheckNetworkType);
                    }
                    else
                    {
                        Debug.Log(" AssetbundleUpdater: dont need update assetbundle now.");
                        ChangeState(ABUpdateState.Successful);
                    }
                    break;
                case ABUpdateState.CheckNetworkType:
                    // With no network the state stays the same, so this check repeats every frame
                    // until a connection appears.
                    if (NetworkType.CheckNetworkType() != NetType.None)
                         ChangeState(ABUpdateState.UpdateVersionFile);
                    else
                    {
                    }
                    break;
                case ABUpdateState.UpdateVersionFile:
                    UpdateDownloadVersionFile();
                    break;
                case ABUpdateState.CheckVersionDetail:
                    break;
                case ABUpdateState.ABUpdateWarning:
                    ABUpdateWarning();
                    break;
                case ABUpdateState.UpdateAB:
                    UpdateABProcess();
                    break;
                case ABUpdateState.Successful:
                    break;
                case ABUpdateState.Failed:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the state first and then runs that state's entry action, so an entry action that
        /// calls ChangeState again has the last word. For example, entering ABUpdateWarning off a
        /// carrier network ends in UpdateAB within the same call.
        /// </summary>
        private void ChangeState(ABUpdateState state)
        {
            _currState = state;
            if (state == ABUpdateState.UpdateVersionFile)
            {
                DownloadVersionFile();
            }
            else if (state == ABUpdateState.CheckVersionDetail)
            {
                StartCoroutine(CalcNeedUpdateAssets());
            }
            else if( state == ABUpdateState.ABUpdateWarning)
            {
                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    _abUpdateTotalSize = CalcABUpdateTotalSize();
                    // Example: 3,145,728 bytes gives "3.00", which replaces "%_%" in the message.
                    float _totalSize_MB = (float)_abUpdateTotalSize / (1024 * 1024);

                    string msgcontent = LauncherAssetLoader.ReadLauncherContentText(100014) + "\n" + LauncherAssetLoader.ReadLauncherContentText(100015).Replace("%_%", _totalSize_MB.ToString("F2"));
                    // A true return means the window is showing and the click handlers decide:
                    // confirm enters UpdateAB, cancel quits. A false return proceeds at once.
                    if(ConfirmUICtrl.ShowConfirmWindow(msgcontent, ConfirmBtnClickHandler, CancelBtnClickHandler))
                    {
                        Debug.Log("------------- AssetbundleUpdater: Show Confirm Window Now: ");
                    }
                    else
                    {
                        ChangeState(ABUpdateState.UpdateAB);
                    }
                }
                else
                {
                    ChangeState(ABUpdateState.UpdateAB);
                }
            }
            else if (state == ABUpdateState.UpdateAB)
            {
                InitABDownloader();
            }
            else if (state == ABUpdateState.Successful)
            {

            }
        }

        /// <summary>
        /// Adds the two downloaders in a fixed order, because UpdateDownloadVersionFile reads them
        /// by index. Index 0 is the version file, kept in memory; index 1 is the manifest, written
        /// to file.
        /// </summary>
        private void DownloadVersionFile()
        {
            AssetbundleDownloader vcDownloader = _abUpdateRootGo.AddComponent<AssetbundleDownloader>();
            Debug.Log(" UpdateVersionFile: download  from " + _assetServerUrlRoot + LauncherConst.BundleVersionFile);
            vcDownloader.SetDownloadParams(LauncherConst.VersionFile, saveMode: ABSaveMode.InMemory);
            _abDownloaderList.Add(vcDownloader);
            AssetbundleDownloader manifestDownloader = _abUpdateRootGo.AddComponent<AssetbundleDownloader>();
            Debug.Log(" Download Manifest from " + _assetServerUrlRoot + "assetbundles");
            manifestDownloader.SetDownloadParams("assetbundles", saveMode: ABSaveMode.ToFile);
            _abDownloaderList.Add(manifestDownloader);
        }

        /// <summary>
        /// Writes the raw version bundle bytes to the same path that CalcNeedUpdateAssets checks
        /// with File.Exists. A null array leaves the old file in place.
        /// </summary>
        private void SaveVersionControlFile(byte[] abBytes)
        {
            if (abBytes == null)
                return;
            string localFilePath = CrossPlatformAttribute.BUNDLE_REAL_PATH() + LauncherConst.BundleVersionFile;
            File.WriteAllBytes(localFilePath, abBytes);
            Debug.Log(" SaveVersionControlFile: save file to " + localFilePath);
        }
        /// <summary>
        /// Updates the download version file.
        /// </summary>
        private void UpdateDownloadVersionFile()
        {
            AssetbundleDownloader abDownloader = _abDownloaderList[0];
            // Either failure sets Failed. The OK checks below then return, so the state stays
            // Failed.
            if (abDownloader.IsDownloadFailed || _abDownloaderList[1].IsDownloadFailed)
                ChangeState(ABUpdateState.Failed);
            if (!abDownloader.IsDownloadOK) return;
            if (!_abDownloaderList[1].IsDownloadOK) return;     //-----wait for manifest download ok.
            _abDownloaderList.RemoveAt(1);      //-----the manifest is saved, the bundle downloaders follow the version file's.
            _versionAB = abDownloader.ABInMemory;
            // Copied because the version downloader's WWW is disposed when that downloader is
            // reset during teardown.
            _versionABBytes = new byte[abDownloader.ABInWWW.bytes.Length];
            System.Array.Copy(abDownloader.ABInWWW.bytes, _versionABBytes, _versionABBytes.Length);
            ChangeState(ABUpdateState.CheckVersionDetail);
        }

        private void ABUpdateWarning()
        {

        }
        /// <summary>
        /// Calcs the need update assets.
        /// </summary>
        /// <returns>The need update assets.</returns>
        private IEnumerator CalcNeedUpdateAssets()
        {
            ParseVersionFile(_versionAB, ref _latestABCacheDict);
            Debug.Log(" CalcNeedUpdateAssets: unload " + _versionAB.name + " with Unload(true)");
            _versionAB.Unload(true);
            _versionAB = null;
            //----先判断程序包中是否有 varsion.txt
            if(!Directory.Exists(CrossPlatformAttribute.BUNDLE_REAL_PATH()))
            {
                Directory.CreateDirectory(CrossPlatformAttribute.BUNDLE_REAL_PATH());
            }
            string url = null;
            string localVersionPath = CrossPlatformAttribute.BUNDLE_REAL_PATH() + LauncherConst.BundleVersionFile;
            if (File.Exists(localVersionPath))
            {
                url = CrossPlatformAttribute.BUNDLE_FILE_URL() + LauncherConst.BundleVersionFile;
            }
            else
            {
                url = CrossPlatformAttribute.BUNDLE_FILE_URL(true) + LauncherConst.BundleVersionFile;
                Debug.Log(string.Format("CalcNeedUpdateAssets: use {0}, this should only be called at first time when install the apk version.", url));
            }
            Debug.Log(" CalcNeedUpdateAssets: load "+ LauncherConst.BundleVersionFile + " from "+ url +" with new www");
            WWW localBundleVersionWWW = new WWW(url);
            while (!localBundleVersionWWW.isDone)
            {
                yield return null;
            }
            if (localBundleVersionWWW.error != null)
            {
                _currState = ABUpdateState.Failed;
                Debug.LogError("can't load " + url + " from local, and Error is " + localBundleVersionWWW.error);
                localBundleVersionWWW.Dispose();
                localBundleVersionWWW = null;
            }
            else {
                AssetBundle ab = localBundleVersionWWW.assetBundle;
                Dictionary<string, VersionControlElement> localBundle = new Dictionary<string, VersionControlElement>();
                ParseVersionFile(ab, ref localBundle);
                ab.Unload(true);
                localBundleVersionWWW.Dispose();
                localBundleVersionWWW = null;
                foreach (KeyValuePair<string, VersionControlElement> kvp in _latestABCacheDict)
                {
                    if (!localBundle.ContainsKey(kvp.Key))
                    {
                        kvp.Value.IsNeedUpdate = true;
                        Debug.Log(" -----> CalcNeedUpdateAssets: add [" + kvp.Value.ExportRelativePath + "], [" + kvp.Value.TimeStamp + "] to Update List and it is dont exist. ");
                    }
                    else
                    {
                        // Timestamps compare as integers through long.Parse, which throws on
                        // non-numeric text. Example: local "1700" against remote "1800" marks the
                        // entry, while an equal or larger local value does not. Entries found only
                        // in the local file are ignored.
                        long oldTS = long.Parse(localBundle[kvp.Key].TimeStamp);
                        long newTS = long.Parse(kvp.Value.TimeStamp);
                        if (oldTS < newTS)
                        {
                            kvp.Value.IsNeedUpdate = true;
                            Debug.Log(" -----> CalcNeedUpdateAssets: update [" + kvp.Value.ExportRelativePath + "], [" + kvp.Value.TimeStamp + "] to Update List and old id is [" + localBundle[kvp.Key].TimeStamp + "]. ");
                        }
                    }
                }
                ChangeState(ABUpdateState.ABUpdateWarning);
            }
            //-------可能是第一次启动游戏，可能丢失了进度控制文件，此时应该所有文件均需要更新。
            if (_currState == ABUpdateState.Failed)
            {
                Debug.LogWarning(" CalcNeedUpdateAssets: doesnt exist " + localVersionPath + ", so need update all assetbundles from game asset server.");
                foreach (KeyValuePair<string, VersionControlElement> kvp in _latestABCacheDict)
                {
                    kvp.Value.IsNeedUpdate = true;
                    Debug.LogWarning(" -----> CalcNeedUpdateAssets: add all ab to update list, now add [" + kvp.Value.ExportRelativePath + "], [" + kvp.Value.TimeStamp + "]. ");
                }
                Debug.Log(" -----> CalcNeedUpdateAssets: add total[" + _latestABCacheDict.Count + "] to update list. ");
                ChangeState(ABUpdateState.ABUpdateWarning);
            }
        }
        /// <summary>
        /// parse version file here.
        /// </summary>
        /// <param name="ab"></param>
        /// <param name="versionABDict"></param>
        public void ParseVersionFile(AssetBundle ab,ref Dictionary<string, VersionControlElement> versionABDict)
        {
            if (ab == null || versionABDict == null)
                return;
            versionABDict.Clear();
            TextAsset oriVersion = ab.LoadAsset<TextAsset>(ab.GetAllAssetNames()[0]);
            MemoryStream ms = new MemoryStream(oriVersion.bytes);
            StreamReader oriReader = new StreamReader(ms);
            while (!oriReader.EndOfStream)
            {
                string elelmentText = oriReader.ReadLine();
                VersionControlElement curElement = VersionControlElement.CreateVersionControlElement(elelmentText);
                if (curElement != null)
                {
                    versionABDict.Add(curElement.GUID, curElement);
                }
            }
            ms = null;
            oriReader = null;
        }

        /// <summary>
        /// 初始化AB更新
        /// </summary>
        private void InitABDownloader()
        {
            AssetbundleDownloader abDownloader = null;
            foreach (KeyValuePair<string, VersionControlElement> curVCE in _latestABCacheDict)
            {
                if (curVCE.Value.IsNeedUpdate == true)
                {
                    string path = CrossPlatformAttribute.BUNDLE_REAL_PATH() + curVCE.Value.ExportRelativePath + LauncherConst.AssetbundlePostfix;
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    _totalUpdateABCount++;
                    if (_abDownloaderList.Count < MaxABDownloaders)
                    {
                        abDownloader = _abUpdateRootGo.AddComponent<AssetbundleDownloader>();
                        // ExportRelativePath is passed as the bundle name, so both the URL and the
                        // saved file follow that path.
                        abDownloader.SetDownloadParams(curVCE.Value.ExportRelativePath, ABSaveMode.ToFile, timeOut: MaxDownloadTimeout);
                        _abDownloaderList.Add(abDownloader);
                    }
                    else
                    {
                        _allNeedUpdateABQueue.Enqueue(curVCE.Key);
                    }
                }
            }
            if (_totalUpdateABCount <= 1)
            {
                Debug.Log("UpdateData: Nothing need update, every assetbundles are the latest.");
            }
        }

        /// <summary>
        /// Walks the list backwards so removing an entry does not shift entries not yet visited,
        /// and stops above index 0. Each finished downloader, whether it succeeded or failed,
        /// counts once toward progress. It is then either reused for the next queued GUID or
        /// removed and destroyed once the queue is empty.
        /// </summary>
        private void UpdateABProcess()
        {
            AssetbundleDownloader abDownloader = null;
            int cc = _abDownloaderList.Count;
            for (int i = cc - 1; i > 0; i--)
            {
                abDownloader = _abDownloaderList[i];
                if (abDownloader.IsDownloadOK || abDownloader.IsDownloadFailed)
                {
                    _finishedDownloadABCount++;
                    if (abDownloader.IsDownloadFailed)
                        _failedDownloadABCount++;
                    if (_allNeedUpdateABQueue.Count <= 0)
                    {
                        _abDownloaderList.Remove(abDownloader);
                        GameObject.Destroy(abDownloader);
                    }
                    else
                    {
                        // updated whatever, switch to next bundle file and download it.
                        abDownloader.Reset();
                        string cid = _allNeedUpdateABQueue.Dequeue();
                        abDownloader.SetDownloadParams(_latestABCacheDict[cid].ExportRelativePath, saveMode: ABSaveMode.ToFile, timeOut: MaxDownloadTimeout);
                    }
                }
            }
            // Only index 0 left means every bundle has finished, so the teardown below runs once.
            if (_abDownloaderList.Count > 1)
                return;
            abDownloader = _abDownloaderList[0];
            if (_failedDownloadABCount == 0)    //-----a failed bundle must be downloaded again next time.
                SaveVersionControlFile(_versionABBytes);
            _versionABBytes = null;
            abDownloader.Reset();
            GameObject.Destroy(_abDownloaderList[0]);//first is not abDownloader, and when you try to destroy, just do it and forget it
            _abDownloaderList.Clear();
            GameObject.Destroy(_abUpdateRootGo);
            _abUpdateRootGo = null;
            if (_versionAB != null)
            {
                _versionAB.Unload(true);
                _versionAB = null;
            }
            // Any failed bundle ends the update in Failed, which leaves IsFinished false.
            ChangeState(_failedDownloadABCount == 0 ? ABUpdateState.Successful : ABUpdateState.Failed);
        }
        /// <summary>
        /// get the update progress from ABDownloader
        /// </summary>
        /// <returns>The update ratio.</returns>
        public bool AssetbundleUpdateRatio(out float ratio)
        {
            ratio = 0.0f;
            if (_currState != ABUpdateState.UpdateAB)
                return false;
            if (_totalUpdateABCount == 0)
                return false;
            ratio = (float)(_finishedDownloadABCount) / (float)(_totalUpdateABCount);
            return true;
        }
        /// <summary>
        /// Calcs the ab update total size.
        /// </summary>
        /// <returns>The ab update total size.</returns>
        private int CalcABUpdateTotalSize()
        {
            int totalSize = 0;
            foreach (KeyValuePair<string, VersionControlElement> curVCE in _latestABCacheDict)
            {
                if (curVCE.Value.IsNeedUpdate == true)
                {
                    totalSize += curVCE.Value.FileSize;
                }
            }
            Debug.Log(string.Format(" CalcABUpdateTotalSize: total size is {0} bytes.", totalSize));
            return totalSize;
        }

        /// <summary>
        /// Invoked from the size warning window shown in ChangeState.
        /// </summary>
        private void ConfirmBtnClickHandler()
        {
            Debug.Log(" -------------> AssetbundleUpdater: ConfirmBtnClickHandler: go to the next step.");
            ChangeState(ABUpdateState.UpdateAB);
        }
        private void CancelBtnClickHandler()
        {
            Debug.Log(" -------------> AssetbundleUpdater: CancelBtnClickHandler, quit game now.");
            Application.Quit();
        }
    }
}
