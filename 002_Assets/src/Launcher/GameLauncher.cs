/*
 * Runs game startup as a per-frame state machine. Each Update calls the handler for the current
 * LauncherStep, and the handler sets _finishedCurStep once its work is done. The step then
 * advances, and any helper component the new step polls is created. The helpers
 * (FirstUpdateControl, CSharpLoader, AssetbundleUpdater, LuaScriptLoader, GameServerControl) do
 * the actual work; the handlers only poll their finished flags and drive the loading bar. Later
 * helpers receive whatever _firstUpdateCtrl holds when their step is entered. After the last step,
 * and once the loading UI finishes showing, the launcher destroys itself and hands control to
 * GameMainEntry.
 */
using UnityEngine;
using System.Collections;
using System.IO;

namespace Pal{
	public class GameLauncher : MonoBehaviour {
		private LauncherStep _curStep;
		/// <summary>
		/// Set by a step handler when its work is done; Update advances _curStep and clears this
		/// flag in the same frame.
		/// </summary>
		private bool		_finishedCurStep;
		
		private GameObject	_UIRoot2DGo;
		private GameObject	_launcherPanelGo;
		private LauncherLoadingUICtrl _launcherLoadingCtrl;
		
		/// <summary>
		/// Marked DontDestroyOnLoad, it hosts both CSharpLoader and LuaScriptLoader, so those
		/// outlive ClearLauncher, which destroys only this launcher's own GameObject.
		/// </summary>
		private GameObject	_gameScriptGo;
		private float		_curLoadingRatio;
        private float       _stepStartLoadingRatio;    //cached ratio between in step.
		private CSharpLoader	_csharpLoader;

		private FirstUpdateControl _firstUpdateCtrl;
		private ConfirmUICtrl	_confirmUICtrl;
		private AssetbundleUpdater	_abUpdater;
		private GameServerControl	_gameServerCtrl;
		private LuaScriptLoader		_luaScriptLoader;
		
		// Use this for initialization
		void Awake () {
			Debug.Log (" GameLauncher is starting now, TimeStamp is " + Time.realtimeSinceStartup.ToString("F2") + " sec.");
			SDK.AndroidSdkGameObject.Instance.Init ();
			_curStep = LauncherStep.None;
			_curLoadingRatio = 0.0f;
            _stepStartLoadingRatio = 0.0f;
		}

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
			// Nothing runs or advances while the Android plugin reports an update in progress; the
			// current step is simply retried next frame.
			if(SDK.AndroidPlugin.Instance.isUpdating()) {
				return ;
			}
			switch(_curStep) {
				// Loads the launcher's text contents synchronously and finishes in a single frame.
				case LauncherStep.None:
                    LauncherAssetLoader.LoadTextContents();
					_finishedCurStep = true;
					break;
				case LauncherStep.InitLauncherUI:
					UpdateInitLauncherUI();
					break;
				case LauncherStep.CheckNetworkStatus:
					CheckNetworkStatus();
					break;
                case LauncherStep.CheckLauncherParams:
                    CheckLauncherParams();
                    break;
				case LauncherStep.UpdateFirstConfigFile:
					UpdateFirstConfigFile();
					break;
				case LauncherStep.UpdateCSharpCode:
					UpdateCSharpCode();
					break;
				case LauncherStep.UpdateAssetbundles:
					UpdateVersionControlFile();
					break;
				case LauncherStep.LoadLuaScripts:
					LoadLuaScriptsAssets();
					break;
				case LauncherStep.UpdateMustUpdateAssets:
					UpdateMustUpdateAssets();
					break;
				case LauncherStep.FinishAllSteps:
					SetLauncherLoadingProgressRatio(1.0f);
					SetLoadingUpdateContent("launcher update finished.");					
					_finishedCurStep = true;
					break;
				// This step never sets _finishedCurStep; once the loading panel has finished its
				// display, ClearLauncher destroys this GameObject, which ends these Updates.
				case LauncherStep.Total:
					if(_launcherLoadingCtrl != null 
						&& _launcherLoadingCtrl.LoadingShowFinished()) {
						ClearLauncher();
						EnterGameMainEntry();
					}
					break;
				default:
					break;
			}
			// Helpers are created on the transition into their step, so each handler first polls
			// its helper on the frame after the transition.
			if(_finishedCurStep) {
				_curStep++;
				if(_curStep == LauncherStep.UpdateCSharpCode) {
					_gameScriptGo = new GameObject(LauncherConst.CSharpLoaderName);
					UnityEngine.Object.DontDestroyOnLoad(_gameScriptGo);
					_csharpLoader = _gameScriptGo.AddComponent<CSharpLoader>();
					_csharpLoader.FirstUpdateCtrl = _firstUpdateCtrl;
				} else if(_curStep == LauncherStep.UpdateFirstConfigFile) {
					_firstUpdateCtrl = gameObject.AddComponent<FirstUpdateControl>();
				} else if(_curStep == LauncherStep.UpdateAssetbundles) {
					_abUpdater = gameObject.AddComponent<AssetbundleUpdater>();
					_abUpdater.FirstUpdateCtrl = _firstUpdateCtrl;
				} else if(_curStep == LauncherStep.UpdateMustUpdateAssets) {
					_gameServerCtrl = gameObject.AddComponent<GameServerControl>();
					_gameServerCtrl.FirstUpdateCtrl = _firstUpdateCtrl;
				} else if(_curStep == LauncherStep.LoadLuaScripts) {
					// _gameScriptGo exists only after the transition into UpdateCSharpCode, so
					// that step has to be reached before LoadLuaScripts.
					_luaScriptLoader = _gameScriptGo.AddComponent<LuaScriptLoader>();
					_luaScriptLoader.ABUpdater = _abUpdater;
				} else if(_curStep == LauncherStep.FinishAllSteps) {
					// Relies on the FirstUpdateControl that was added when UpdateFirstConfigFile
					// was entered.
					_firstUpdateCtrl.RefreshAll(true);
				}
				_finishedCurStep = false;
				// Snapshot used by the per-step progress math in UpdateCSharpCode and
				// UpdateVersionControlFile.
				_stepStartLoadingRatio = _curLoadingRatio;
				Debug.Log (" GameLauncher: now go to next step: " + _curStep + ".");
			}
		}
		
		/// <summary>
		/// Destroying this GameObject also removes the components added to it (FirstUpdateControl,
		/// AssetbundleUpdater, GameServerControl).
		/// </summary>
		private void ClearLauncher() {
			Object.Destroy(_launcherPanelGo);
			_launcherPanelGo = null;
			Object.Destroy(this.gameObject);
		}
		
		private bool IsFinishedLauncher() {
			if(_curStep > LauncherStep.FinishAllSteps) {
				return true;
			}
			return false;
		}
		
		private void EnterGameMainEntry() {
			GameMainEntry.GetInstance().LetsPlayNow();
		}
		
		private void UpdateInitLauncherUI() {
			_UIRoot2DGo = LoadAssets.LoadAndInstantiateGameObject(LauncherConst.UICamRoot2DPath);
			_launcherLoadingCtrl = LoadAssets.CreatePanelAndMountToUICam(_UIRoot2DGo,LauncherConst.LauncherLoadingPanelPath,"LauncherLoadingUICtrl") as LauncherLoadingUICtrl;
			if(_launcherLoadingCtrl != null) {
				_launcherPanelGo = _launcherLoadingCtrl.gameObject;
			}
            _curLoadingRatio += 0.01f;
            SetLauncherLoadingProgressRatio(_curLoadingRatio);
            SetLoadingUpdateContent("Init Launcher UI.");
			_finishedCurStep = true;
		}

		private void CheckNetworkStatus() {
			CheckNetworkState();
            _curLoadingRatio += 0.01f;
            SetLauncherLoadingProgressRatio(_curLoadingRatio);
            SetLoadingUpdateContent("Check network status.");
			_finishedCurStep = true;
		}
		
		private void CheckLauncherParams() {
		    _curLoadingRatio += 0.01f;
            SetLauncherLoadingProgressRatio(_curLoadingRatio);
            SetLoadingUpdateContent("Check launcher params.");
            _finishedCurStep = true;
		}
		
		/// <summary>
		/// Waits for FirstUpdateControl to report completion. When it flags an APK version update,
		/// the cached version and config files are deleted before the later update steps run.
		/// </summary>
		private void UpdateFirstConfigFile() {
			if(_firstUpdateCtrl != null) {
				if(_firstUpdateCtrl.IsFinishedAll) {
					_finishedCurStep = true;
					if(_firstUpdateCtrl.IsUpdateApkVersion) {
						ClearVersionControlFiles();
					}
				}
			}
		}
		
		private void UpdateCSharpCode() {
			if(_csharpLoader != null) {
				if(_csharpLoader.IsFinishedAll) {
					_curLoadingRatio += 0.01f;
					SetLauncherLoadingProgressRatio(_curLoadingRatio);
					SetLoadingUpdateContent("update cs code.");
					_finishedCurStep = true;
				} else {
					// While the loader is still working, the bar creeps up 0.002 per frame until
					// it is 0.1 past the step's start; for example, starting from 0.03 it stops
					// near 0.13 after about 50 frames.
					if(Mathf.Abs(_curLoadingRatio - _stepStartLoadingRatio) < 0.1f) {
						_curLoadingRatio += 0.002f;
						SetLauncherLoadingProgressRatio(_curLoadingRatio);
					}
				}
			}
		}
		
		private void UpdateVersionControlFile() {
			if(_abUpdater != null) {
				if(_abUpdater.IsFinished) {
					_curLoadingRatio += 0.01f;
					SetLauncherLoadingProgressRatio(_curLoadingRatio);
					SetLoadingUpdateContent("update version control file.");
					_finishedCurStep = true;
				} else {
					float ratio = 0.0f;
					if(_abUpdater.AssetbundleUpdateRatio(out ratio)) {
					   // Maps the updater's own ratio onto 60% of the bar, measured from the
					   // step's start; for example, starting at 0.14 with a ratio of 0.5 gives
					   // 0.44.
					   _curLoadingRatio = _stepStartLoadingRatio + 0.6f * ratio;
						SetLauncherLoadingProgressRatio(_curLoadingRatio);
					}
				}
		    }
		}
		
		private void LoadLuaScriptsAssets() {
			if(_luaScriptLoader != null) {
				if(_luaScriptLoader.IsFinished) {
					_curLoadingRatio += 0.01f;
					SetLauncherLoadingProgressRatio(_curLoadingRatio);
					SetLoadingUpdateContent("update lua script assets.");
					_finishedCurStep = true;
				}
			}
		}
		
		private void UpdateMustUpdateAssets() {
		    // Holds the bar at 0.99 every frame while waiting; with no GameServerControl, the step
		    // ends at once.
		    _curLoadingRatio = 0.99f;
					SetLauncherLoadingProgressRatio(_curLoadingRatio);
					SetLoadingUpdateContent("update must be update assets.");
			if(_gameServerCtrl != null) {
				if(_gameServerCtrl.IsFinishedAll) {
					_finishedCurStep = true;
				}
			} else {
				_finishedCurStep = true;
			}
		}

		private void SetLauncherLoadingProgressRatio(float ratio) {
			// Out-of-range values are ignored, as are calls made before the loading panel exists,
			// so earlier steps can call this safely.
			if(ratio < 0.0f || ratio > 1.0f || _launcherLoadingCtrl == null) {
				return ;
			}
			_launcherLoadingCtrl.SetUpdateProgressRatio(ratio);
		}
		
		private void SetLoadingUpdateContent(string content) {
			if(_launcherLoadingCtrl == null) {
				return ;
			}
			_launcherLoadingCtrl.SetUpdateContent(content);
		}
		
		/// <summary>
		/// As an iterator, it waits in 2-second steps while the device reports no reachability, and
		/// ends on any connection type.
		/// </summary>
		private IEnumerator CheckNetworkState() {
			while(true) {
				if(Application.internetReachability == NetworkReachability.NotReachable) {
					yield return new WaitForSeconds(2);
				} else {
				    if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
						break;
					} else {
						break;
					}	
				}
			}
		}
		
		void OnApplicationQuit() {
			
		}
		
		private void ClearVersionControlFiles() {
			// Deletes three known files under BUNDLE_REAL_PATH(false), logging each one, and then
			// removes that whole directory recursively.
			string versionFile = CrossPlatformAttribute.BUNDLE_REAL_PATH(false) + LauncherConst.VersionFile + LauncherConst.AssetbundlePostfix;
			if(File.Exists (versionFile)) {
				File.Delete(versionFile);
				Debug.Log (" ClearVersionControlFiles: " + versionFile + "."); 
			}
			versionFile = CrossPlatformAttribute.BUNDLE_REAL_PATH(false) + LauncherConst.FirstDownloadConfigFile + LauncherConst.TxtFilePostfix;
			if(File.Exists (versionFile)) {
				File.Delete(versionFile);
				Debug.Log (" ClearVersionControlFiles: " + versionFile + "."); 
			}
			versionFile = CrossPlatformAttribute.BUNDLE_REAL_PATH(false) + LauncherConst.GameServerConfigName + LauncherConst.TxtFilePostfix;
			if(File.Exists (versionFile)) {
				File.Delete(versionFile);
				Debug.Log (" ClearVersionControlFiles: " + versionFile + ".");
			}
			if(Directory.Exists(CrossPlatformAttribute.BUNDLE_REAL_PATH(false))) {
				Directory.Delete(CrossPlatformAttribute.BUNDLE_REAL_PATH(false),true);
				Debug.Log (" ClearVersionControlFiles: delete all files in " + CrossPlatformAttribute.BUNDLE_REAL_PATH(false) + ".");
			}
		}
	}
}
