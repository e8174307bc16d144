// NGUI replacement (stand-in for the NGUI library): UISlider (a 0..1 value shown by cropping its foreground widget)
// and UIScrollBar (a slider whose bar covers barSize of the track at the scrolled position).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public UIWidget foregroundWidget;
	public FillDirection fillDirection = FillDirection.LeftToRight;
	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); UpdateVisuals(); }
	}

	protected virtual Vector2 filledRange { get { return new Vector2(0f, mValue); } }

	protected void UpdateVisuals()
	{
		if (foregroundWidget == null) return;
		Vector2 f = filledRange;
		switch (fillDirection)
		{
			case FillDirection.LeftToRight: foregroundWidget.drawRegion = new Vector4(f.x, 0f, f.y, 1f); break;
			case FillDirection.RightToLeft: foregroundWidget.drawRegion = new Vector4(1f - f.y, 0f, 1f - f.x, 1f); break;
			case FillDirection.BottomToTop: foregroundWidget.drawRegion = new Vector4(0f, f.x, 1f, f.y); break;
			default: foregroundWidget.drawRegion = new Vector4(0f, 1f - f.y, 1f, 1f - f.x); break;
		}
	}
}

public class UIScrollBar : UISlider
{
	[SerializeField] float mSize = 1f;

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); UpdateVisuals(); }
	}

	protected override Vector2 filledRange
	{
		get { float start = mValue * (1f - mSize); return new Vector2(start, start + mSize); }
	}
}
