namespace Pal
{
    /// <summary>
    /// The steps of GameLauncher, in the order it runs them (it moves on by adding 1).
    /// </summary>
    public enum LauncherStep
    {
        None,
        InitLauncherUI,
        CheckNetworkStatus,
        CheckLauncherParams,
        UpdateFirstConfigFile,
        UpdateCSharpCode,
        UpdateAssetbundles,
        LoadLuaScripts,
        UpdateMustUpdateAssets,
        FinishAllSteps,
        Total,
    }
}
