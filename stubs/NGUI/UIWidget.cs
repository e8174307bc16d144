// NGUI replacement (stand-in for the NGUI library): UIWidget, the base of every drawn UI element (size, pivot, depth, color, geometry).
using System;
using UnityEngine;

public class UIGeometry
{
	public BetterList<Vector3> verts = new BetterList<Vector3>();
	public BetterList<Vector2> uvs = new BetterList<Vector2>();
	public BetterList<Color32> cols = new BetterList<Color32>();

	public void Clear() { verts.Clear(); uvs.Clear(); cols.Clear(); }
}

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	[SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
	protected bool mChanged = true;
	UIGeometry mGeom;

	public UIGeometry geometry { get { return mGeom ?? (mGeom = new UIGeometry()); } }
	public Transform cachedTransform { get { return transform; } }

	public int width { get { UpdateSize(); return mWidth; } set { value = Mathf.Max(0, value); if (mWidth != value) { mWidth = value; MarkAsChanged(); } } }
	public int height { get { UpdateSize(); return mHeight; } set { value = Mathf.Max(0, value); if (mHeight != value) { mHeight = value; MarkAsChanged(); } } }
	/// <summary>
	/// Only stores the value; NGUI's setter also updates the widget's place in its panel's draw
	/// order.
	/// </summary>
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; MarkAsChanged(); } } }
	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; MarkAsChanged(); } } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
	public Vector4 drawRegion { get { return mDrawRegion; } set { if (mDrawRegion != value) { mDrawRegion = value; MarkAsChanged(); } } }

	/// <summary>
	/// Multiplies only the alpha of parent widgets; NGUI also folds in the alpha of the enclosing
	/// UIPanel.
	/// </summary>
	public float finalAlpha
	{
		get
		{
			Transform p = transform.parent;
			UIWidget pw = p != null ? NGUITools.FindInParents<UIWidget>(p.gameObject) : null;
			return mColor.a * (pw != null ? pw.finalAlpha : 1f);
		}
	}

	public Vector2 pivotOffset { get { int p = (int)mPivot; return new Vector2(p % 3 * 0.5f, 1f - p / 3 * 0.5f); } }

	protected virtual void UpdateSize() { }

	protected Vector4 localRect
	{
		get
		{
			UpdateSize();
			Vector2 p = pivotOffset;
			float x0 = -p.x * mWidth, y0 = -p.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector4 r = localRect;
			Transform t = transform;
			return new Vector3[] { t.TransformPoint(new Vector3(r.x, r.y, 0f)), t.TransformPoint(new Vector3(r.x, r.w, 0f)),
				t.TransformPoint(new Vector3(r.z, r.w, 0f)), t.TransformPoint(new Vector3(r.z, r.y, 0f)) };
		}
	}

	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector4 r = localRect;
			return new Vector4(Mathf.Lerp(r.x, r.z, mDrawRegion.x), Mathf.Lerp(r.y, r.w, mDrawRegion.y),
				Mathf.Lerp(r.x, r.z, mDrawRegion.z), Mathf.Lerp(r.y, r.w, mDrawRegion.w));
		}
	}

	public virtual Material material
	{
		get { return null; }
		set { throw new NotSupportedException(GetType() + " has no material of its own"); }
	}

	public virtual Texture mainTexture
	{
		get { Material m = material; return m != null ? m.mainTexture : null; }
		set { throw new NotSupportedException(GetType() + " has no texture of its own"); }
	}

	public virtual Shader shader
	{
		get { Material m = material; return m != null ? m.shader : null; }
		set { throw new NotSupportedException(GetType() + " has no shader of its own"); }
	}

	public virtual void MarkAsChanged() { mChanged = true; }

	public void RemoveFromPanel()
	{
		UIPanel p = UIPanel.Find(transform);
		if (p != null) p.widgets.Remove(this);
		if (mGeom != null) mGeom.Clear();
		mChanged = true;
	}

	public virtual void MakePixelPerfect()
	{
		Transform t = transform;
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		Vector3 s = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
	}

	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

	internal void UpdateGeometry()
	{
		if (!mChanged) return;
		mChanged = false;
		UIGeometry g = geometry;
		g.Clear();
		OnFill(g.verts, g.uvs, g.cols);
	}

	protected virtual void OnEnable() { mChanged = true; }

	protected static void AddQuad(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Vector4 v, Vector4 uv, Color32 bottom, Color32 top)
	{
		verts.Add(new Vector3(v.x, v.y)); verts.Add(new Vector3(v.x, v.w)); verts.Add(new Vector3(v.z, v.w)); verts.Add(new Vector3(v.z, v.y));
		uvs.Add(new Vector2(uv.x, uv.y)); uvs.Add(new Vector2(uv.x, uv.w)); uvs.Add(new Vector2(uv.z, uv.w)); uvs.Add(new Vector2(uv.z, uv.y));
		cols.Add(bottom); cols.Add(top); cols.Add(top); cols.Add(bottom);
	}
}
