/*
 * Decides what the launcher must update by comparing a freshly downloaded FirstConfig with the
 * copy saved locally. Start sets up a text-mode downloader. Update polls it each frame; once the
 * content arrives, it parses both configs, runs RefreshUpdateAB to set the assembly, server
 * config, game bundle and APK flags, and marks itself finished. The Refresh methods later copy
 * single values from the new config into the saved one and write it, so the local file records
 * only what has been applied; RefreshAll replaces the file with the whole new config.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using System.IO;

namespace Pal
{
    /// <summary>
    /// 决定整个流程更新什么的类
    /// </summary>
    public class FirstUpdateControl : MonoBehaviour
    {
        private bool _finished;
        private bool _updateAssembly;
        private bool _updateGameServerConfig;
        private bool _updateGameAB;

        /// <summary>
        /// _oldConfig is the saved copy and is null when absent or missing a section; _newConfig is
        /// the downloaded copy.
        /// </summary>
        FirstConfigInfo _oldConfig;
        FirstConfigInfo _newConfig;

        private AssetbundleDownloader _abDownloader;

        private string _firstConfigLocalPath;

        public bool IsFinishedAll
        {
            get { return _finished; }
        }

        public bool NeedUpdateAssembly
        {
            get { return _updateAssembly; }
        }

        public bool NeedUpdateServerConfig
        {
            get { return _updateGameServerConfig; }
        }

        public bool NeedUpdateGameAB
        {
            get { return _updateGameAB; }
        }

        public string ABUpdateSize
        {
            get 
            {
                if (_newConfig == null)
                {
                    return "0.0";
                }

                return _newConfig.ABUpdateSize;
            }
        }

        /// <summary>
        /// 默认要更新APK, 如果不需要更新, 才设为false
        /// 
        /// apk的版本号，从“内容管理”-“Android访问密钥库”-“对应版本号xxx”中取值，后三个数字保留两位，用0补齐，生成以下格式，6位
        /// 例如： 1.0.1  -->  00-10-10 这样的格式，  10是1, 11是2, 12是3
        /// </summary>
        private bool _bUpdateApkVersion = true;
        /// <summary>
        /// Starts true and is replaced only by RefreshUpdateAB, so it stays true when asset bundle
        /// mode is off or no saved config exists.
        /// </summary>
        public bool IsUpdateApkVersion
        {
            get { return _bUpdateApkVersion; }
        }


        void Start()
        {
             //设定本地存储位置为沙盒
            _firstConfigLocalPath = CrossPlatformAttribute.BUNDLE_REAL_PATH(false) + LauncherConst.FirstDownloadConfigFile + LauncherConst.TxtFilePostfix;

            if (LauncherConst.UseAssetBundleMode)
            {
                _abDownloader = gameObject.AddComponent<AssetbundleDownloader>();

                _abDownloader.SetDownloadParams((LauncherConst.FirstDownloadConfigFile), ABSaveMode.TextContent);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Without asset bundle mode nothing is downloaded, and the assembly, server config and
            // game bundle flags keep their default false.
            if (!LauncherConst.UseAssetBundleMode)
            {
                _finished = true;
                return;
            }

            // A saved config missing any of its three sections counts as none, which makes
            // RefreshUpdateAB force every update.
            if (_abDownloader != null && _abDownloader.IsDownloadOK)
            {
                _newConfig = new FirstConfigInfo(_abDownloader.AssetbundleContent);
                _abDownloader.Reset();

                // 如果本地存储了配置文件
                if (File.Exists(_firstConfigLocalPath))
                {
                    string oldConfigJson = File.ReadAllText(_firstConfigLocalPath);
                    _oldConfig = new FirstConfigInfo(oldConfigJson);
                    if (_oldConfig.AssemblyMD5Dict == null || _oldConfig.ControlFileMD5Dict == null || _oldConfig.GameConfigDict == null)
                        _oldConfig = null;      //-----a broken local config is as none: everything is updated.
                }

                RefreshUpdateAB();
                _finished = true;
            }
        }

        private void ForceUpdateAll()
        {
            _updateGameServerConfig = true;
            _updateAssembly = true;
            _updateGameAB = true;

            _bUpdateApkVersion = true;
        }

        /// <summary>
        /// 仅仅支持一台服务器
        /// </summary>
        private void RefreshUpdateAB()
        {
            // With no saved config, everything, including the APK, must be updated. Otherwise the
            // assembly, game bundle and server config flags are only ever set here, never cleared.
            // Both configs need the version and config entries in ControlFileMD5 and VersionNo in
            // GameConfig, or the lookups throw KeyNotFoundException.
            if (_oldConfig == null)
            {
                ForceUpdateAll();
                return;
            }

            // 检查所有服务器上的assembly
            foreach (KeyValuePair<string, string> kv in _newConfig.AssemblyMD5Dict)
            {
                // Only keys in the new config are checked, so an assembly listed only in the saved
                // file is ignored. A missing, empty (as left by ClearCSharpCaches) or different
                // saved MD5 sets the flag and ends the scan.
                if (!_oldConfig.AssemblyMD5Dict.ContainsKey(kv.Key) || String.IsNullOrEmpty(_oldConfig.AssemblyMD5Dict[kv.Key]))
                {
                    Debug.Log(String.Format( " dont contains {0}, so must update assembly from server." , kv.Key ));
                    _updateAssembly = true;
                    break;
                }
                else
                {
                    if (! _oldConfig.AssemblyMD5Dict[kv.Key].Equals( kv.Value) )
                    {
                        Debug.Log(String.Format(" the md5 is not matched, so must update from server. and old is [{0}], new is [{1}] for {2}", _oldConfig.AssemblyMD5Dict[kv.Key], kv.Value, kv.Key));
                        _updateAssembly = true;
                        break;
                    }
                }
            }

            // 其他版本配置文件是否已更改
            if (!_oldConfig.ControlFileMD5Dict[FirstConfigInfo.LabelControlVersion]
                .Equals( _newConfig.ControlFileMD5Dict[FirstConfigInfo.LabelControlVersion]))
            {
                _updateGameAB = true;
            }

            if (!_oldConfig.ControlFileMD5Dict[FirstConfigInfo.LabelServerConfig]
                .Equals(_newConfig.ControlFileMD5Dict[FirstConfigInfo.LabelServerConfig]))
            {
                _updateGameServerConfig = true;
            }

            // 比较Apk版本号，只支持最多两级目录
            string fromVersionNo = _oldConfig.GameConfigDict[FirstConfigInfo.LabelVersionNo];
            string toVersionNo = _newConfig.GameConfigDict[FirstConfigInfo.LabelVersionNo];

            // Compares the dot-separated parts position by position. The first part that is higher
            // in the new version forces every update including the APK; the first lower part stops
            // the comparison; equal or non-numeric parts move on. Example: 1.2 to 1.3 compares 1
            // with 1, then 3 with 2, and sets the APK flag; 2.0 to 1.9 stops at 1 against 2. The
            // saved version needs at least as many parts as the new one, because both arrays are
            // indexed by the new one's positions.
            string[] fromTwoNo = fromVersionNo.Split('.');
            string[] toTwoNo = toVersionNo.Split('.');

            bool needUpdateApk = false;
            int fromNo = 0;
            int toNo = 0;
            for (int i = 0; i < toTwoNo.Length; ++i)
            {
                if (int.TryParse(toTwoNo[i], out toNo))
                {
                    if (int.TryParse(fromTwoNo[i], out fromNo))
                    {
                        if (toNo > fromNo)
                        {
                            needUpdateApk = true;
                            ForceUpdateAll();
                            break;
                        }
                        if (toNo < fromNo)
                            break;
                    }
                }

            }

            // Replaces the initial true, so matching versions report no APK update.
            _bUpdateApkVersion = needUpdateApk;

            Debug.Log(String.Format(" RefreshUpdateAB: oldVersionNo is {0}, and newVersionNo is {1}, is update apk {2}.", fromVersionNo, toVersionNo, _bUpdateApkVersion ) );
        }


        /// <summary>
        /// Writes each DLL's MD5 from the new config into the saved one, or an empty string when
        /// clearAll is set so the next launch fetches the assemblies again. Does nothing when
        /// either config is null, so a first run with no saved file records nothing. Without
        /// clearAll, the new config must list every name in CSharpDLLArray.
        /// </summary>
        public void RefreshAssembly(bool saveToFile, bool clearAll = false)
        {
            if (_oldConfig == null || _newConfig == null)
            {
                return;
            }

            for (int i = 0; i < LauncherConst.CSharpDLLArray.Length; ++i)
            {
                string dllName = LauncherConst.CSharpDLLArray[i];
                _oldConfig.RefreshValue(FirstConfigInfo.LabelAssembly, dllName, clearAll ? String.Empty : _newConfig.AssemblyMD5Dict[dllName]);
            }

            if (saveToFile)
            {
                _oldConfig.DumpToFile(_firstConfigLocalPath);
            }
        }

        /// <summary>
        /// Marks the server config as applied by copying its MD5 into the saved config.
        /// </summary>
        public void RefreshServerConfig(bool saveToFile)
        {
            if (_oldConfig == null || _newConfig == null)
            {
                return;
            }
            _oldConfig.RefreshValue(FirstConfigInfo.LabelControlFile, FirstConfigInfo.LabelServerConfig,
                _newConfig.ControlFileMD5Dict[FirstConfigInfo.LabelServerConfig]);

            if (saveToFile)
            {
                _oldConfig.DumpToFile(_firstConfigLocalPath);
            }
        }

        /// <summary>
        /// Marks the game bundle control file as applied by copying its version MD5 into the saved
        /// config.
        /// </summary>
        public void RefreshControlVersion(bool saveToFile)
        {
            if (_oldConfig == null || _newConfig == null)
            {
                return;
            }

            _oldConfig.RefreshValue(FirstConfigInfo.LabelControlFile, FirstConfigInfo.LabelControlVersion,
                _newConfig.ControlFileMD5Dict[FirstConfigInfo.LabelControlVersion]);

            if (saveToFile)
            {
                _oldConfig.DumpToFile(_firstConfigLocalPath);
            }
        }

        /// <summary>
        /// 保存最后一次下载的FirstConfig
        /// </summary>
        /// <param name="saveToFile"></param>
        public void RefreshAll(bool saveToFile)
        {
            // Unlike the other Refresh methods, it needs no saved config: the whole downloaded
            // document replaces the local file, and nothing is written when saveToFile is false.
            if (_newConfig == null)
            {
                return;
            }

            //将新配置文件覆盖老文件
            if (saveToFile)
            {
                _newConfig.DumpToFile(_firstConfigLocalPath);
            }
        }
    }
}
