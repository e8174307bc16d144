// NGUI replacement (stand-in for the NGUI library): UICamera, the event camera of a UI layer, with the event state
// (current touch, last hit, selected object) that event handlers read. There is no input device here: the host or a
// test sets this state and sends the NGUI messages (OnClick, OnPress, OnDrag, ...) to the objects itself.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject current;
		public GameObject pressed;
	}

	static readonly List<UICamera> list = new List<UICamera>();
	static GameObject mSelected;

	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static RaycastHit lastHit;

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static UICamera FindCameraForLayer(int layer)
	{
		foreach (UICamera c in list)
		{
			Camera cam = c.cachedCamera;
			if (cam != null && (cam.cullingMask & (1 << layer)) != 0) return c;
		}
		return null;
	}
}
