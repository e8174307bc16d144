// NGUI replacement (stand-in for the NGUI library): UISprite, a widget drawing one sprite of an atlas as a quad.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } } }
	public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } } }

	public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }

	public Vector4 border
	{
		get
		{
			UISpriteData sd = GetAtlasSprite();
			return sd == null ? Vector4.zero : new Vector4(sd.borderLeft, sd.borderBottom, sd.borderRight, sd.borderTop) * mAtlas.pixelSize;
		}
	}

	/// <summary>
	/// Always one simple quad, with the border unused; NGUI's sprite also draws Sliced, Tiled and
	/// Filled types.
	/// </summary>
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Vector4 uv = new Vector4(0f, 0f, 1f, 1f);
		UISpriteData sd = GetAtlasSprite();
		Texture tex = mAtlas != null && mAtlas.spriteMaterial != null ? mAtlas.spriteMaterial.mainTexture : null;
		if (sd != null && tex != null && tex.width > 0 && tex.height > 0)
			uv = new Vector4((float)sd.x / tex.width, 1f - (float)(sd.y + sd.height) / tex.height,
				(float)(sd.x + sd.width) / tex.width, 1f - (float)sd.y / tex.height);
		Vector4 r = mDrawRegion;
		uv = new Vector4(Mathf.Lerp(uv.x, uv.z, r.x), Mathf.Lerp(uv.y, uv.w, r.y), Mathf.Lerp(uv.x, uv.z, r.z), Mathf.Lerp(uv.y, uv.w, r.w));
		Color c = color;
		c.a = finalAlpha;
		AddQuad(verts, uvs, cols, drawingDimensions, uv, c, c);
	}
}
