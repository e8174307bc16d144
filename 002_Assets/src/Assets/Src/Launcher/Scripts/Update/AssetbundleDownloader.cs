/*
 * Downloads one asset bundle per request and stores it according to ABSaveMode. SetDownloadParams
 * arms the component. Update then sees ReadyToDownload, builds the URL and starts a coroutine:
 * either a WWW polled each frame or a blocking HttpWebRequest. The coroutine writes its outcome
 * back into _currState. A retry is a return to ReadyToDownload, so each attempt rebuilds the URL
 * and starts a fresh coroutine. Callers poll IsDownloadOK or IsDownloadFailed, read the result
 * through the public properties, and call Reset before reuse; Reset refuses while a download is
 * queued or running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Net;

namespace Pal
{
    public class AssetbundleDownloader : MonoBehaviour
    {
        private bool _useWWWMode = true;
        /// <summary>
        /// Per-attempt timeout in seconds. It doubles after each timeout, up to 500, and only
        /// SetDownloadParams restores it, since Init leaves it alone. Example from the default: 5,
        /// 10, 20, 40, 80, 160 over six attempts.
        /// </summary>
        private float _maxTimeOut = MaxDownloadingTimeOut;
        private const float MaxDownloadingTimeOut = 5.0f;
        /// <summary>
        /// _startTimeStamp marks the attempt start. _currTimeStamp is advanced only by the WWW
        /// coroutine and _updateTimeStamp only by Update. Measuring each against the start lets
        /// Update notice when the coroutine has stopped stepping.
        /// </summary>
        private float _currTimeStamp;
        private float _startTimeStamp;
        private float _updateTimeStamp;
        private const int MaxTryRedownloadTime = 5;
        /// <summary>
        /// Retries left. Each timeout or retryable error decrements it, and the download fails once
        /// it drops below zero, so a value of 5 allows up to six attempts in all.
        /// </summary>
        private int _tryRedownloadTime = MaxTryRedownloadTime;
        // download data .
        private ABSaveMode _saveMode;
        private DownloadState _currState;
        private string _downloadUrl = null;
        private string _abName = null;
        private string _abGUID = null;
        /// <summary>
        /// After a success this stays alive only in InMemory mode; the other modes dispose it when
        /// the coroutine ends, so ABInWWW is null for them.
        /// </summary>
        private WWW _abWWW = null;
        /// <summary>
        /// Filled only by the ToFileText and TextContent modes from the bundle's first asset; Init
        /// clears it.
        /// </summary>
        private string _abContent = null;
        private AssetBundle _abInMemory = null;
        private Coroutine _downloaderCoroutine = null;
        // config field.
        private string _assetServerUrlRoot = LauncherConst.GameAssetServerURLRoot;
        // the property, api writes here
        public bool IsDownloadOK { get { return (_currState == DownloadState.Success); } }
        public bool IsDownloadFailed { get { return (_currState == DownloadState.Failed); } }
        public string ABGUID { get { return _abGUID; } }
        public WWW ABInWWW { get { return _abWWW; } }
        public string AssetbundleContent { get { return _abContent; } }
        public AssetBundle ABInMemory { get { return _abInMemory; } }
        void Start()
        {

        }

        /// <summary>
        /// Clears per-attempt state and stops any running coroutine. It keeps the loaded bundle,
        /// the WWW and _maxTimeOut; Reset is what frees the first two.
        /// </summary>
        private void Init()
        {
            _currState = DownloadState.None;
            _startTimeStamp = 0.0f;
            _currTimeStamp = 0.0f;
            _updateTimeStamp = 0.0f;
            _tryRedownloadTime = MaxTryRedownloadTime;
            _abContent = null;
            if (_downloaderCoroutine != null)
                StopCoroutine(_downloaderCoroutine);
            _downloaderCoroutine = null;
        }

        /// <summary>
        /// Arms the next download without starting it; the request goes out on the next Update.
        /// Because Init stops the current coroutine, calling this mid-download abandons that
        /// attempt.
        /// </summary>
        public void SetDownloadParams(
            string bundleName,
            ABSaveMode saveMode = ABSaveMode.ToFile,
            bool wwwMode = true,
            float timeOut = MaxDownloadingTimeOut,
            string abGUID = null)
        {
            _abName = bundleName;
            _abGUID = abGUID;
            _saveMode = saveMode;
            _maxTimeOut = timeOut;
            _tryRedownloadTime = MaxTryRedownloadTime;
            _useWWWMode = wwwMode;
            Init();
            _currState = DownloadState.ReadyToDownload;
        }

        /// <summary>
        /// While a download is queued or running it returns false and changes nothing. Otherwise it
        /// clears state and unloads the in-memory bundle with Unload(true), which also destroys
        /// objects loaded from it, so callers must be finished with ABInMemory first.
        /// </summary>
        public bool Reset()
        {
            if (_currState == DownloadState.ReadyToDownload || _currState == DownloadState.Downloading)
                return false;
            Init();
            if (_abInMemory != null)
            {
                _abInMemory.Unload(true);
                _abInMemory = null;
            }
            if (_abWWW != null)
            {
                _abWWW.Dispose();
            }
            _abWWW = null;
            return true;
        }

        void Update()
        {
            switch (_currState)
            {
                case DownloadState.None:
                    break;
                case DownloadState.ReadyToDownload:
                    // In InMemory mode a previous attempt's WWW may still be held, so it is
                    // disposed before a new one is created.
                    if (_abWWW != null)
                    {
                        _abWWW.Dispose();
                    }
                    _abWWW = null;
                    // Example: name "ui/main" gives root + "ui/main" + AssetbundlePostfix, while
                    // the manifest name "assetbundles" is fetched with no postfix.
                    _downloadUrl = _assetServerUrlRoot + _abName + (_abName == "assetbundles" ? string.Empty : LauncherConst.AssetbundlePostfix);
                    Debug.Log("  ----> download assetbundle from " + _downloadUrl + ".");
                    _startTimeStamp = Time.realtimeSinceStartup;
                    _currTimeStamp = _startTimeStamp;
                    //-----note, when the network is not deal, the coroutine can't run, freeze now.
                    _updateTimeStamp = _startTimeStamp;
                    if (_downloaderCoroutine != null)
                        StopCoroutine(_downloaderCoroutine);
                    _downloaderCoroutine = null;
                    // The state advances to the next DownloadState value before the coroutine
                    // starts. The HttpWebRequest coroutine runs to completion inside
                    // StartCoroutine and sets Success or Failed itself, so incrementing afterwards
                    // would overwrite that result.
                    _currState++;

                    if (_useWWWMode)
                        _downloaderCoroutine = StartCoroutine(DownloadWithUnityWWWMode(_downloadUrl));
                    else
                        _downloaderCoroutine = StartCoroutine(DownloadWithHttpWebRequestMode(_downloadUrl));
                    break;
                case DownloadState.Downloading:
                    UpdateDownloading();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Watchdog run every frame while downloading. It fires only once an attempt has run half a
        /// second past the timeout. That normally means the WWW coroutine has stopped stepping,
        /// since the coroutine would already have handled its own timeout. It spends a retry and
        /// doubles the timeout the same way. Example: timeout 5, attempt started at 10.0 s, Update
        /// at 15.6 s gives 5.6 &gt; 5.5, so the download restarts.
        /// </summary>
        private void UpdateDownloading()
        {
            _updateTimeStamp = Time.realtimeSinceStartup;
            if (_updateTimeStamp - _startTimeStamp > _maxTimeOut + 0.5f)//---this means auguments which for startcoroutine freezed, and skip
            {
                _tryRedownloadTime--;
                _maxTimeOut = Mathf.Min(_maxTimeOut * 2, 500);
                if (_tryRedownloadTime < 0)
                {
                    _currState = DownloadState.Failed;
                    string msgcontent = LauncherAssetLoader.ReadLauncherContentText(100016);
                    ConfirmUICtrl.ShowConfirmWindow(msgcontent, ConfirmBtnClickHandler, CancelBtnClickHandler);
                    Debug.LogError(string.Format(" UpdateDownloading: download assetbundle : {0} failed! maybe StartCoroutine is freezed, so skip me now!", _downloadUrl));
                }
                else
                {
                    // Returning to ReadyToDownload makes the next Update stop the old coroutine
                    // and dispose its WWW before starting over.
                    _currState = DownloadState.ReadyToDownload;
                    Debug.LogWarning(string.Format(" UpdateDownloading: download assetbundle : {0} failed! and try again. used time {1} sec, left try {2}  times.", _downloadUrl, _updateTimeStamp - _startTimeStamp, _tryRedownloadTime));
                }
            }
        }

        /// <summary>
        /// Polls the WWW once per frame. HTTP 403, 404 or a missing file fail at once. A connect or
        /// unknown-host error shows the confirm window and fails. Any other error spends a retry
        /// without changing the timeout. No response within _maxTimeOut spends a retry and doubles
        /// the timeout. After the loop the payload is stored by save mode, and the WWW is disposed
        /// unless the mode is InMemory.
        /// </summary>
        private IEnumerator DownloadWithUnityWWWMode(string url)
        {
            _abWWW = new WWW(url);
            while (true)
            {
                if (_abWWW == null)
                {
                    _currState = DownloadState.Failed;
                    Debug.LogWarning(string.Format(" download {0} failed.", url));
                    break;
                }
                if (_abWWW.isDone)
                {
                    if (_abWWW.error != null)
                    {
                        string errStr = _abWWW.error;
                        if (errStr.Contains("403") || errStr.Contains("404") || errStr.Contains("FileNotFoundException"))  // not try again anyway
                        {
                            Debug.LogError(string.Format(" download {0} assetbundle with error {1}.", url, errStr));
                            _currState = DownloadState.Failed;
                            break;
                        }
                        else
                        {
                            Debug.LogError(string.Format(" download {0} assetbundle with error {1}, restart download!", url, errStr));
                            if (errStr.Contains("java.net.ConnectException") || errStr.Contains("java.net.UnknownHostException"))
                            {
                                string msgContent = LauncherAssetLoader.ReadLauncherContentText(100016);
                                ConfirmUICtrl.ShowConfirmWindow(msgContent, ConfirmBtnClickHandler, CancelBtnClickHandler);
                                _currState = DownloadState.Failed;
                            }
                            else
                            {
                                 _tryRedownloadTime--;
                                 _currState = _tryRedownloadTime < 0 ? DownloadState.Failed : DownloadState.ReadyToDownload;
                            }
                            break;
                        }
                    }
                    else
                    {
                        _currState = DownloadState.Success;
                        Debug.Log(string.Format(" download {0} successful!", url));
                        break;
                    }
                }
                else
                {
                    /*downloading time out, try recalc the timeout*/
                    if (_currTimeStamp - _startTimeStamp > _maxTimeOut)
                    {
                        _tryRedownloadTime--;
                        _maxTimeOut = Mathf.Min(_maxTimeOut * 2, 500);
                        if (_tryRedownloadTime < 0)
                        {
                            _currState = DownloadState.Failed;
                            string msgContent = LauncherAssetLoader.ReadLauncherContentText(100016);
                            ConfirmUICtrl.ShowConfirmWindow(msgContent, ConfirmBtnClickHandler, CancelBtnClickHandler);
                            Debug.LogError(string.Format(" download assetbundle : {0} failed! and try [{1}] * [{2}] sec. timeout really!", url, MaxTryRedownloadTime, _maxTimeOut));
                        }
                        else
                        {
                            _currState = DownloadState.ReadyToDownload;
                            Debug.LogWarning(string.Format(" download assetbundle : {0} timeOut, and try next time! left try {1} times.", url, _tryRedownloadTime));
                        }
                        break;
                    }
                    else
                    {
                        _currTimeStamp = Time.realtimeSinceStartup;
                    }
                }
                yield return null;
            }

            if (_currState == DownloadState.Success)
            {
                if (_saveMode == ABSaveMode.ToFile)
                {
                    // Uses the same naming rule as the download URL, so the bundle is written
                    // under BUNDLE_REAL_PATH with its relative path, after its directory is
                    // created.
                    string path = CrossPlatformAttribute.BUNDLE_REAL_PATH() + _abName + (_abName == "assetbundles" ? string.Empty : LauncherConst.AssetbundlePostfix);
                    FileInfo finfo = new FileInfo(path);
                    finfo.Directory.Create();
                    File.WriteAllBytes(path, _abWWW.bytes);
                }
                else if (_saveMode == ABSaveMode.ToFileText)
                {

                    // Only the first asset name is read, so any other assets in the bundle are
                    // ignored. The bundle is then unloaded and the text saved with TxtFilePostfix.
                    TextAsset abText = _abWWW.assetBundle.LoadAsset(_abWWW.assetBundle.GetAllAssetNames()[0]) as TextAsset;
                    if(abText != null)
                    {
                        _abContent = abText.text;
                        Debug.Log(" is TextAsset: " + _abContent);
                    }
                    _abWWW.assetBundle.Unload(true);
                    string path = CrossPlatformAttribute.BUNDLE_REAL_PATH() + _abName + LauncherConst.TxtFilePostfix;
                    FileInfo finfo = new FileInfo(path);
                    finfo.Directory.Create();
                    File.WriteAllText(path, _abContent);
                }
                else if (_saveMode == ABSaveMode.TextContent)
                {
                    TextAsset abText = _abWWW.assetBundle.LoadAsset(_abWWW.assetBundle.GetAllAssetNames()[0]) as TextAsset;
                    if (abText != null)
                    {
                        _abContent = abText.text;
                        Debug.Log(" is TextAsset: " + abText.text);
                    }
                    _abWWW.assetBundle.Unload(true);
                }
                else if (_saveMode == ABSaveMode.InMemory)
                {
                    // Loads the bundle from the raw bytes and keeps it. The WWW is not disposed
                    // below in this mode, so ABInWWW.bytes stays readable for the caller.
                    _abInMemory = AssetBundle.LoadFromMemory(_abWWW.bytes);
                }
            }
            if (_saveMode != ABSaveMode.InMemory)
            {
                if (_abWWW != null)
                {
                    _abWWW.Dispose();
                }
                _abWWW = null;
            }
            yield break;
        }

        /// <summary>
        /// Has no yield before its end, so the whole request completes inside the StartCoroutine
        /// call, in one frame. The while loop makes a single pass that ends at break. Any exception
        /// leaves Failed with no retry. A missing Content-Length also fails, because the read needs
        /// a known size. TextContent loads the bundle from the bytes only long enough to read its
        /// first asset as text.
        /// </summary>
        private IEnumerator DownloadWithHttpWebRequestMode(string url)
        {
            HttpWebRequest webRequest = null;
            Stream oStream = null;
            WebResponse resopnse = null;
            int length = 0;
            while (true)
            {
                try
                {
                    webRequest = WebRequest.Create(_downloadUrl) as HttpWebRequest;
                    resopnse = webRequest.GetResponse();
                    oStream = resopnse.GetResponseStream();
                    length = (int)resopnse.ContentLength;
                    _currState = DownloadState.Success;
                }
                catch (WebException webEx)
                {
                    _currState = DownloadState.Failed;
                    Debug.LogError(" ----------> DownloadWithHttpWebRequestMode Exception: " + webEx.ToString() + ", from " + url);
                    WebExceptionStatus status = webEx.Status;
                    // The response can be null when the failure is not a server reply, which the
                    // StatusCode log below checks for.
                    HttpWebResponse httpResponse = (HttpWebResponse)webEx.Response;
                    if (status == WebExceptionStatus.ProtocolError)
                    {
                        Debug.LogError(" ----------> DownloadWithHttpWebRequestMode: The server returned protocol error and StatusCode is " + httpResponse.StatusCode);
                    }
                    else if (status == WebExceptionStatus.NameResolutionFailure)
                    {
                        Debug.LogError(" ----------> DownloadWithHttpWebRequestMode: The server returned error, and can't resolute the server name.");
                    }
                    else
                    {
                        Debug.LogError(" ----------> DownloadWithHttpWebRequestMode: The server returned error, and StatusCode is " + (httpResponse != null ? httpResponse.StatusCode.ToString() : "unknown"));
                    }
                    if (httpResponse != null)
                        httpResponse.Close();
                }
                catch (Exception ex)
                {
                    _currState = DownloadState.Failed;
                    Debug.LogError(" ----------> DownloadWithHttpWebRequestMode Exception: " + ex.ToString() + ", from " + url);
                }
                break;
            }
            if (oStream == null)
            {
                Debug.LogError("DownloadWithHttpWebRequestMode error! download url is :" + _downloadUrl);
                yield break;
            }
            // Example: Content-Length 2048 gives a 2048-byte buffer. A value of -1 means the
            // header was absent, giving an empty array and a failure. A length of 0 passes the
            // read check with an empty array.
            byte[] data = new byte[Mathf.Max(length, 0)];
            if (length < 0)
                _currState = DownloadState.Failed;     //-----no Content-Length, so the end of the bundle can't be told.
            else
                ReadDataFormStream(oStream, data);
            if (_currState == DownloadState.Success)
            {
                oStream.Close();
                oStream = null;

                if (_saveMode == ABSaveMode.ToFile)
                {
                    string path = CrossPlatformAttribute.BUNDLE_REAL_PATH() + _abName + (_abName == "assetbundles" ? string.Empty : LauncherConst.AssetbundlePostfix);
                    FileInfo finfo = new FileInfo(path);
                    finfo.Directory.Create();
                    File.WriteAllBytes(path, data);
                }
                else if (_saveMode == ABSaveMode.TextContent)
                {
                    AssetBundle ab = AssetBundle.LoadFromMemory(data);
                    if (ab != null)
                    {
                        _abContent = ab.LoadAsset<TextAsset>(ab.GetAllAssetNames()[0]).text;
                        Debug.Log(" is TextAsset: " + _abContent);
                        ab.Unload(true);
                    }
                    ab = null;
                }
                else if (_saveMode == ABSaveMode.InMemory)
                {
                    _abInMemory = AssetBundle.LoadFromMemory(data);
                }
            }

            // Closes whatever is still open. On success the stream was already closed above, so
            // only the response remains.
            if (oStream != null)
            {
                oStream.Close();
                oStream = null;
            }
            if (resopnse != null)
            {
                resopnse.Close();
                resopnse = null;
            }
            if (webRequest != null)
            {
                webRequest = null;
            }
            yield break;
        }

        /// <summary>
        /// Fills the buffer until it is full or Read returns 0; an IOException ends reading early.
        /// Any shortfall marks the download Failed. Example: 1000 expected, 600 read, then 0, so it
        /// fails and logs both lengths.
        /// </summary>
        private void ReadDataFormStream(Stream stream, byte[] data)
        {
            int readLen = 0;
            int totalLen = data.Length;
            try
            {
                while (readLen < totalLen)
                {
                    int curRead = stream.Read(data, readLen, totalLen - readLen);
                    readLen += curRead;
                    if (curRead <= 0)
                        break;
                }
            }
            catch (IOException)     //-----the connection dropped before the end.
            {
            }
            if (readLen != totalLen)
            {
                _currState = DownloadState.Failed;
                Debug.LogError(string.Format("---->read length error: readLen:{0}  totalLen:{1}", readLen, totalLen));
            }
        }

        private void ConfirmBtnClickHandler()
        {
            Debug.Log(" -------------> AssetbundleDownloader: ConfirmBtnClickHandler: go on, ignore this warning!");
        }

        /// <summary>
        /// Quits the application. The confirm handler only logs, so the download stays Failed.
        /// </summary>
        private void CancelBtnClickHandler()
        {
            Debug.Log(" -------------> AssetbundleDownloader: CancelBtnClickHandler, Quit game now.");
            Application.Quit();
        }
    }
}
