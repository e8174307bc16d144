/*
 * Reads the bundled Common/Content JSON array into a dictionary from integer id to one string per
 * language, and returns the string for the current LauncherConst.Language on lookup.
 * LoadTextContents must run before any read, such as the labels set in LauncherLoadingUICtrl.Init,
 * or every lookup yields an empty string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pal
{
    /// <summary>
    /// Each value is an id key in the content table read by LauncherAssetLoader.
    /// </summary>
    public enum LauncherGlobalContentID
    {
        AssetbundleLoadError = 185,
        GameLauncherLoading = 1339,
        LauncherLoadingError = 1340,
        GameLauncherLoadingTips = 100012,
        NoNetworkWhenLauncher = 200001,
        UseMobileNetworkWhenLauncher = 200002,
    }

    public static class LauncherAssetLoader
    {
        private static Dictionary<int, string[]> _launcherTextDict = new Dictionary<int, string[]>();
        private static int _totalLanguage = 3;

        /// <summary>
        /// Loads the text contents.
        /// </summary>
        public static void LoadTextContents()
        {
            if (_launcherTextDict == null)
                _launcherTextDict = new Dictionary<int, string[]>();

            // Clearing first lets the method run again without Add failing on ids already present.
            _launcherTextDict.Clear();

            // Any exception, such as a missing asset leaving content null or a repeated id making
            // Add throw, is logged and ends the loop, keeping the entries added before it.
            try
            {
                // Load Common/Content.json
                var content = Resources.Load<TextAsset>("Common/Content");
                var allContentData = LitJson.JsonMapper.ToObject(content.text);

                for (var i = 0; i < allContentData.Count; i++)
                {
                    var oneData = allContentData[i];

                    // The id is turned into text and parsed back, so an entry whose id is not an
                    // integer is skipped with a warning instead of ending the load.
                    var key = oneData["id"].ToString();
                    var keyInt = 0;
                    if (int.TryParse(key, out keyInt))
                    {
                        var value = new string[_totalLanguage];
                        value[(int) LanguageType.SimpleChinese] = oneData["sc"].ToString();
                        value[(int) LanguageType.TradChinese] = oneData["tc"].ToString();
                        value[(int) LanguageType.Korean] = oneData["korean"].ToString();

                        _launcherTextDict.Add(keyInt, value);
                    }
                    else
                    {
                        Debug.LogWarning(" LoadTextContents: load " + key + " failed. and [ " + key +
                                         " ] must be a number-int.");
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError(" LoadTextContents: Exception is " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the launcher content text.
        /// </summary>
        /// <returns>The launcher content text.</returns>
        /// <param name="index">Index.</param>
        public static string ReadLauncherContentText(int index)
        {
            var output = string.Empty;

            // An unknown id, including every id when loading failed, logs a warning and returns an
            // empty string.
            if (_launcherTextDict.ContainsKey(index))
            {
                output = _launcherTextDict[index][(int) LauncherConst.Language];
            }
            else
            {
                Debug.LogWarning(" content text does not contains key " + index + ".");
            }
            return output;
        }
    }
}
