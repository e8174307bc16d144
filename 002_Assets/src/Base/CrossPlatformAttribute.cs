/*
 * Holds launcher-wide settings as static fields: bundle mode switches, names of the version,
 * config and dependency files, UI prefab paths, the display language and the asset server URLs,
 * plus two helpers that build local bundle paths. Several fields are derived from others during
 * static initialization, so the URL and file-name fields are fixed once the class is first
 * touched, while LauncherVersionNo, GameVersionNo and Language stay writable at run time.
 */
using UnityEngine;

namespace Pal
{
    public static class LauncherConst
    {
        public static readonly string ProjectNameSpace = "Pal";
        public static readonly string ToLuaNameSpace = "LuaInterface";

        public static readonly string GameMainEntryName = "GameMainEntry";
        public static readonly string CSharpLoaderName = "CSharpLoader";

        public static readonly string GameAppNamePrefix = "qmyz";
        public static readonly string osDir = "Android";

        public static readonly bool UpdateMode = true; //使用AB文件才有更新策略;
        public static readonly bool LuaByteMode = true;
        public static readonly bool UseAssetBundleMode = true;
        public static readonly bool CSharpBundleMode = true;

        public static readonly string AssetbundlePostfix = ".assetbundle";
        public static readonly string TxtFilePostfix = ".txt";

        public static readonly string[] CSharpDLLArray = new string[]
        {
            ("utilities"),
            ("protostatictable"),
            ("protoserializerstaticdata"),
            ("protomessage"),
            ("protobufserializer"),
            ("tolua"),
            ("gamemodel"),
            ("network"),
            ("palmain"),
        };

        public static string LauncherVersionNo = "1.0.0.0";
        public static string GameVersionNo = "0.6.0.0";

        public static readonly string FirstDownloadConfigFile = "firstdownloadconfig";
        public static readonly string GameServerConfigName = "config.release";
        public static readonly string VersionFile = "version";
        /// <summary>
        /// Resolves to "version.assetbundle", the same name LuaScriptLoader builds from VersionFile
        /// plus the postfix when it opens the local copy.
        /// </summary>
        public static readonly string BundleVersionFile = VersionFile + AssetbundlePostfix;
        public static readonly string UIShaderSetName = "UIShaderSet";
        public static readonly string CustomShaderSetName = "CustomShaderSet";
		
        public static readonly string textureDepend = "textureDepend";
        public static readonly string meshDepend = "meshDepend";
        public static readonly string audioDepend = "audioDepend";
        public static readonly string shaderDepend = "shaderDepend";
        public static readonly string fontDepend = "fontDepend";
        public static readonly string shaderMapping = "shaderMapping";

        public static readonly string GameAssetsVersionFile = string.Empty;
        public static readonly string CSharpDLLAssetbundleFolder = string.Empty;
        public static readonly string GameUIAssetsFolder = string.Empty;
        public static readonly string LauncherLoadingPanelPath = "Common/LauncherLoadingPanel";
        public static readonly string AlertWindowPath = "Common/AlertWindow";
        public static readonly string UICamRoot2DPath = "Common/UICamRoot2D";
        public static readonly string UICamRoot2DName = "UICamRoot2D";

        public static readonly string UIPanelRootPath = "UICamera/Panel";
        public static readonly string UIConfirmPath = "Common/ConfirmWindow";
        public static readonly string CSAssemblyFolder = "assembly/";
        public static readonly string CSKeyClassPath = Application.dataPath + "/Src/GameEntry/GameMainLoop.cs";

        /// <summary>
        /// LauncherAssetLoader uses this as the index into each text entry, so changing it switches
        /// launcher text on the next lookup without reloading.
        /// </summary>
        public static LanguageType Language = LanguageType.SimpleChinese;

        private static readonly string LocalAssetServer = "http://192.168.1.158:8080/assetbundles/";
        private static readonly string ReleaseAssetServer = "http://s997.release.example/";

        private static readonly string DistributionAssetServer = "http://cdn.distribution.example/game/";

        /// <summary>
        /// When the PAL_ASSET_SERVER environment variable is set, it replaces the whole root;
        /// otherwise the distribution server is used with a fixed subfolder appended, and every
        /// field derived below follows whichever root was chosen.
        /// </summary>
        public static readonly string GameAssetServerURLRoot = System.Environment.GetEnvironmentVariable("PAL_ASSET_SERVER") ?? DistributionAssetServer + "Android/v20161125/";

        public static bool IsDistributionVersion
        {
            // True for the default root because that root is built from the distribution address;
            // an override root that does not contain that address makes this false.
            get { return GameAssetServerURLRoot.Contains(DistributionAssetServer); }
        }

        /// <summary>
        /// Computed once from the root during static initialization, so later changes to the
        /// environment variable do not reach it.
        /// </summary>
        public static readonly string CSAssemblyURL = GameAssetServerURLRoot + CSAssemblyFolder;
    }

    /// <summary>
    /// Values 0, 1 and 2 double as array positions in LauncherAssetLoader, which allocates exactly
    /// three slots, so a new language needs both an entry here and a larger slot count there.
    /// </summary>
    public enum LanguageType
    {
        SimpleChinese,
        TradChinese,
        Korean,
    }

    public static class CrossPlatformAttribute
    {
        /// <summary>
        /// false: the writable download folder; true: the bundles shipped inside the package.
        /// </summary>
        public static string BUNDLE_REAL_PATH(bool inPackage = false)
        {
            // With inPackage false this is the writable persistentDataPath, where LuaScriptLoader
            // looks for the version bundle; the trailing slash lets callers append a file name
            // directly.
            return (inPackage ? Application.streamingAssetsPath : Application.persistentDataPath) + "/";
        }

        public static string BUNDLE_FILE_URL(bool inPackage = false)
        {
            // Adds the file scheme so the same folder can be passed to WWW, which loads by URL
            // rather than by plain path.
            return "file://" + BUNDLE_REAL_PATH(inPackage);
        }
    }
}
