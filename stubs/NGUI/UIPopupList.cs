// NGUI replacement (stand-in for the NGUI library): UIPopupList, a choice among items whose value change runs onChange
// (with UIPopupList.current set), plus the look settings its drop-down extensions read.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public enum Position { Auto, Above, Below }

	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public UIAtlas atlas;
	public UIFont bitmapFont;
	public Font trueTypeFont;
	public int fontSize = 16;
	public FontStyle fontStyle = FontStyle.Normal;
	public string backgroundSprite;
	public string highlightSprite;
	public Position position = Position.Auto;
	public Color textColor = Color.white;
	public Color backgroundColor = Color.white;
	public Color highlightColor = new Color(0.88f, 0.78f, 0.59f, 1f);
	public Vector2 padding = new Vector2(4f, 4f);
	public bool isAnimated = true;
	public bool isLocalized;
	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (value == null) return;
			UIPopupList prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}
