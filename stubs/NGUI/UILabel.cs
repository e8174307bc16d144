// NGUI replacement (stand-in for the NGUI library): UILabel, a text widget. Text is laid out with fixed metrics
// (every character is fontSize/2 wide, a line is fontSize high), wrapped and sized by the overflow method.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] Effect mEffect = Effect.None;
	[SerializeField] int mMaxLineCount;
	[SerializeField] UIFont mFont;
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] FontStyle mFontStyle;
	[SerializeField] bool mApplyGradient;
	[SerializeField] Color mGradientTop = Color.white;
	[SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

	bool mDirty = true;
	string mProcessed = "";
	int mPrintedFontSize;
	Vector2 mPrinted;

	static readonly string[] mTags = { "-", "b", "/b", "i", "/i", "u", "/u", "s", "/s", "c", "/c", "sub", "/sub", "sup", "/sup", "/url" };
	static readonly Vector2[] mEffectOffsets = { new Vector2(1f, -1f), new Vector2(-1f, 1f), new Vector2(1f, 1f), new Vector2(-1f, -1f),
		new Vector2(1f, 0f), new Vector2(-1f, 0f), new Vector2(0f, 1f), new Vector2(0f, -1f) };

	void Set<T>(ref T field, T value)
	{
		if (EqualityComparer<T>.Default.Equals(field, value)) return;
		field = value;
		MarkAsChanged();
	}

	public string text { get { return mText; } set { Set(ref mText, value ?? ""); } }
	public int fontSize { get { return mFontSize; } set { Set(ref mFontSize, Mathf.Max(1, value)); } }
	public Overflow overflowMethod { get { return mOverflow; } set { Set(ref mOverflow, value); } }
	public Effect effectStyle { get { return mEffect; } set { Set(ref mEffect, value); } }
	public int maxLineCount { get { return mMaxLineCount; } set { Set(ref mMaxLineCount, value); } }
	public UIFont bitmapFont { get { return mFont; } set { Set(ref mFont, value); } }
	public UIFont font { get { return mFont; } set { Set(ref mFont, value); } }
	public Font trueTypeFont { get { return mTrueTypeFont; } set { Set(ref mTrueTypeFont, value); } }
	public FontStyle fontStyle { get { return mFontStyle; } set { Set(ref mFontStyle, value); } }
	public bool applyGradient { get { return mApplyGradient; } set { Set(ref mApplyGradient, value); } }
	public Color gradientTop { get { return mGradientTop; } set { Set(ref mGradientTop, value); } }
	public Color gradientBottom { get { return mGradientBottom; } set { Set(ref mGradientBottom, value); } }

	public Vector2 printedSize { get { ProcessText(); return mPrinted; } }

	public override void MarkAsChanged()
	{
		mDirty = true;
		base.MarkAsChanged();
	}

	public void Update() { ProcessText(); }

	public override void MakePixelPerfect()
	{
		ProcessText();
		base.MakePixelPerfect();
	}

	public void SetCurrentSelection()
	{
		UIPopupList p = UIPopupList.current;
		if (p != null) text = p.isLocalized ? Localization.Get(p.value) : p.value;
	}

	static int MarkupLength(string s, int i)
	{
		// Markup is always parsed here; NGUI's label treats it as plain text when supportEncoding
		// is off.
		if (s[i] != '[') return 0;
		int j = s.IndexOf(']', i + 1);
		if (j < 0) return 0;
		string t = s.Substring(i + 1, j - i - 1);
		bool hex = t.Length == 6 || t.Length == 8;
		foreach (char c in t) hex &= Uri.IsHexDigit(c);
		return hex || t.StartsWith("url=") || Array.IndexOf(mTags, t) >= 0 ? j - i + 1 : 0;
	}

	static int VisibleLength(string s)
	{
		int n = 0;
		for (int i = 0; i < s.Length; ++i)
		{
			int m = MarkupLength(s, i);
			if (m > 0) i += m - 1; else ++n;
		}
		return n;
	}

	List<string> Wrap(int fs, bool wrap)
	{
		List<string> lines = new List<string>();
		int perLine = wrap ? Mathf.Max(1, Mathf.FloorToInt(mWidth / (fs * 0.5f))) : int.MaxValue;
		StringBuilder sb = new StringBuilder();
		int count = 0, space = -1, beforeSpace = 0;
		for (int i = 0; i < mText.Length; ++i)
		{
			char c = mText[i];
			if (c == '\r') continue;
			if (c == '\n') { lines.Add(sb.ToString()); sb.Clear(); count = 0; space = -1; continue; }
			int m = MarkupLength(mText, i);
			if (m > 0) { sb.Append(mText, i, m); i += m - 1; continue; }
			if (count >= perLine)
			{
				if (c == ' ') { lines.Add(sb.ToString()); sb.Clear(); count = 0; space = -1; continue; }
				if (space >= 0)
				{
					lines.Add(sb.ToString(0, space));
					sb.Remove(0, space + 1);
					count -= beforeSpace + 1;
				}
				else { lines.Add(sb.ToString()); sb.Clear(); count = 0; }
				space = -1;
			}
			if (c == ' ') { space = sb.Length; beforeSpace = count; }
			sb.Append(c);
			++count;
		}
		lines.Add(sb.ToString());
		return lines;
	}

	protected override void UpdateSize() { ProcessText(); }

	void ProcessText()
	{
		if (!mDirty) return;
		mDirty = false;
		int fs = mFontSize;
		List<string> lines;
		for (;;)
		{
			lines = Wrap(fs, mOverflow != Overflow.ResizeFreely);
			if (mMaxLineCount > 0 && lines.Count > mMaxLineCount) lines.RemoveRange(mMaxLineCount, lines.Count - mMaxLineCount);
			if (mOverflow != Overflow.ShrinkContent || lines.Count * fs <= mHeight || fs <= 1) break;
			--fs;
		}
		if (mOverflow == Overflow.ClampContent && lines.Count > mHeight / fs) lines.RemoveRange(mHeight / fs, lines.Count - mHeight / fs);
		mPrintedFontSize = fs;
		mProcessed = string.Join("\n", lines);
		int longest = 0;
		foreach (string l in lines) longest = Mathf.Max(longest, VisibleLength(l));
		mPrinted = mText.Length == 0 ? Vector2.zero : new Vector2(longest * fs * 0.5f, lines.Count * fs);
		if (mOverflow == Overflow.ResizeFreely) mWidth = Mathf.Max(2, Mathf.CeilToInt(mPrinted.x));
		if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) mHeight = Mathf.Max(2, Mathf.CeilToInt(mPrinted.y));
	}

	List<(Rect rect, char ch, string url)> Glyphs()
	{
		ProcessText();
		List<(Rect, char, string)> glyphs = new List<(Rect, char, string)>();
		float fs = mPrintedFontSize, cw = fs * 0.5f;
		Vector4 r = localRect;
		Vector2 po = pivotOffset;
		float top = r.w - (mHeight - mPrinted.y) * (1f - po.y);
		Stack<string> urls = new Stack<string>();
		string[] lines = mProcessed.Split('\n');
		for (int li = 0; li < lines.Length; ++li)
		{
			string l = lines[li];
			float x = r.x + (mWidth - VisibleLength(l) * cw) * po.x, y = top - (li + 1) * fs;
			for (int i = 0; i < l.Length; ++i)
			{
				int m = MarkupLength(l, i);
				if (m > 0)
				{
					string tag = l.Substring(i + 1, m - 2);
					if (tag.StartsWith("url=")) urls.Push(tag.Substring(4));
					else if (tag == "/url" && urls.Count > 0) urls.Pop();
					i += m - 1;
					continue;
				}
				glyphs.Add((new Rect(x, y, cw, fs), l[i], urls.Count > 0 ? urls.Peek() : null));
				x += cw;
			}
		}
		return glyphs;
	}

	public string GetUrlAtPosition(Vector3 worldPos)
	{
		Vector3 p = transform.InverseTransformPoint(worldPos);
		foreach ((Rect rect, char ch, string url) g in Glyphs())
			if (g.rect.Contains(new Vector2(p.x, p.y))) return g.url;
		return null;
	}

	/// <summary>
	/// Each visible character becomes a plain quad covering the whole texture, UV 0 to 1; NGUI maps
	/// each quad to its glyph in the font, so no letters are drawn here.
	/// </summary>
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		List<(Rect rect, char ch, string url)> glyphs = Glyphs();
		Color c = color;
		c.a = finalAlpha;
		Color top = mApplyGradient ? c * mGradientTop : c, bottom = mApplyGradient ? c * mGradientBottom : c;
		Color shade = new Color(0f, 0f, 0f, c.a);
		int effects = mEffect == Effect.Shadow ? 1 : mEffect == Effect.Outline ? 4 : mEffect == Effect.Outline8 ? 8 : 0;
		for (int e = 0; e <= effects; ++e)
		{
			// The shadow and outline copies sit at a fixed 1-unit offset in black with the label's
			// alpha; NGUI's label takes these from effectDistance and effectColor instead.
			Vector2 o = e < effects ? mEffectOffsets[e] : Vector2.zero;
			foreach ((Rect rect, char ch, string url) g in glyphs)
				if (!char.IsWhiteSpace(g.ch))
					AddQuad(verts, uvs, cols, new Vector4(g.rect.xMin + o.x, g.rect.yMin + o.y, g.rect.xMax + o.x, g.rect.yMax + o.y),
						new Vector4(0f, 0f, 1f, 1f), e < effects ? shade : bottom, e < effects ? shade : top);
		}
	}
}
