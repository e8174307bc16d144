// NGUI replacement (stand-in for the NGUI library): UIScrollView (moves its panel's content under the clip region and
// keeps its scroll bars in step) and UIDragScrollView (hands presses and drags on an item to the scroll view above it).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;

	protected UIPanel mPanel;
	protected Bounds mBounds;
	protected bool mCalculatedBounds;
	protected bool mShouldMove;

	protected virtual void Awake() { mPanel = GetComponent<UIPanel>(); }

	public virtual void Start()
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		UpdateScrollbars(true);
	}

	public Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
			}
			return mBounds;
		}
	}

	public bool shouldMove
	{
		get
		{
			if (mPanel == null) return false;
			Vector4 clip = mPanel.finalClipRegion;
			Vector3 size = bounds.size;
			return (movement != Movement.Vertical && size.x > clip.z) || (movement != Movement.Horizontal && size.y > clip.w);
		}
	}

	public virtual void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (mPanel != null) mPanel.clipOffset -= new Vector2(relative.x, relative.y);
		UpdateScrollbars(false);
	}

	/// <summary>
	/// Releasing does nothing here, and Drag applies the raw delta with no momentum; NGUI's scroll
	/// view adds momentum and springs the content back inside the clip region after a release.
	/// </summary>
	public void Press(bool pressed)
	{
		if (!pressed) return;
		mCalculatedBounds = false;
		mShouldMove = shouldMove;
	}

	public void Drag(Vector2 delta)
	{
		if (!shouldMove) return;
		MoveRelative(movement == Movement.Horizontal ? new Vector3(delta.x, 0f) : movement == Movement.Vertical ? new Vector3(0f, delta.y) : new Vector3(delta.x, delta.y));
	}

	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		if (mPanel == null) return;
		if (recalculateBounds) mCalculatedBounds = false;
		mShouldMove = shouldMove;
		Bounds b = bounds;
		Vector4 clip = mPanel.finalClipRegion;
		Vector2 soft = mPanel.clipping == UIDrawCall.Clipping.SoftClip ? mPanel.clipSoftness : Vector2.zero;
		float w = clip.z - soft.x * 2f, h = clip.w - soft.y * 2f;
		if (horizontalScrollBar != null && b.max.x > b.min.x)
			UpdateScrollbars(horizontalScrollBar, clip.x - w * 0.5f - b.min.x, b.max.x - (clip.x + w * 0.5f), b.size.x, w, false);
		if (verticalScrollBar != null && b.max.y > b.min.y)
			UpdateScrollbars(verticalScrollBar, clip.y - h * 0.5f - b.min.y, b.max.y - (clip.y + h * 0.5f), b.size.y, h, true);
	}

	protected void UpdateScrollbars(UIScrollBar bar, float contentMin, float contentMax, float contentSize, float viewSize, bool inverted)
	{
		if (bar == null) return;
		contentMin = Mathf.Max(0f, contentMin);
		contentMax = Mathf.Max(0f, contentMax);
		float hidden = contentMin + contentMax;
		bar.barSize = contentSize > 0f ? Mathf.Clamp01(viewSize / contentSize) : 1f;
		bar.value = hidden > 0.001f ? (inverted ? contentMax : contentMin) / hidden : 0f;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnPress(bool pressed)
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (enabled && scrollView != null) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (enabled && scrollView != null) scrollView.Drag(delta);
	}
}
