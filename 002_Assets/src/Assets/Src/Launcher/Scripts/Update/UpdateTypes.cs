/*
 * Holds the shared enums of the update flow and one helper, CheckNetworkType, which maps Unity's
 * reachability report onto NetType.
 */
using UnityEngine;

namespace Pal
{
    public enum ABUpdateState
    {
        None,
        CheckNetworkType,
        UpdateVersionFile,
        CheckVersionDetail,
        ABUpdateWarning,
        UpdateAB,
        Successful,
        Failed,
    }

    public enum ABSaveMode
    {
        ToFile,
        ToFileText,
        TextContent,
        InMemory,
    }

    public enum DownloadState
    {
        None,
        ReadyToDownload,
        Downloading,
        Success,
        Failed,
    }

    public enum NetType
    {
        None,
        Mobile,
        WIFI,
    }

    public static class NetworkType
    {
        public static NetType CheckNetworkType()
        {
            // A local-area link counts as WIFI and a carrier data link as Mobile; NotReachable,
            // the remaining value, falls to None.
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return NetType.WIFI;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return NetType.Mobile;
                default:
                    return NetType.None;
            }
        }
    }
}
