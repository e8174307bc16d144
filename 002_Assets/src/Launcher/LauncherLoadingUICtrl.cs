/*
 * Drives the launcher loading panel: on Awake it finds the child widgets by path once and fills
 * the static labels from the launcher text table, then each frame it copies the ratio given to
 * SetUpdateProgressRatio onto the slider and percentage label. LoadingShowFinished lets a caller
 * wait until the shown ratio has reached 1.
 */
using UnityEngine;

namespace Pal
{
    public class LauncherLoadingUICtrl : MonoBehaviour
    {
        private UILabel _progressRatioLabel;
        private UILabel _updateContentLabel;
        private UILabel _updateTipLabel;
        private UISlider _progress;
        private UILabel _versionInfoLabel;
        private UILabel _serverInfoLabel;

        private float _curProgressRatio;
        private float _targetProgressRatio;
        /// <summary>
        /// Threshold used by Update: target changes of this size or smaller are not shown.
        /// </summary>
        private float _progressStep = 0.001f;

        // Use this for initialization
        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            // Each widget is looked up only while its field is null, so calling Init again keeps
            // the existing references and texts; a missing child path throws at gameObject.
            if (_progressRatioLabel == null)
            {
                _progressRatioLabel = transform.FindChild("ProgressBar/ProgressRatio").gameObject.GetComponent<UILabel>();
                _progressRatioLabel.text = "0.0%";
            }
            if (_updateContentLabel == null)
            {
                _updateContentLabel = transform.FindChild("LoadingContent").gameObject.GetComponent<UILabel>();
                // These lookups need LauncherAssetLoader.LoadTextContents to have run first.
                _updateContentLabel.text = LauncherAssetLoader.ReadLauncherContentText((int) LauncherGlobalContentID.GameLauncherLoading);
            }
            if (_updateTipLabel == null)
            {
                _updateTipLabel = transform.FindChild("LoadingTips").gameObject.GetComponent<UILabel>();
                _updateTipLabel.text = LauncherAssetLoader.ReadLauncherContentText((int) LauncherGlobalContentID.GameLauncherLoadingTips);
            }
            if (_progress == null)
            {
                _progress = transform.FindChild("ProgressBar").gameObject.GetComponent<UISlider>();
                _progress.value = 0.0f;
            }
            if (_versionInfoLabel == null)
            {
                _versionInfoLabel = transform.FindChild("VersionInfo").gameObject.GetComponent<UILabel>();
                _versionInfoLabel.text = "Ver " + LauncherConst.GameVersionNo;
            }
            if (_serverInfoLabel == null)
            {
                _serverInfoLabel = transform.FindChild("ServerInfo").gameObject.GetComponent<UILabel>();
                _serverInfoLabel.text = string.Empty;
                _serverInfoLabel.enabled = false;
            }
        }

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
            // The shown value jumps straight to the target rather than easing toward it. For
            // example, current 0.25 and target 0.5 set the slider to 0.5 and the label to "50.0%",
            // while a target of 1.0 reached from 0.9995 differs by only 0.0005 and is not applied.
            if (Mathf.Abs(_targetProgressRatio - _curProgressRatio) > _progressStep)
            {
                _curProgressRatio = _targetProgressRatio;
                _progress.value = _curProgressRatio;
                if (_progressRatioLabel != null)
                {
                    _progressRatioLabel.text = (_curProgressRatio*100f).ToString("F1") + "%";
                }
            }
        }

        public void SetUpdateProgressRatio(float targetRatio)
        {
            _targetProgressRatio = targetRatio;
        }

        public void SetUpdateContent(string updateContent)
        {
            if (string.IsNullOrEmpty(updateContent) || _updateContentLabel == null)
            {
                return;
            }
        }

        public bool LoadingShowFinished()
        {
            // Compares the value shown by Update, not the target, so this turns true only after a
            // frame has applied a ratio of 1 or more.
            if (_curProgressRatio >= 1.0f)
            {
                return true;
            }
            return false;
        }
    }
}
