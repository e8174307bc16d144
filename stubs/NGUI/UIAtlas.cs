// NGUI replacement (stand-in for the NGUI library): UIAtlas, UISpriteData and UIFont, the data assets that sprites and labels draw from.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
	public string name;
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public float pixelSize = 1f;

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		return spriteList.Find(s => s != null && s.name == name);
	}
}

public class UIFont : MonoBehaviour
{
	public Font dynamicFont;
	public FontStyle dynamicFontStyle;
	public int defaultSize = 16;
	public float pixelSize = 1f;

	public bool isDynamic { get { return dynamicFont != null; } }
}
