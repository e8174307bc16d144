using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// This script is attached to an object that you wish to have track another object in 3D space in screen coordinates.
/// </summary>
[AddComponentMenu("NGUI/Examples/Follow Target")]
public class UIFollowTarget : MonoBehaviour
{
	/// <summary>
	/// maxDepth starts at -100 until InitChildWidget finds the largest absolute child depth.
	/// </summary>
	public UIFollowTarget()
	{
		childWidget = new List<UIWidget>();
		widgetDepth = new List<UIWidgetDepthData>();
		maxDepth = -100;
		disableIfInvisible = true;
		Offset = Vector3.zero;
	}

	/// <summary>
	/// The object that should be followed.
	/// </summary>
	public Transform target;

	/// <summary>
	/// Camera used to draw the object we're following.
	/// </summary>
	public Camera gameCamera;

	/// <summary>
	/// Camera used to draw this object.
	/// </summary>
	public Camera uiCamera;

	/// <summary>
	/// Whether the children will be disabled when this object is no longer visible.
	/// </summary>
	public bool disableIfInvisible;

	public bool visibleOnlyOneChild;

	public Vector3 Offset;

	Transform mTrans;
	/// <summary>
	/// Whether the children are currently disabled.
	/// </summary>
	bool mIsVisible;
	/// <summary>
	/// Lets OnEnable skip the first enable, which Start handles.
	/// </summary>
	bool isInitialed;

	List<UIWidget> childWidget;

	List<UIWidgetDepthData> widgetDepth;
	int maxDepth;
	static BetterList<UIFollowTarget> list = new BetterList<UIFollowTarget>();
	static int mUpdateFrame = -1;

	/// <summary>
	/// Used to adjust overlapping UI
	/// </summary>

	public static bool sortDistance = true;

	/// <summary>
	/// Cache the transform.
	/// </summary>

	void Awake () { mTrans = transform; }

	/// <summary>
	/// Find both cameras and disable the object if not visible.
	/// </summary>

	void Start ()
	{
		if (target != null)
		{
			if (gameCamera == null) gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
			if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
			InitChildWidget ();
			SetVisible (false);
		}
		else
		{
			// Without a target the component disables itself and deactivates its GameObject.
			Debug.LogError("Expected to have 'target' set to a valid transform " + name );
			enabled = false;
			gameObject.SetActive(false);
		}
		isInitialed = true;
	}

	void SetVisible(bool val)
	{
		// Hiding also leaves the shared sort list and restores the children's original depths.
		mIsVisible = val;
		SetSortList (val);
		if (visibleOnlyOneChild) {
			if(mTrans.childCount>0)NGUITools.SetActive(mTrans.GetChild(0).gameObject, val);
		} else {
			for (int i = 0, imax = mTrans.childCount; i < imax; ++i) {
				NGUITools.SetActive(mTrans.GetChild(i).gameObject, val);
			}
		}
	}

	/// <summary>
	/// Enable or disable the children based on the target's visibility.
	/// </summary>

	void LateUpdate ()
	{
		if (target == null || gameCamera == null)
		{
			if (mIsVisible) SetVisible(false);
		}
		else
		{
			// mUpdateFrame is static, so only the first follower updated in a frame sorts the list
			// for all of them.
			if (sortDistance && mUpdateFrame != Time.frameCount)
			{
				mUpdateFrame = Time.frameCount;
				SortList();
			}
            Vector3 pos = gameCamera.WorldToViewportPoint(target.position + Offset);
			// With disableIfInvisible, the target must be inside the viewport and less than 25
			// units deep.
			bool isVisible = (gameCamera.orthographic || pos.z > 0f) && (!disableIfInvisible || pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f && pos.z < 25f);

			if (mIsVisible != isVisible) SetVisible(isVisible);

			if (isVisible)
			{
				mTrans.position = uiCamera.ViewportToWorldPoint(pos);

				// Although positions will usually remain integral for DPI-aware drawables, there is a chance of it not being.
				pos = mTrans.localPosition;
				// Keeps the object on the UI plane.
				pos.z = 0f;
				mTrans.localPosition = pos;
			}

			OnUpdate(isVisible);
		}
	}
	
	protected virtual void OnUpdate(bool isVisible)
	{}
	
	private void OnDisable()
	{
		mIsVisible = false;
		SetVisible(false);
	}

	private void OnEnable()
	{
		if (isInitialed) {
				if (target != null) {
					if (gameCamera == null)
						gameCamera = NGUITools.FindCameraForLayer (target.gameObject.layer);
					if (uiCamera == null)
						uiCamera = NGUITools.FindCameraForLayer (gameObject.layer);
					InitChildWidget ();
					SetVisible (false);
				}
		}
	}

	public int CompareInt{
		get{
			// -1 places hidden or disabled followers before visible ones when sorting.
			if (!enabled || !mIsVisible) return -1;
			return 1;
		}
	}

	public float distance{
		get{
			if(gameCamera != null){
			// Squared distance is enough for ordering. Needs a non-null target.
			return Vector3.SqrMagnitude(gameCamera.transform.position - target.position);
				}
			return -1f;
		}
	}

	void InitChildWidget()
	{
		// Captures child depths only once, so widgets added later are not re-based.
		if(widgetDepth.Count > 0)return;
		widgetDepth.Clear ();
		UIWidget[] ws = GetComponentsInChildren<UIWidget>(true);
		if (ws != null && ws.Length > 0)
		{
			for(int i = 0,max = ws.Length;i<max;i++)
			{
				UIWidgetDepthData data = new UIWidgetDepthData(ws[i]);
				widgetDepth.Add(data);
				int absDepth = Mathf.Abs(ws[i].depth);
				if(maxDepth < absDepth)maxDepth = absDepth;
			}
		}
	}

	void RevertChildWidget()
	{
		if (widgetDepth.Count > 0) {
			for (int i = 0, imax = widgetDepth.Count; i < imax; ++i) {
				widgetDepth [i].RevertDepth ();
			}
		}
	}

	public void RefreshDepth()
	{
		if (!mIsVisible||!enabled)return;
		for (int i = 0, imax = widgetDepth.Count; i < imax; ++i)
		{
			// Each sort slot gets its own depth band, e.g. maxDepth 5 at index 2 adds 12, so
			// children 0..5 become 12..17.
			widgetDepth[i].SetRelativeNewDepth(_mSortIndex * (maxDepth + 1));
		}
	}
	/// <summary>
	/// Manage add or delete
	/// </summary>
	void SetSortList(bool show)
	{
		if (show) {
			if(!list.Contains(this))list.Add(this);
		}else{
			RevertChildWidget();
			if(list.Contains(this))list.Remove(this);
		}
	}

	/// <summary>
	/// Re-sort all objects by the distance.
	/// </summary>
	static void SortList()
	{
		if (list.size > 0) {
			list.Sort (Compare);
			for (int i = 0,imax = list.size; i < imax; ++i) {
				UIFollowTarget tf = list[i];
				tf._mSortIndex = i;
				tf.RefreshDepth();
			}
		}
	}
	
	/// <summary>
	/// Comparison function used to sort the list by distance.
	/// </summary>

	static public int Compare (UIFollowTarget x, UIFollowTarget y)
	{
		// Both visible: farthest first, so nearer targets get higher indices and draw on top.
		if (x.CompareInt == y.CompareInt && x.CompareInt > 0) return y.distance.CompareTo(x.distance);
		return x.CompareInt - y.CompareInt;
	}
	public int _mSortIndex = 0;
}

/// <summary>
/// 相机view顺序排序后数据
/// </summary>
public class UIWidgetDepthData{
	public UIWidgetDepthData(UIWidget w){
		widget = w;
		// The depth at capture time is the base that RevertDepth restores.
		originalDepth = widget.depth;
	}
	
	public int originalDepth{get;private set;}
	public int newDepth { get; private set; }
	public UIWidget widget{get;private set;}
	
	public void RevertDepth()
	{
		widget.depth = originalDepth;
		newDepth = 0;
	}

	//实际设置新值
	public void SetRelativeNewDepth(int depth)
	{
		newDepth = originalDepth + depth;
		widget.depth = newDepth;
	}
}
