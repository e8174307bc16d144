/*
 * Shows a single confirm/cancel popup under the 2D UI camera and runs the caller's callback for
 * the button pressed. Its state lives in static fields, so only one window exists at a time.
 * ShowConfirmWindow creates the panel and stores the callbacks and message, Awake finds the
 * panel's title label, and OnUIClick runs a callback, destroys the panel and clears the instance
 * so another window can open.
 */
using UnityEngine;
using Pal;

namespace Pal
{
    public class ConfirmUICtrl : MonoBehaviour, IEventAggregator
    {
        /// <summary>
        /// Non-null while a window is open; only OnUIClick clears it.
        /// </summary>
        static private ConfirmUICtrl _sInstance = null;
        public delegate void BtnClickHander( );
        static private BtnClickHander ConfirmCB;
        static private BtnClickHander CancelCB;
        static private string _msgContent;
        static private UILabel _confirmMsgContent;

        private UIViewModel _vm;
        /// <summary>
        /// Returns true without changing anything if a window is already open, so a second call's
        /// callbacks and text are dropped. Returns false when the camera root is missing or the
        /// created panel is not a ConfirmUICtrl.
        /// </summary>
        public static bool ShowConfirmWindow(string titleMsg, BtnClickHander confirmCB, BtnClickHander cancleCB)
        {
            if (_sInstance != null)
            {
                return true;
            }
            
            GameObject uiCam = GameObject.Find(LauncherConst.UICamRoot2DName);
            if (uiCam == null)
            {
                Debug.LogError(" ShowConfirmWindow: Cant find UICamRoot2D!");
                return false;
            }

            _sInstance = LoadAssets.CreatePanelAndMountToUICam(uiCam, LauncherConst.UIConfirmPath, "ConfirmUICtrl") as ConfirmUICtrl;
            if (_sInstance != null)
            {
                ConfirmCB = confirmCB;
                CancelCB = cancleCB;
                _msgContent = titleMsg;
                // Awake of a panel sets this label reference, and the text is written only when
                // the reference is non-null.
                if (_confirmMsgContent != null)
                {
                    _confirmMsgContent.text = _msgContent;
                }
                
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Awake()
        {
            _vm = GetComponent<UIViewModel>();
            if (null != _vm)
            {
                _vm.EventHandle = this;
            }

            // transform.Find returns null when the panel has no child named Title, and
            // GetComponent then throws.
            _confirmMsgContent = transform.Find("Title").GetComponent<UILabel>();
            
        }

        public void OnUIClick(UIButton current)
        {
            // Buttons are told apart by GameObject name. The window closes only when the matching
            // callback is non-null; otherwise the click is ignored and the window stays open. The
            // callback runs before the panel is destroyed.
            switch (current.name)
            {
                case "ConfirmBtn":
                    {
                        if (ConfirmCB != null)
                        {
                            ConfirmCB();
                            DestroyImmediate(gameObject);
                            _sInstance = null;
                        }
                    }
                    break;
                case "CancelBtn":
                    {
                        if (CancelCB != null)
                        {
                            CancelCB();
                            DestroyImmediate(gameObject);
                            _sInstance = null;
                        }
                        
                    }
                    break;
            }
        }

        public void OnUISubmit(UIInput current)
        {
            
        }
        
        public void OnUIChange(UIToggle current)
        {
            
        }
        
        public void OnUIPress()
        {
            
        }
        
        public void OnUIRelease()
        {
            
        }
        
    }
}
