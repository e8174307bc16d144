/*
 * Draws a texture as an NGUI widget that can be shown folded along a line set by a drag vector, as
 * for a turning page. The setters store the texture, material, shader, UV rectangle, drag vector
 * and two mode flags, and each flags the widget for a rebuild. OnFill reads those fields together
 * with drawingDimensions and appends quads to NGUI's vertex, UV and colour lists, four vertices
 * per quad. With shadow set, OnFill draws only a soft strip along the fold, using the full 0..1
 * texture range. Otherwise invert chooses between the page part left flat and the mirrored flap,
 * and both map positions through uvRect.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/UI/NGUI UIBOOK Texture"), ExecuteInEditMode]
public class UIBookTexture : UIWidget {
	/// <summary>
	/// Backing field for mainTexture; drawingDimensions and MakePixelPerfect read its pixel size,
	/// and drawingDimensions falls back to the widget size when it is null.
	/// </summary>
	[SerializeField, HideInInspector]
	Texture mTexture;

	// Cached and saved values
	[HideInInspector, SerializeField] Material mMat;
	/// <summary>
	/// Read only when mMat is null; the shader getter fills it on first read with the default unlit
	/// transparent shader.
	/// </summary>
	[HideInInspector, SerializeField] Shader mShader;
	/// <summary>
	/// UV sub-rectangle in 0..1 texture space; the non-shadow passes map page positions linearly
	/// into it, so the default (0,0,1,1) shows the whole texture.
	/// </summary>
	[SerializeField, HideInInspector] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>
	/// Its length is the perpendicular distance from the folded page corner to the fold line. The
	/// signs choose the corner: x &lt; 0 folds a right corner, x &gt;= 0 a left one, y &lt; 0 a top
	/// corner and y &gt;= 0 a bottom one.
	/// </summary>
	[SerializeField, HideInInspector] Vector3 mFingerAmount = new Vector3(); /* 滑动力量矢量。*/
	/// <summary>
	/// When set, the non-shadow pass draws the mirrored flap instead of the part of the page that
	/// stays flat.
	/// </summary>
	[SerializeField, HideInInspector] bool mInvert = false;                  /* 是否反转滑动力量矢量。*/
	[SerializeField, HideInInspector] bool mShadow = false;                  /* 是否产生阴影。*/

	/// <summary>
	/// Cached premultiplied-alpha state: -1 means not yet computed, 0 means no and 1 means yes. The
	/// material setter, and the shader setter when no material is set, reset it to -1.
	/// </summary>
	int mPMA = -1;

	/// <summary>
	/// Widget's primary texture.
	/// </summary>

	public override Texture mainTexture { 
		get { return mTexture; }
		set { 
			// Assigning the same texture does nothing; a real change detaches the widget from its
			// panel before the swap and then marks it changed.
			if (mTexture != value) { 
				RemoveFromPanel();
				mTexture = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Material used by the texture.
	/// </summary>

	public override Material material {
		get { return mMat; }
		set { 
			if (mMat != value) { 
				RemoveFromPanel();
				mMat = value;
				// A new material may carry a different shader, so the cached premultiplied-alpha
				// answer is discarded.
				mPMA = -1;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Shader used by the widget.
	/// </summary>

	public override Shader shader { 
		get { 
			// A material's shader takes priority over mShader; with neither set, the first read
			// looks up the default shader and keeps it.
			if (mMat != null) return mMat.shader;
			if (mShader == null) mShader = Shader.Find("Unlit/Transparent Colored");
			return mShader; 
		}
		set { 
			if (mShader != value) { 
				mShader = value;
				// When a material is present, the stored shader is not the one returned by the
				// getter, so no rebuild is requested.
				if (mMat == null) { 
					mPMA = -1;
					MarkAsChanged();
				}
			}
		}
	}

	/// <summary>
	/// This texture's premultiplied alpha value's status.
	/// </summary>
	public bool premultipliedAlpha {
		get {
			// Computed at most once per reset: 1 only when the material's shader name contains
			// "Premultiplied", otherwise 0, which includes the case where no material is set.
			if (mPMA == -1)
			{
				Material mat = material;
				mPMA = (mat != null && mat.shader != null && mat.shader.name.Contains("Premultiplied")) ? 1 : 0;
			}
			return (mPMA == 1);
		}
	}
	
	/// <summary>
	/// Texture's rectangle in pixels. Contains border sizes for sliced widgets.
	/// </summary>
	public Rect uvRect {
		get { return mRect; } 
		set { 
			// Changes mark the widget changed like mainTexture does, but without detaching it from
			// the panel.
			if (mRect != value)
			{
				mRect = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// 滑动种子
	/// </summary>
	public Vector3 fingerAmount {
		get { return mFingerAmount; } 
		set { 
			if(mFingerAmount != value)
			{
				mFingerAmount = value;
				// Unlike the texture and UV setters, this only raises mChanged and calls neither
				// MarkAsChanged nor RemoveFromPanel; an unchanged value does nothing.
				mChanged = true; 
			}
		}
	}

	/// <summary>
	/// Invert the direction of the slide
	/// </summary>
	public bool invert {
		get { return mInvert; } 
		set { 
			if(mInvert != value)
			{
				mInvert = value;
				// Same change rule as fingerAmount.
				mChanged = true; 
			}
		}
	}

	/// <summary>
	/// Generate shadow
	/// </summary>
	public bool shadow {
		get { return mShadow; } 
		set { 
			if(mShadow != value)
			{
				mShadow = value;
				// Same change rule as fingerAmount.
				mChanged = true; 
			}
		}
	}

	/// <summary>
	/// Texture's dimensions in pixels when the UIBookTexture's scale is (1,1,1).
	/// </summary>
	public override Vector4 drawingDimensions {
		get {
			Vector2 pvt = pivotOffset;
			// The rectangle's corners before trimming come from subtracting the pivot fraction
			// times the size. A 100 x 50 widget with a pivot offset of (0.5, 0.5) spans x -50..50
			// and y -25..25.
			float x0 = -pvt.x * mWidth;
			float y0 = -pvt.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;

			Texture tex = mainTexture;

			// An odd texture dimension pulls the far edge in by one texel, measured in widget
			// units. A 51-pixel-wide texture on a 100-wide widget moves x1 in by 100/51, about
			// 1.96. Without a texture, the widget size is tested for oddness instead.
			int w = tex != null ? tex.width : mWidth;
			int h = tex != null ? tex.height : mHeight;
			if ((w & 1) != 0) x1 -= 1f / w * mWidth;
			if ((h & 1) != 0) y1 -= 1f / h * mHeight;

			// mDrawRegion holds fractions of the rectangle. A component at its default (0 for the
			// near edges, 1 for the far edges) returns the edge unchanged; any other value
			// interpolates between x0..x1 or y0..y1.
			return new Vector4(
				mDrawRegion.x == 0f ? x0 : Mathf.Lerp(x0, x1, mDrawRegion.x),
				mDrawRegion.y == 0f ? y0 : Mathf.Lerp(y0, y1, mDrawRegion.y),
				mDrawRegion.z == 1f ? x1 : Mathf.Lerp(x0, x1, mDrawRegion.z),
				mDrawRegion.w == 1f ? y1 : Mathf.Lerp(y0, y1, mDrawRegion.w));
		}
	}

	/// <summary>
	/// Adjust the scale of the widget to make it pixel-perfect.
	/// </summary>
	public override void MakePixelPerfect() {
		Texture tex = mainTexture;

		if (tex != null) {
			// Odd texture sizes are rounded up to even before the base class finishes, so a 51 x
			// 33 texture gives width 52 and height 34.
			int w = tex.width;
			if ((w & 1) == 1) ++w;
			int h = tex.height;
			if ((h & 1) == 1) ++h;
			width = w;
			height = h;
		}

		base.MakePixelPerfect();
	}

	/// <summary>
	/// Scratch buffers shared by every instance. Each quad is written here and copied into the
	/// output lists before the next quad overwrites it, and each Vector2 becomes a Vector3 with z 0
	/// when added.
	/// </summary>
	static Vector2[] mTempPos = new Vector2[4];
	static Vector2[] mTempUVs = new Vector2[4];

	/// <summary>
	/// Actual fill function.
	/// </summary>
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
		// Every vertex gets the same colour: the widget colour with its final alpha, converted
		// with ApplyPMA when the material's shader is premultiplied.
		var c = color;
		c.a = finalAlpha;
		Color32 col = premultipliedAlpha ? NGUITools.ApplyPMA(c) : c;

		Vector4 v = drawingDimensions;
		// UV extents of uvRect; only the non-shadow passes use them, while the shadow strips
		// always span 0..1.
		float u0 = mRect.xMin;
		float v0 = mRect.yMin;
		float u1 = mRect.xMax;
		float v1 = mRect.yMax;

		// fingerMagnitude is the fold's distance from the corner. The angle is measured against
		// the nearer horizontal axis, so it stays within 0..90 degrees (held in radians) and its
		// cosine and sine are never negative. A drag of (-3, -4) is measured against the left
		// axis: magnitude 5, about 53.1 degrees, cos 0.6, sin 0.8.
		float fingerMagnitude = Vector3.Magnitude(mFingerAmount);
		float angle = 0.0f;

		// An x of exactly 0 is measured against the right axis, so a purely vertical drag gives 90
		// degrees.
		if(mFingerAmount.x < 0.0f)
		{
			angle = Vector3.Angle(mFingerAmount, Vector3.left) * Mathf.Deg2Rad;
		}
		else
		{
			angle = Vector3.Angle(mFingerAmount, Vector3.right) * Mathf.Deg2Rad;
		}

		float midAmountCosine = Mathf.Cos(angle);
		float midAmountSine = Mathf.Sin(angle);

		// Drawn page size in local units; distances along the page are divided by these values to
		// get fractions of the UV rect.
		float midWidth = v.z - v.x;
		float midHeight = v.w - v.y;

		// UV extents, multiplied by those page fractions to place UVs.
		float v0u1Width = u1 - u0;
		float v0u1Length = v1 - v0;

		if(shadow)
		{
			// Perpendicular width of each shadow strip, in the widget's local units.
			float shadowWidth = 40f;

			// 创建一个左侧或右侧阴影，取决于能量的sing。
			if(midAmountSine < 1e-06 || fingerMagnitude / midAmountSine > midHeight)
			{
				// This branch runs when the fold line meets both the top and bottom edges: the
				// drag is almost horizontal (sine below 1e-6), or the fold's hit on the vertical
				// side, fingerMagnitude / sine, lies beyond the page height. This value is where
				// the fold meets the corner's own edge; magnitude 100 at 30 degrees gives 100 /
				// 0.866 ≈ 115.5.
				float midAmountLength = fingerMagnitude / midAmountCosine;
				// Where the fold meets the opposite horizontal edge, pulled back by height times
				// tangent. With height 100, the example gives 115.5 - 57.7 ≈ 57.7.
				float halfMidAmountLength = midAmountLength - midHeight * midAmountSine / midAmountCosine;

				// Dividing by the cosine turns the 40-unit perpendicular width into a length along
				// a horizontal edge, 40 / 0.866 ≈ 46.2 at 30 degrees.
				shadowWidth /= midAmountCosine;

				float v0u0ShadowLength = shadowWidth;
				float v0u1ShadowLength = shadowWidth;

				// Vector3.Reflect with the unit drag as normal mirrors these horizontal segments
				// across the fold line. Subtracting the result from a fold point gives a point on
				// the mirrored side, 40 units from the fold.
				Vector3 v0u0Vector = new Vector3(mFingerAmount.x < 0.0f ? -v0u0ShadowLength : v0u0ShadowLength, 0.0f, 0.0f);
				Vector3 v0u0ReflectVector = Vector3.Reflect(v0u0Vector, -Vector3.Normalize(mFingerAmount));
				Vector3 v0u1Vector = new Vector3(mFingerAmount.x < 0.0f ? -v0u1ShadowLength : v0u1ShadowLength, 0.0f, 0.0f);
				Vector3 v0u1ReflectVector = Vector3.Reflect(v0u1Vector, -Vector3.Normalize(mFingerAmount));

				// Each of the four corner cases builds two quads that meet on the fold. The first
				// lies on the mirrored side and has shadow UV x 0..0.5; the second runs toward the
				// corner with UV x 0.5..1.
				if(mFingerAmount.y < 0.0f)
				{
					if(mFingerAmount.x < 0.0f)
					{
						// First quad: the mirrored points at the top and bottom, joined to the two
						// fold points.
						mTempPos[0].x = v.z - midAmountLength - v0u0ReflectVector.x;
						mTempPos[0].y = v.w - v0u0ReflectVector.y;
						mTempPos[1].x = v.z - midAmountLength;
						mTempPos[1].y = v.w;
						mTempPos[2].x = v.z - halfMidAmountLength;
						mTempPos[2].y = v.y;
						mTempPos[3].x = mTempPos[2].x - v0u1ReflectVector.x;
						mTempPos[3].y = mTempPos[2].y - v0u1ReflectVector.y;

						mTempUVs[0].x = 0f;
						mTempUVs[0].y = 1f;
						mTempUVs[1].x = 0.5f;
						mTempUVs[1].y = 1f;
						mTempUVs[2].x = 0.5f;
						mTempUVs[2].y = 0f;
						mTempUVs[3].x = 0f;
						mTempUVs[3].y = 0f;

						for (int i = 0; i < 4; ++i)
						{
							verts.Add(mTempPos[i]);
							uvs.Add(mTempUVs[i]);
							cols.Add(col);
						}
						// Second quad: it runs from the fold points toward the corner by the
						// horizontal shadow length, and the loop after this if/else appends it.
						mTempPos[0].x = v.z - midAmountLength;
						mTempPos[0].y = v.w;
						mTempPos[1].x = v.z - midAmountLength + v0u1ShadowLength;
						mTempPos[1].y = v.w;
						mTempPos[2].x = v.z - halfMidAmountLength + v0u0ShadowLength;
						mTempPos[2].y = v.y;
						mTempPos[3].x = v.z - halfMidAmountLength;
						mTempPos[3].y = v.y;

						mTempUVs[0].x = 0.5f;
						mTempUVs[0].y = 1f;
						mTempUVs[1].x = 1f;
						mTempUVs[1].y = 1f;
						mTempUVs[2].x = 1f;
						mTempUVs[2].y = 0f;
						mTempUVs[3].x = 0.5f;
						mTempUVs[3].y = 0f;

					}
					else
					{
						mTempPos[0].x = v.x + midAmountLength;
						mTempPos[0].y = v.w;
						mTempPos[1].x = mTempPos[0].x - v0u0ReflectVector.x;
						mTempPos[1].y = mTempPos[0].y - v0u0ReflectVector.y;
						mTempPos[2].x = v.x + halfMidAmountLength - v0u1ReflectVector.x;
						mTempPos[2].y = v.y - v0u1ReflectVector.y;
						mTempPos[3].x = v.x + halfMidAmountLength;
						mTempPos[3].y = v.y;

						mTempUVs[0].x = 0.5f;
						mTempUVs[0].y = 1f;
						mTempUVs[1].x = 0f;
						mTempUVs[1].y = 1f;
						mTempUVs[2].x = 0f;
						mTempUVs[2].y = 0f;
						mTempUVs[3].x = 0.5f;
						mTempUVs[3].y = 0f;

						for (int i = 0; i < 4; ++i)
						{
							verts.Add(mTempPos[i]);
							uvs.Add(mTempUVs[i]);
							cols.Add(col);
						}

						mTempPos[0].x = v.x + midAmountLength - v0u1ShadowLength;
						mTempPos[0].y = v.w;
						mTempPos[1].x = v.x + midAmountLength;
						mTempPos[1].y = v.w;
						mTempPos[2].x = v.x + halfMidAmountLength;
						mTempPos[2].y = v.y;
						mTempPos[3].x = v.x + halfMidAmountLength - v0u0ShadowLength;
						mTempPos[3].y = v.y;

						mTempUVs[0].x = 1f;
						mTempUVs[0].y = 1f;
						mTempUVs[1].x = 0.5f;
						mTempUVs[1].y = 1f;
						mTempUVs[2].x = 0.5f;
						mTempUVs[2].y = 0f;
						mTempUVs[3].x = 1f;
						mTempUVs[3].y = 0f;
					}
				}
				// 屏幕的基部
				else
				{
					if(mFingerAmount.x < 0.0f)
					{
						mTempPos[0].x = v.z - midAmountLength;
						mTempPos[0].y = v.y;
						mTempPos[1].x = mTempPos[0].x - v0u0ReflectVector.x;
						mTempPos[1].y = mTempPos[0].y - v0u0ReflectVector.y;
						mTempPos[2].x = v.z - halfMidAmountLength - v0u1ReflectVector.x;
						mTempPos[2].y = v.w - v0u1ReflectVector.y;
						mTempPos[3].x = v.z - halfMidAmountLength;
						mTempPos[3].y = v.w;

						mTempUVs[0].x = 0.5f;
						mTempUVs[0].y = 0f;
						mTempUVs[1].x = 0.0f;
						mTempUVs[1].y = 0.0f;
						mTempUVs[2].x = 0.0f;
						mTempUVs[2].y = 1.0f;
						mTempUVs[3].x = 0.5f;
						mTempUVs[3].y = 1.0f;

						for (int i = 0; i < 4; ++i)
						{
							verts.Add(mTempPos[i]);
							uvs.Add(mTempUVs[i]);
							cols.Add(col);
						}
						mTempPos[0].x = v.z - midAmountLength;
						mTempPos[0].y = v.y;
						mTempPos[1].x = v.z - halfMidAmountLength;
						mTempPos[1].y = v.w;
						mTempPos[2].x = v.z - halfMidAmountLength + v0u1ShadowLength;
						mTempPos[2].y = v.w;
						mTempPos[3].x = v.z - midAmountLength + v0u0ShadowLength;
						mTempPos[3].y = v.y;

						mTempUVs[0].x = 0.5f;
						mTempUVs[0].y = 0f;
						mTempUVs[1].x = 0.5f;
						mTempUVs[1].y = 1f;
						mTempUVs[2].x = 1f;
						mTempUVs[2].y = 1f;
						mTempUVs[3].x = 1f;
						mTempUVs[3].y = 0f;
					}
					else
					{
						mTempPos[0].x = v.x + midAmountLength;
						mTempPos[0].y = v.y;
						mTempPos[1].x = mTempPos[0].x - v0u0ReflectVector.x;
						mTempPos[1].y = mTempPos[0].y - v0u0ReflectVector.y;
						mTempPos[2].x = v.x + halfMidAmountLength - v0u1ReflectVector.x;
						mTempPos[2].y = v.w - v0u1ReflectVector.y;
						mTempPos[3].x = v.x + halfMidAmountLength;
						mTempPos[3].y = v.w;

						mTempUVs[0].x = 0.5f;
						mTempUVs[0].y = 0f;
						mTempUVs[1].x = 0.0f;
						mTempUVs[1].y = 0.0f;
						mTempUVs[2].x = 0.0f;
						mTempUVs[2].y = 1.0f;
						mTempUVs[3].x = 0.5f;
						mTempUVs[3].y = 1.0f;

						for (int i = 0; i < 4; ++i)
						{
							verts.Add(mTempPos[i]);
							uvs.Add(mTempUVs[i]);
							cols.Add(col);
						}
						mTempPos[0].x = v.x + midAmountLength - v0u0ShadowLength;
						mTempPos[0].y = v.y;
						mTempPos[1].x = v.x + midAmountLength;
						mTempPos[1].y = v.y;
						mTempPos[2].x = v.x + halfMidAmountLength;
						mTempPos[2].y = v.w;
						mTempPos[3].x = v.x + halfMidAmountLength - v0u1ShadowLength;
						mTempPos[3].y = v.w;

						mTempUVs[0].x = 1f;
						mTempUVs[0].y = 0f;
						mTempUVs[1].x = 0.5f;
						mTempUVs[1].y = 0f;
						mTempUVs[2].x = 0.5f;
						mTempUVs[2].y = 1f;
						mTempUVs[3].x = 1f;
						mTempUVs[3].y = 1f;
					}
				}

				// Appends the second quad of whichever case ran, so the trapezoid shadow emits
				// eight vertices.
				for (int j = 0; j < 4; ++j)
				{
					verts.Add(mTempPos[j]);
					uvs.Add(mTempUVs[j]);
					cols.Add(col);
				}
			}
			else
			{
				// Otherwise the fold cuts off a corner triangle. It meets the corner's horizontal
				// edge at fingerMagnitude / cos and its vertical side at fingerMagnitude / sin;
				// magnitude 30 at 45 degrees gives about 42.4 for both.
				float midWidthCosine = fingerMagnitude / midAmountCosine;
				float midHeightSine = fingerMagnitude / midAmountSine;

				float twiceMidWidthCosine = shadowWidth / midAmountCosine;
				float twiceMidHeightSine = shadowWidth / midAmountSine;

				// 计算百分比
				float percentMidWidth = Mathf.Clamp01(midWidthCosine / twiceMidWidthCosine);
				float percentMidHeight = Mathf.Clamp01(midHeightSine / twiceMidHeightSine);

				// Both ratios reduce to clamp01(fingerMagnitude / 40), so the strip's
				// perpendicular width is min(40, fingerMagnitude) and the shadow never passes the
				// corner. Magnitude 20 gives 0.5, a 20-unit strip whose outer edge lands exactly
				// on the corner.
				twiceMidWidthCosine *= percentMidWidth;
				twiceMidHeightSine *= percentMidHeight;

				// 计算偏移
				Vector3 midWidthVector = new Vector3(mFingerAmount.x < 0.0f ? -twiceMidWidthCosine : twiceMidWidthCosine, 0.0f, 0.0f);
				// Horizontal and vertical shadow segments mirrored across the fold give the
				// mirrored-side points on the horizontal edge and on the vertical side.
				Vector3 midWidthReflectVector = Vector3.Reflect(midWidthVector, -Vector3.Normalize(mFingerAmount));
				Vector3 midHeightVector = new Vector3(0.0f, mFingerAmount.y < 0.0f ? -twiceMidHeightSine : twiceMidHeightSine, 0.0f);
				Vector3 midHeightReflectVector = Vector3.Reflect(midHeightVector, -Vector3.Normalize(mFingerAmount));
				if(mFingerAmount.y < 0.0f)
				{
					if(mFingerAmount.x < 0.0f)
					{
						// Same two-quad pattern as the trapezoid shadow, except that the second
						// fold point sits on the vertical side rather than on the opposite edge.
						mTempPos[0].x = v.z - midWidthCosine - midWidthReflectVector.x;
						mTempPos[0].y = v.w - midWidthReflectVector.y;
						mTempPos[1].x = v.z - midWidthCosine;
						mTempPos[1].y = v.w;
						mTempPos[2].x = v.z;
						mTempPos[2].y = v.w - midHeightSine;
						mTempPos[3].x = mTempPos[2].x - midHeightReflectVector.x;
						mTempPos[3].y = mTempPos[2].y - midHeightReflectVector.y;

						mTempUVs[0].x = 0f;
						mTempUVs[0].y = 1f;
						mTempUVs[1].x = 0.5f;
						mTempUVs[1].y = 1f;
						mTempUVs[2].x = 0.5f;
						mTempUVs[2].y = 0f;
						mTempUVs[3].x = 0f;
						mTempUVs[3].y = 0f;

						for (int i = 0; i < 4; ++i)
						{
							verts.Add(mTempPos[i]);
							uvs.Add(mTempUVs[i]);
							cols.Add(col);
						}

						mTempPos[0].x = v.z - midWidthCosine;
						mTempPos[0].y = v.w;
						mTempPos[1].x = v.z - midWidthCosine + twiceMidWidthCosine;
						mTempPos[1].y = v.w;
						mTempPos[2].x = v.z;
						mTempPos[2].y = v.w - midHeightSine + twiceMidHeightSine;
						mTempPos[3].x = v.z;
						mTempPos[3].y = v.w - midHeightSine;

						mTempUVs[0].x = 0.5f;
						mTempUVs[0].y = 1f;
						mTempUVs[1].x = 1f;
						mTempUVs[1].y = 1f;
						mTempUVs[2].x = 1f;
						mTempUVs[2].y = 0f;
						mTempUVs[3].x = 0.5f;
						mTempUVs[3].y = 0f;
					}
					else
					{
						mTempPos[0].x = v.x + midWidthCosine;
						mTempPos[0].y = v.w;
						mTempPos[1].x = mTempPos[0].x - midWidthReflectVector.x;
						mTempPos[1].y = mTempPos[0].y - midWidthReflectVector.y;
						mTempPos[2].x = v.x - midHeightReflectVector.x;
						mTempPos[2].y = v.w - midHeightSine - midHeightReflectVector.y;
						mTempPos[3].x = v.x;
						mTempPos[3].y = v.w - midHeightSine;

						mTempUVs[0].x = 0.5f;
						mTempUVs[0].y = 1f;
						mTempUVs[1].x = 0f;
						mTempUVs[1].y = 1f;
						mTempUVs[2].x = 0f;
						mTempUVs[2].y = 0f;
						mTempUVs[3].x = 0.5f;
						mTempUVs[3].y = 0f;

						for (int i = 0; i < 4; ++i)
						{
							verts.Add(mTempPos[i]);
							uvs.Add(mTempUVs[i]);
							cols.Add(col);
						}

						mTempPos[0].x = v.x + midWidthCosine - twiceMidWidthCosine;
						mTempPos[0].y = v.w;
						mTempPos[1].x = v.x + midWidthCosine;
						mTempPos[1].y = v.w;
						mTempPos[2].x = v.x;
						mTempPos[2].y = v.w - midHeightSine;
						mTempPos[3].x = v.x;
						mTempPos[3].y = v.w - midHeightSine + twiceMidHeightSine;

						mTempUVs[0].x = 1f;
						mTempUVs[0].y = 1f;
						mTempUVs[1].x = 0.5f;
						mTempUVs[1].y = 1f;
						mTempUVs[2].x = 0.5f;
						mTempUVs[2].y = 0f;
						mTempUVs[3].x = 1f;
						mTempUVs[3].y = 0f;
					}
				}
				else if (mFingerAmount.x < 0.0f)
				{
					mTempPos[0].x = v.z - midWidthCosine;
					mTempPos[0].y = v.y;
					mTempPos[1].x = mTempPos[0].x - midWidthReflectVector.x;
					mTempPos[1].y = mTempPos[0].y - midWidthReflectVector.y;
					mTempPos[2].x = v.z - midHeightReflectVector.x;
					mTempPos[2].y = v.y + midHeightSine - midHeightReflectVector.y;
					mTempPos[3].x = v.z;
					mTempPos[3].y = v.y + midHeightSine;

					mTempUVs[0].x = 0.5f;
					mTempUVs[0].y = 0f;
					mTempUVs[1].x = 0f;
					mTempUVs[1].y = 0f;
					mTempUVs[2].x = 0f;
					mTempUVs[2].y = 1f;
					mTempUVs[3].x = 0.5f;
					mTempUVs[3].y = 1f;

					for (int i = 0; i < 4; ++i)
					{
						verts.Add(mTempPos[i]);
						uvs.Add(mTempUVs[i]);
						cols.Add(col);
					}

					mTempPos[0].x = v.z - midWidthCosine;
					mTempPos[0].y = v.y;
					mTempPos[1].x = v.z;
					mTempPos[1].y = v.y + midHeightSine;
					mTempPos[2].x = v.z;
					mTempPos[2].y = v.y + midHeightSine - twiceMidHeightSine;
					mTempPos[3].x = v.z - midWidthCosine + twiceMidWidthCosine;
					mTempPos[3].y = v.y;

					mTempUVs[0].x = 0.5f;
					mTempUVs[0].y = 0f;
					mTempUVs[1].x = 0.5f;
					mTempUVs[1].y = 1f;
					mTempUVs[2].x = 1f;
					mTempUVs[2].y = 1f;
					mTempUVs[3].x = 1f;
					mTempUVs[3].y = 0f;
				}
				else
				{
					mTempPos[0].x = v.x + midWidthCosine;
					mTempPos[0].y = v.y;
					mTempPos[1].x = mTempPos[0].x - midWidthReflectVector.x;
					mTempPos[1].y = mTempPos[0].y - midWidthReflectVector.y;
					mTempPos[2].x = v.x - midHeightReflectVector.x;
					mTempPos[2].y = v.y + midHeightSine - midHeightReflectVector.y;
					mTempPos[3].x = v.x;
					mTempPos[3].y = v.y + midHeightSine;

					mTempUVs[0].x = 0.5f;
					mTempUVs[0].y = 0f;
					mTempUVs[1].x = 0f;
					mTempUVs[1].y = 0f;
					mTempUVs[2].x = 0f;
					mTempUVs[2].y = 1f;
					mTempUVs[3].x = 0.5f;
					mTempUVs[3].y = 1f;

					for (int i = 0; i < 4; ++i)
					{
						verts.Add(mTempPos[i]);
						uvs.Add(mTempUVs[i]);
						cols.Add(col);
					}

					mTempPos[0].x = v.x + midWidthCosine - twiceMidWidthCosine;
					mTempPos[0].y = v.y;
					mTempPos[1].x = v.x + midWidthCosine;
					mTempPos[1].y = v.y;
					mTempPos[2].x = v.x;
					mTempPos[2].y = v.y + midHeightSine;
					mTempPos[3].x = v.x;
					mTempPos[3].y = v.y + midHeightSine - twiceMidHeightSine;

					mTempUVs[0].x = 1f;
					mTempUVs[0].y = 0f;
					mTempUVs[1].x = 0.5f;
					mTempUVs[1].y = 0f;
					mTempUVs[2].x = 0.5f;
					mTempUVs[2].y = 1f;
					mTempUVs[3].x = 1f;
					mTempUVs[3].y = 1f;
				}
				
				// Appends the second quad; like the trapezoid case, this branch emits eight
				// vertices.
				for (int i = 0; i < 4; ++i)
				{
					verts.Add(mTempPos[i]);
					uvs.Add(mTempUVs[i]);
					cols.Add(col);
				}
			}
		}
		else
		{
			// 取决于光源的正负，创建一个左或右的斜面。
			if(midAmountSine < 1e-06 || fingerMagnitude / midAmountSine > midHeight)
			{
				// Same two intercepts as in the shadow branch: distance from the corner side along
				// the corner's own horizontal edge and along the opposite one.
				float midAmountLength = fingerMagnitude / midAmountCosine;
				float halfMidAmountLength = midAmountLength - midHeight * midAmountSine / midAmountCosine;

				// 创建非镜像斜面
				if(!mInvert)
				{
					// One quad covers the part of the page that stays flat. A y of exactly 0
					// counts as top here but as bottom in the mirrored branch. With y = 0 the sine
					// is 0 and both intercepts are equal, so this quad comes out the same either
					// way.
					if(mFingerAmount.y <= 0.0f)
					{
						if(mFingerAmount.x < 0.0f)
						{
							// With a right corner folded, the flat part keeps the left edge and
							// ends at the fold points. A 200-wide page from x -100 with intercepts
							// 115.5 and 57.7 keeps -100..-15.5 along the top and -100..42.3 along
							// the bottom.
							mTempPos[0].x = v.x;
							mTempPos[0].y = v.y;
							mTempPos[1].x = v.x;
							mTempPos[1].y = v.w;
							mTempPos[2].x = v.z - midAmountLength;
							mTempPos[2].y = v.w;
							mTempPos[3].x = v.z - halfMidAmountLength;
							mTempPos[3].y = v.y;
						}
						else
						{
							mTempPos[0].x = v.x + midAmountLength;
							mTempPos[0].y = v.w;
							mTempPos[1].x = v.z;
							mTempPos[1].y = v.w;
							mTempPos[2].x = v.z;
							mTempPos[2].y = v.y;
							mTempPos[3].x = v.x + halfMidAmountLength;
							mTempPos[3].y = v.y;
						}
					}
					else
					{
						if(mFingerAmount.x < 0.0f)
						{
							mTempPos[0].x = v.x;
							mTempPos[0].y = v.y;
							mTempPos[1].x = v.x;
							mTempPos[1].y = v.w;
							mTempPos[2].x = v.z - halfMidAmountLength;
							mTempPos[2].y = v.w;
							mTempPos[3].x = v.z - midAmountLength;
							mTempPos[3].y = v.y;
						}
						else
						{
							mTempPos[0].x = v.x + halfMidAmountLength;
							mTempPos[0].y = v.w;
							mTempPos[1].x = v.z;
							mTempPos[1].y = v.w;
							mTempPos[2].x = v.z;
							mTempPos[2].y = v.y;
							mTempPos[3].x = v.x + midAmountLength;
							mTempPos[3].y = v.y;
						}
					}

					// Each fold point's u is its share of the page width. In the example, with
					// uvRect (0,0,1,1), 1 - 115.5 / 200 gives 0.42 at the top fold point and 1 -
					// 57.7 / 200 gives 0.71 at the bottom, matching where those points sit.
					if(mFingerAmount.y <= 0.0f)
					{
						if(mFingerAmount.x < 0.0f)
						{
							mTempUVs[0].x = u0;
							mTempUVs[0].y = v0;
							mTempUVs[1].x = u0;
							mTempUVs[1].y = v1;
							mTempUVs[2].x = -v0u1Width * (midAmountLength / midWidth) + u1;
							mTempUVs[2].y = v1;
							mTempUVs[3].x = -v0u1Width * (halfMidAmountLength / midWidth) + u1;
							mTempUVs[3].y = v0;
						}
						else
						{
							mTempUVs[0].x = v0u1Width * (midAmountLength / midWidth) + u0;
							mTempUVs[0].y = v1;
							mTempUVs[1].x = u1;
							mTempUVs[1].y = v1;
							mTempUVs[2].x = u1;
							mTempUVs[2].y = v0;
							mTempUVs[3].x = v0u1Width * (halfMidAmountLength / midWidth) + u0;
							mTempUVs[3].y = v0;
						}
					}
					else
					{
						if(mFingerAmount.x < 0.0f)
						{
							mTempUVs[0].x = u0;
							mTempUVs[0].y = v0;
							mTempUVs[1].x = u0;
							mTempUVs[1].y = v1;
							mTempUVs[2].x = -v0u1Width * (halfMidAmountLength / midWidth) + u1;
							mTempUVs[2].y = v1;
							mTempUVs[3].x = -v0u1Width * (midAmountLength / midWidth) + u1;
							mTempUVs[3].y = v0;
						}
						else
						{
							mTempUVs[0].x = v0u1Width * (halfMidAmountLength / midWidth) + u0;
							mTempUVs[0].y = v1;
							mTempUVs[1].x = u1;
							mTempUVs[1].y = v1;
							mTempUVs[2].x = u1;
							mTempUVs[2].y = v0;
							mTempUVs[3].x = v0u1Width * (midAmountLength / midWidth) + u0;
							mTempUVs[3].y = v0;
						}
					}

					// The flat part is a single quad.
					for (int i = 0; i < 4; ++i)
					{
						verts.Add(mTempPos[i]);
						uvs.Add(mTempUVs[i]);
						cols.Add(col);
					}
				}
				// 创建镜像斜面
				else
				{
					// Mirrored flap: the folded strip's top and bottom edge segments are reflected
					// across the fold line. A fold point minus its reflection lands on the mirror
					// image of the page corner above or below it.
					Vector3 midAmountWidth = new Vector3(mFingerAmount.x < 0.0f ? -midAmountLength : midAmountLength, 0.0f, 0.0f);
					Vector3 midAmountReflectWidth = Vector3.Reflect(midAmountWidth, -Vector3.Normalize(mFingerAmount));
					Vector3 halfMidAmountWidth = new Vector3(mFingerAmount.x < 0.0f ? -halfMidAmountLength : halfMidAmountLength, 0.0f, 0.0f);
					Vector3 halfMidAmountReflectWidth = Vector3.Reflect(halfMidAmountWidth, -Vector3.Normalize(mFingerAmount));

					// 上半区
					if(mFingerAmount.y < 0.0f)
					{
						if(mFingerAmount.x < 0.0f)
						{
							mTempPos[0].x = v.z - midAmountLength - midAmountReflectWidth.x;
							mTempPos[0].y = v.w - midAmountReflectWidth.y;
							mTempPos[1].x = v.z - midAmountLength;
							mTempPos[1].y = v.w;
							mTempPos[2].x = v.z - halfMidAmountLength;
							mTempPos[2].y = v.y;
							mTempPos[3].x = mTempPos[2].x - halfMidAmountReflectWidth.x;
							mTempPos[3].y = mTempPos[2].y - halfMidAmountReflectWidth.y;

							// A right corner's flap shows a strip at the u0 side of the UV rect,
							// as wide as the folded strip's share of the page (L / midWidth at the
							// corner's edge, H / midWidth at the other), with u0 at the mirrored
							// corners.
							mTempUVs[0].x = u0;
							mTempUVs[0].y = v1;
							mTempUVs[1].x = v0u1Width * (midAmountLength / midWidth) + u0;
							mTempUVs[1].y = v1;
							mTempUVs[2].x = v0u1Width * (halfMidAmountLength / midWidth) + u0;
							mTempUVs[2].y = v0;
							mTempUVs[3].x = u0;
							mTempUVs[3].y = v0;
						}
						else
						{
							mTempPos[0].x = v.x + midAmountLength;
							mTempPos[0].y = v.w;
							mTempPos[1].x = mTempPos[0].x - midAmountReflectWidth.x;
							mTempPos[1].y = mTempPos[0].y - midAmountReflectWidth.y;
							mTempPos[2].x = v.x + halfMidAmountLength - halfMidAmountReflectWidth.x;
							mTempPos[2].y = v.y - halfMidAmountReflectWidth.y;
							mTempPos[3].x = v.x + halfMidAmountLength;
							mTempPos[3].y = v.y;

							// A left corner's flap uses the matching strip at the u1 side, with u1
							// at the mirrored corners.
							mTempUVs[0].x = u1 - (midAmountLength / midWidth) * v0u1Width;
							mTempUVs[0].y = v1;
							mTempUVs[1].x = u1;
							mTempUVs[1].y = v1;
							mTempUVs[2].x = u1;
							mTempUVs[2].y = v0;
							mTempUVs[3].x = u1 - (halfMidAmountLength / midWidth) * v0u1Width;
							mTempUVs[3].y = v0;
						}
					}
					// 下半区
					else
					{
						if(mFingerAmount.x < 0.0f)
						{
							mTempPos[0].x = v.z - midAmountLength;
							mTempPos[0].y = v.y;
							mTempPos[1].x = mTempPos[0].x - midAmountReflectWidth.x;
							mTempPos[1].y = mTempPos[0].y - midAmountReflectWidth.y;
							mTempPos[2].x = v.z - halfMidAmountLength - halfMidAmountReflectWidth.x;
							mTempPos[2].y = v.w - halfMidAmountReflectWidth.y;
							mTempPos[3].x = v.z - halfMidAmountLength;
							mTempPos[3].y = v.w;

							mTempUVs[0].x = v0u1Width * (midAmountLength / midWidth) + u0;
							mTempUVs[0].y = v0;
							mTempUVs[1].x = u0;
							mTempUVs[1].y = v0;
							mTempUVs[2].x = u0;
							mTempUVs[2].y = v1;
							mTempUVs[3].x = v0u1Width * (halfMidAmountLength / midWidth) + u0;
							mTempUVs[3].y = v1;
						}
						else
						{
							mTempPos[0].x = v.x + midAmountLength;
							mTempPos[0].y = v.y;
							mTempPos[1].x = mTempPos[0].x - midAmountReflectWidth.x;
							mTempPos[1].y = mTempPos[0].y - midAmountReflectWidth.y;
							mTempPos[2].x = v.x + halfMidAmountLength - halfMidAmountReflectWidth.x;
							mTempPos[2].y = v.w - halfMidAmountReflectWidth.y;
							mTempPos[3].x = v.x + halfMidAmountLength;
							mTempPos[3].y = v.w;

							mTempUVs[0].x = u1 - (midAmountLength / midWidth) * v0u1Width;
							mTempUVs[0].y = v0;
							mTempUVs[1].x = u1;
							mTempUVs[1].y = v0;
							mTempUVs[2].x = u1;
							mTempUVs[2].y = v1;
							mTempUVs[3].x = u1 - (halfMidAmountLength / midWidth) * v0u1Width;
							mTempUVs[3].y = v1;
						}
					}

					// The flap is one quad.
					for (int i = 0; i < 4; ++i)
					{
						verts.Add(mTempPos[i]);
						uvs.Add(mTempUVs[i]);
						cols.Add(col);
					}
				}
			}
			else
			{
				// Corner-triangle case without shadow. Without invert, the flat part is split into
				// two quads: a band holding the cut corner and a full-width rectangle.
				if(!mInvert)
				{
					// Intercepts on the horizontal edge and on the vertical side; magnitude 30 at
					// 45 degrees gives 42.4 for each.
					float midAmountWidth = fingerMagnitude / midAmountCosine;
					float midAmountHeight = fingerMagnitude / midAmountSine;

					// 计算非镜像平面
					if(mFingerAmount.y <= 0.0f)
					{
						if(mFingerAmount.x < 0.0f)
						{
							// With the top-right corner folded, the band spans the top
							// midAmountHeight of the page, and its right end is cut from (v.z -
							// width, v.w) to (v.z, v.w - height).
							mTempPos[0].x = v.x;
							mTempPos[0].y = v.w - midAmountHeight;
							mTempPos[1].x = v.x;
							mTempPos[1].y = v.w;
							mTempPos[2].x = v.z - midAmountWidth;
							mTempPos[2].y = v.w;
							mTempPos[3].x = v.z;
							mTempPos[3].y = v.w - midAmountHeight;

							// Set UV
							mTempUVs[0].x = u0;
							// v drops from v1 by the band's share of the page height. A 42.4 band
							// on a 100-high page with uvRect (0,0,1,1) gives 1 - 0.424 = 0.576.
							mTempUVs[0].y = v1 - v0u1Length * midAmountHeight / midHeight;
							mTempUVs[1].x = u0;
							mTempUVs[1].y = v1;
							mTempUVs[2].x = v0u1Width * (1f - midAmountWidth / midWidth) + u0;
							mTempUVs[2].y = v1;
							mTempUVs[3].x = u1;
							mTempUVs[3].y = v1 - v0u1Length * midAmountHeight / midHeight;

							for (int i = 0; i < 4; ++i)
							{
								verts.Add(mTempPos[i]);
								uvs.Add(mTempUVs[i]);
								cols.Add(col);
							}
						}
						else
						{
							mTempPos[0].x = v.x;
							mTempPos[0].y = v.w - midAmountHeight;
							mTempPos[1].x = v.x + midAmountWidth;
							mTempPos[1].y = v.w;
							mTempPos[2].x = v.z;
							mTempPos[2].y = v.w;
							mTempPos[3].x = v.z;
							mTempPos[3].y = v.w - midAmountHeight;

							// Set UV
							mTempUVs[0].x = u0;
							mTempUVs[0].y = v1 - v0u1Length * midAmountHeight / midHeight;
							mTempUVs[1].x = u0 + (midAmountWidth / midWidth) * v0u1Width;
							mTempUVs[1].y = v1;
							mTempUVs[2].x = u1;
							mTempUVs[2].y = v1;
							mTempUVs[3].x = u1;
							mTempUVs[3].y = v1 - v0u1Length * midAmountHeight / midHeight;

							for (int i = 0; i < 4; ++i)
							{
								verts.Add(mTempPos[i]);
								uvs.Add(mTempUVs[i]);
								cols.Add(col);
							}
						}

						// Below the band, a full-width rectangle reaches down to the bottom edge,
						// with v running from v0 up to the band's lower v.
						mTempPos[0].x = v.x;
						mTempPos[0].y = v.y;
						mTempPos[1].x = v.x;
						mTempPos[1].y = v.w - midAmountHeight;
						mTempPos[2].x = v.z;
						mTempPos[2].y = v.w - midAmountHeight;
						mTempPos[3].x = v.z;
						mTempPos[3].y = v.y;

						// 设置 UV
						mTempUVs[0].x = u0;
						mTempUVs[0].y = v0;
						mTempUVs[1].x = u0;
						mTempUVs[1].y = v1 - v0u1Length * midAmountHeight / midHeight;
						mTempUVs[2].x = u1;
						mTempUVs[2].y = v1 - v0u1Length * midAmountHeight / midHeight;
						mTempUVs[3].x = u1;
						mTempUVs[3].y = v0;

						for (int i = 0; i < 4; ++i)
						{
							verts.Add(mTempPos[i]);
							uvs.Add(mTempUVs[i]);
							cols.Add(col);
						}
					}
					// 下半区
					else
					{
						// With a bottom corner folded, the full-width rectangle comes first,
						// spanning from the band's upper edge to the top of the page.
						mTempPos[0].x = v.x;
						mTempPos[0].y = v.y + midAmountHeight;
						mTempPos[1].x = v.x;
						mTempPos[1].y = v.w;
						mTempPos[2].x = v.z;
						mTempPos[2].y = v.w;
						mTempPos[3].x = v.z;
						mTempPos[3].y = v.y + midAmountHeight;

						// 设置 UV
						mTempUVs[0].x = u0;
						mTempUVs[0].y = v0 + v0u1Length * midAmountHeight / midHeight;
						mTempUVs[1].x = u0;
						mTempUVs[1].y = v1;
						mTempUVs[2].x = u1;
						mTempUVs[2].y = v1;
						mTempUVs[3].x = u1;
						mTempUVs[3].y = v0 + v0u1Length * midAmountHeight / midHeight;

						for (int i = 0; i < 4; ++i)
						{
							verts.Add(mTempPos[i]);
							uvs.Add(mTempUVs[i]);
							cols.Add(col);
						}

						// Then comes the band along the bottom edge, with the folded corner cut
						// off.
						if(mFingerAmount.x < 0.0f)
						{
							mTempPos[0].x = v.x;
							mTempPos[0].y = v.y;
							mTempPos[1].x = v.x;
							mTempPos[1].y = v.y + midAmountHeight;
							mTempPos[2].x = v.z;
							mTempPos[2].y = v.y + midAmountHeight;
							mTempPos[3].x = v.z - midAmountWidth;
							mTempPos[3].y = v.y;

							// 设置 UV
							mTempUVs[0].x = u0;
							mTempUVs[0].y = v0;
							mTempUVs[1].x = u0;
							mTempUVs[1].y = v0 + v0u1Length * midAmountHeight / midHeight;
							mTempUVs[2].x = u1;
							mTempUVs[2].y = v0 + v0u1Length * midAmountHeight / midHeight;
							mTempUVs[3].x = v0u1Width * (1f - midAmountWidth / midWidth) + u0;
							mTempUVs[3].y = v0;

							for (int i = 0; i < 4; ++i)
							{
								verts.Add(mTempPos[i]);
								uvs.Add(mTempUVs[i]);
								cols.Add(col);
							}
						}
						else
						{
							mTempPos[0].x = v.x + midAmountWidth;
							mTempPos[0].y = v.y;
							mTempPos[1].x = v.x;
							mTempPos[1].y = v.y + midAmountHeight;
							mTempPos[2].x = v.z;
							mTempPos[2].y = v.y + midAmountHeight;
							mTempPos[3].x = v.z;
							mTempPos[3].y = v.y;

							// 设置 UV
							mTempUVs[0].x = (midAmountWidth / midWidth) * v0u1Width + u0;
							mTempUVs[0].y = v0;
							mTempUVs[1].x = u0;
							mTempUVs[1].y = v0 + v0u1Length * midAmountHeight / midHeight;
							mTempUVs[2].x = u1;
							mTempUVs[2].y = v0 + v0u1Length * midAmountHeight / midHeight;
							mTempUVs[3].x = u1;
							mTempUVs[3].y = v0;

							for (int i = 0; i < 4; ++i)
							{
								verts.Add(mTempPos[i]);
								uvs.Add(mTempUVs[i]);
								cols.Add(col);
							}
						}
					}
				}
				// 设置镜像平面
				else
				{
					// Set Reflect
                    float midAmountWidth = fingerMagnitude / midAmountCosine;
                    float midAmountHeight = fingerMagnitude / midAmountSine;

					// The mirrored flap of the corner case is a triangle formed by the reflected
					// corner and the two fold points.
					if(mFingerAmount.y < 0.0f)
					{
						if(mFingerAmount.x < 0.0f)
						{
							// A corner's mirror lies at the corner plus twice the drag vector,
							// since the fold is fingerMagnitude from the corner along the drag. A
							// top-right corner at (100, 50) with drag (-3, -4) mirrors to (94,
							// 42).
							mTempPos[0].x = mFingerAmount.x * 2.0f + v.z;
							mTempPos[0].y = mFingerAmount.y * 2.0f + v.w;
							mTempPos[1].x = v.z - midAmountWidth;
							mTempPos[1].y = v.w;
							mTempPos[2].x = v.z;
							mTempPos[2].y = v.w - midAmountHeight;
							// Repeating the first vertex makes the quad degenerate, so it draws as
							// a single triangle.
							mTempPos[3] = mTempPos[0];

							// 设置 UV
							mTempUVs[0].x = u0;
							// For this right corner, the UV rect's (u0, v1) corner goes to the
							// mirrored corner, and the fold points sit at their page fractions
							// along the rect's top and left edges.
							mTempUVs[0].y = v1;
							mTempUVs[1].x = v0u1Width * (midAmountWidth / midWidth) + u0;
							mTempUVs[1].y = v1;
							mTempUVs[2].x = u0;
							mTempUVs[2].y = v1 - v0u1Length * midAmountHeight / midHeight;
							mTempUVs[3] = mTempUVs[0];
						}
						else
						{
							mTempPos[0].x = v.x + midAmountWidth;
							mTempPos[0].y = v.w;
							mTempPos[1].x = mFingerAmount.x * 2.0f + v.x;
							mTempPos[1].y = mFingerAmount.y * 2.0f + v.w;
							mTempPos[2].x = v.x;
							mTempPos[2].y = v.w - midAmountHeight;
							mTempPos[3] = mTempPos[0];

							// 设置 UV
							mTempUVs[0].x = u1 - (midAmountWidth / midWidth) * v0u1Width;
							mTempUVs[0].y = v1;
							mTempUVs[1].x = u1;
							mTempUVs[1].y = v1;
							mTempUVs[2].x = u1;
							mTempUVs[2].y = v1 - v0u1Length * midAmountHeight / midHeight;
							mTempUVs[3] = mTempUVs[0];
						}
					}
					else
					{
						if(mFingerAmount.x < 0.0f)
						{
							mTempPos[0].x = v.z - midAmountWidth;
							mTempPos[0].y = v.y;
							mTempPos[1].x = mFingerAmount.x * 2.0f + v.z;
							mTempPos[1].y = mFingerAmount.y * 2.0f + v.y;
							mTempPos[2].x = v.z;
							mTempPos[2].y = v.y + midAmountHeight;
							mTempPos[3] = mTempPos[0];

							// 设置 UV
							mTempUVs[0].x = (midAmountWidth / midWidth) * v0u1Width + u0;
							mTempUVs[0].y = v0;
							mTempUVs[1].x = u0;
							mTempUVs[1].y = v0;
							mTempUVs[2].x = u0;
							mTempUVs[2].y = v0 + v0u1Length * midAmountHeight / midHeight;
							mTempUVs[3] = mTempUVs[0];
						}
						else
						{
							mTempPos[0].x = v.x + midAmountWidth;
							mTempPos[0].y = v.y;
							mTempPos[1].x = mFingerAmount.x * 2.0f + v.x;
							mTempPos[1].y = mFingerAmount.y * 2.0f + v.y;
							mTempPos[2].x = v.x;
							mTempPos[2].y = v.y + midAmountHeight;
							mTempPos[3] = mTempPos[0];

							// Set UV
							mTempUVs[0].x = u1 - (midAmountWidth / midWidth) * v0u1Width;
							mTempUVs[0].y = v0;
							mTempUVs[1].x = u1;
							mTempUVs[1].y = v0;
							mTempUVs[2].x = u1;
							mTempUVs[2].y = v0 + v0u1Length * midAmountHeight / midHeight;
							mTempUVs[3] = mTempUVs[0];
						}
					}

					// Appends the single triangle for whichever corner was folded.
					for (int i = 0; i < 4; ++i)
					{
						verts.Add(mTempPos[i]);
						uvs.Add(mTempUVs[i]);
						cols.Add(col);
					}
				}
			}
		}
	}
}
