/*
 * Downloads the game server config when FirstUpdateControl reports that one is needed, and signals
 * completion through IsFinishedAll, which GameLauncher polls. FirstUpdateCtrl must be assigned
 * before Start runs, because Start reads NeedUpdateServerConfig from it. When no update is needed,
 * the component reports finished immediately.
 */
using UnityEngine;

namespace Pal{
	public class GameServerControl : MonoBehaviour {
		private AssetbundleDownloader	_abDownloader;
		private string 	_serverConfigName; 
		
		private FirstUpdateControl	_firstUpdateCtrl;
		private bool	_finished;
		
		public FirstUpdateControl FirstUpdateCtrl {
				set {
					_firstUpdateCtrl = value;
				}
		}
		
		public bool IsFinishedAll {
			get { return _finished;}
		}
		
		// Use this for initialization
		void Start () {
			_serverConfigName = LauncherConst.GameServerConfigName;
			if(_firstUpdateCtrl.NeedUpdateServerConfig) {
				_abDownloader = gameObject.AddComponent<AssetbundleDownloader>();
				_abDownloader.SetDownloadParams(_serverConfigName,ABSaveMode.ToFileText);
			} else {
				_finished = true;
			}
		}
		
		// Update is called once per frame
		void Update () {
		  if(_abDownloader != null && _abDownloader.IsDownloadOK) {
		     _firstUpdateCtrl.RefreshServerConfig(true);
			 _abDownloader.Reset();
			 Debug.Log (" UpdateServerConfig OK.");
			 _finished = true;
		  }
		}
	}
}
