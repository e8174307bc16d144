// NGUI replacement (stand-in for the NGUI library): UIPanel (a clipped view over the widgets below it; fills their
// geometry when they change) and UIDrawCall.Clipping. Drawing the geometry is the renderer's part and is left out.
using System.Collections.Generic;
using UnityEngine;

public static class UIDrawCall
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	public int depth;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
	public Vector2 clipSoftness;

	readonly List<UIWidget> mWidgets = new List<UIWidget>();

	public List<UIWidget> widgets { get { return mWidgets; } }

	public Vector2 GetViewSize()
	{
		if (clipping != UIDrawCall.Clipping.None) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		UIRoot root = UIRoot.instance;
		float k = root != null && Screen.height > 0 ? root.manualHeight / (float)Screen.height : 1f;
		return new Vector2(Screen.width * k, Screen.height * k);
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			Vector2 center = clipping != UIDrawCall.Clipping.None ? new Vector2(baseClipRegion.x, baseClipRegion.y) : Vector2.zero;
			return new Vector4(center.x + clipOffset.x, center.y + clipOffset.y, size.x, size.y);
		}
	}

	public static UIPanel Find(Transform trans)
	{
		return trans != null ? NGUITools.FindInParents<UIPanel>(trans.gameObject) : null;
	}

	void LateUpdate()
	{
		mWidgets.Clear();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			if (w.enabled && NGUITools.FindInParents<UIPanel>(w.gameObject) == this) mWidgets.Add(w);
		mWidgets.Sort((a, b) => a.depth.CompareTo(b.depth));
		foreach (UIWidget w in mWidgets) w.UpdateGeometry();
	}
}
