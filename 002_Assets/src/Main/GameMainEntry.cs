/*
 * GetInstance creates one GameObject named by LauncherConst.GameMainEntryName with this component,
 * which keeps the object across scene loads and, on Awake, attaches a component found by the type
 * name "PalMainLoop".
 */
using UnityEngine;
using System;

namespace Pal{
    /*游戏入口*/
    class GameMainEntry : MonoBehaviour
    {
        private static GameObject _MainEntryGo;
		
		/// <summary>
		/// Unity runs this when AddComponent builds the component, so _Singleton is set before
		/// GetInstance returns.
		/// </summary>
		private GameMainEntry() {
			_Singleton = this;
		}
		
		public static GameMainEntry GetInstance() {
			if(_Singleton == null) {
				_MainEntryGo = new GameObject(LauncherConst.GameMainEntryName);
				_Singleton = _MainEntryGo.AddComponent<GameMainEntry>();
			}
			return _Singleton;
		}

        private static GameMainEntry _Singleton = null;

        private void Awake()
        {
            Debug.Log(" Game is beginning! And this is the first game frame.");
			UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
			AssemblyType.AddComponentByType(this.gameObject,"PalMainLoop");
        }
		
		public void LetsPlayNow() {
			Debug.Log(" GameMainEntry: Lets Play the game now!");
		}
    }
}
