/*
 * Holds one parsed FirstConfig JSON document, read with LitJson as a map of sections, each mapping
 * string keys to string values. The constructor copies the AssetBundleServer root URL and the
 * Assembly, GameConfig and ControlFileMD5 sections into their own fields. RefreshValue, GetValue
 * and DumpToFile work on the parsed document itself. The section copies are separate dictionaries,
 * so a RefreshValue change does not appear in AssemblyMD5Dict or the other properties.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;

namespace Pal
{
    /// <summary>
    /// FirstConfig内容, 分:  （小技巧： `  这是END KEY下面的那个按键）
    /// 
    ///   ABServer: { ServerUrlBase: XXX }
    /// 
    ///   Assembly: { 
    ///       pal_client_logic : "md5xxx"
    ///       pal_client_main: "md5xxxx"
    ///      }
    /// 
    ///   ABfile: { 
    ///           "main": "gjdskldfd"
    ///           }
    /// 
    /// 
    /// </summary>
    public class FirstConfigInfo
    {
        public static readonly string LabelABServer = "AssetBundleServer";
        public static readonly string LabelABUrlRoot = "ServerUrlBase";

        public static readonly string LabelAssembly = "Assembly";
        public static readonly string LabelGameConfig = "GameConfig";

        public static readonly string LabelVersionNo = "VersionNo";
        public static readonly string LabelBuildTime = "BuildTime";
        public static readonly string LabelApkType = "ApkType";
        public static readonly string LabelABNo = "ABNo";
        public static readonly string LabelABUpdateSize = "ABUpdateSize";

        public static readonly string LabelControlFile = "ControlFileMD5";
        public static readonly string LabelControlVersion = "version";
        public static readonly string LabelServerConfig = "config";


        private string _assetServerRoot;

        /// <summary>
        /// Each section dictionary stays null when its section is missing or parsing threw before
        /// reaching it. FirstUpdateControl treats a saved file with a null Assembly, ControlFileMD5
        /// or GameConfig section as no saved file at all.
        /// </summary>
        private Dictionary<string, string> _assemblyMD5Dict;

        private Dictionary<string, string> _controlFileMD5Dict;

        private Dictionary<string, string> _gameConfigDict;

        private Dictionary<string, Dictionary<string,string> > _controlJson;

        public string AssetServerRoot
        {
            get { return _assetServerRoot; }
        }

        public Dictionary<string, string> AssemblyMD5Dict
        {
            get { return _assemblyMD5Dict; }
        }

        public Dictionary<string, string> ControlFileMD5Dict
        {
            get { return _controlFileMD5Dict; }
        }

        public Dictionary<string, string> GameConfigDict
        {
            get { return _gameConfigDict; }
        }

        /// <summary>
        /// Falls back to "0.0" when GameConfig or its ABUpdateSize entry is missing.
        /// </summary>
        public string ABUpdateSize
        {
            get 
            {
                if (_gameConfigDict == null || _gameConfigDict.Count <= 0 || !_gameConfigDict.ContainsKey( LabelABUpdateSize ))
                {
                    return "0.0";
                }

                return _gameConfigDict[LabelABUpdateSize];
            }
        }

        /// <summary>
        /// Null or empty content leaves every field null. Sections are read in the order below. An
        /// exception, such as AssetBundleServer lacking ServerUrlBase, is logged and leaves every
        /// later section null. If the mapping itself throws, the parsed document stays null too.
        /// </summary>
        public FirstConfigInfo(string jsonContent)
        {
            if (!String.IsNullOrEmpty(jsonContent))
            {
                try
                {
                    _controlJson = JsonMapper.ToObject<Dictionary<string, Dictionary<string, string>>>(jsonContent);
                    if (_controlJson.ContainsKey(LabelABServer))
                    {
                        // Get Root Url For Downloading
                        _assetServerRoot = _controlJson[LabelABServer][LabelABUrlRoot];
                    }

                    if (_controlJson.ContainsKey(LabelAssembly))
                    {
                        _assemblyMD5Dict = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, string> kv in _controlJson[LabelAssembly])
                        {
                            _assemblyMD5Dict.Add(kv.Key, kv.Value);
                        }
                    }

                    if (_controlJson.ContainsKey(LabelGameConfig))
                    {
                        _gameConfigDict = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, string> kv in _controlJson[LabelGameConfig])
                        {
                            _gameConfigDict.Add(kv.Key, kv.Value);
                        }
                    }

                    if (_controlJson.ContainsKey(LabelControlFile))
                    {
                        _controlFileMD5Dict = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, string> kv in _controlJson[LabelControlFile])
                        {
                            _controlFileMD5Dict.Add(kv.Key, kv.Value);
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    Debug.LogWarning(" FirstConfig: load failed " + ex.ToString());
                }
            }

            
        }

        /// <summary>
        /// Writes the parsed document, including values changed by RefreshValue, and replaces the
        /// file at path.
        /// </summary>
        public void DumpToFile(string path)
        {
            string jsonContent = JsonMapper.ToJson(_controlJson);
            File.WriteAllText(path, jsonContent);
        }

        /// <summary>
        /// A missing section throws KeyNotFoundException, while a missing subKey is added as a new
        /// entry.
        /// </summary>
        public void RefreshValue(string mainKey, string subKey, string value)
        {
            _controlJson[mainKey][subKey] = value;
        }

        /// <summary>
        /// Throws KeyNotFoundException when either key is missing.
        /// </summary>
        public string GetValue(string mainKey, string subKey)
        {
            return _controlJson[mainKey][subKey];
        }
    }
}
