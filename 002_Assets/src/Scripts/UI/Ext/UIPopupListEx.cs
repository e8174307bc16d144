namespace Pal
{

using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Ext/Popup List Ex")]
[ExecuteInEditMode]
public class UIPopupListEx : UIPopupList
{
	public Transform panel;
	public delegate void LegacyEvent (string val);
	public enum Position
	{
		Auto,
		Above,
		Below,
	}

	private const float animSpeed = 0.15f;
	
	[System.Obsolete("Use EventDelegate.Add(popup.onChange, YourCallback) instead, and UIPopupList.current.value to determine the state")]
	public LegacyEvent onSelectionChange { get { return mLegacyEvent; } set { mLegacyEvent = value; } }

    private List<UILabel> mLabelListEx = new List<UILabel>();
	[HideInInspector][SerializeField] string functionNameEx = "OnSelectionChange";
	[HideInInspector][SerializeField] string mSelectedItemEx;
    private Dictionary<GameObject, UILabel> mLabelIdx = new Dictionary<GameObject, UILabel>();

	UIPanel mPanelEx;
	GameObject mChildEx;
	UISprite mBackgroundEx;
	UISprite mHighlightEx;
	UILabel mHighlightedLabelEx = null;
	float mBgBorderEx = 0f;

	//Legacy functionality, kept for backwards compatibility. Use EventDelegate-based 'onChange' instead.
    [HideInInspector][SerializeField] GameObject eventReceiverEx;
    [HideInInspector][SerializeField] float textScaleEx = 0.0f;
    [HideInInspector][SerializeField] UIFont fontEx = null;
    [HideInInspector][SerializeField] UILabel textLabelEx;

    LegacyEvent mLegacyEvent;
	bool mUseDynamicFontEx = false; /// Dynamic fonts are used for populating the popup list

	public string value { get { return mSelectedItemEx; } set { mSelectedItemEx = value; base.value = mSelectedItemEx; } }
	
	bool handleEvents
	{
		get
		{
			UIButtonKeys keys = GetComponent<UIButtonKeys>();
			return (keys == null || !keys.enabled);
		}
		set
		{
			UIButtonKeys keys = GetComponent<UIButtonKeys>();
			if (keys != null) keys.enabled = !value;
		}
	}

	bool isValid { get { return bitmapFont != null || trueTypeFont != null; } }
	int activeFontSize { get { return trueTypeFont != null || bitmapFont == null ? fontSize : bitmapFont.defaultSize; } }
	float activeFontScale { get { return (trueTypeFont != null || bitmapFont == null) ? 1f : (float)fontSize / bitmapFont.defaultSize; } }

	protected void TriggerCallbacks ()
	{
		UIPopupList.current = this;

		if (mLegacyEvent != null) mLegacyEvent(mSelectedItemEx);
        if (EventDelegate.IsValid(onChange))
        {
            EventDelegate.Execute(onChange);
        }
        else if (eventReceiverEx != null && !string.IsNullOrEmpty(functionNameEx))
        {
            eventReceiverEx.SendMessage(functionNameEx, mSelectedItemEx, SendMessageOptions.DontRequireReceiver);
        }

		UIPopupList.current = null;
	}

	void OnEnable ()
	{
		if (EventDelegate.IsValid(onChange))
		{
			eventReceiverEx = null;
			functionNameEx = null;
		}

		if (fontEx != null)
		{
			if (fontEx.isDynamic)
			{
				trueTypeFont = fontEx.dynamicFont;
				fontStyle = fontEx.dynamicFontStyle;
				mUseDynamicFontEx = true;
			}
			else if (bitmapFont == null)
			{
				bitmapFont = fontEx;
				mUseDynamicFontEx = false;
			}
			fontEx = null;
		}

		if (textScaleEx != 0f)
		{
			fontSize = (bitmapFont != null) ? Mathf.RoundToInt(bitmapFont.defaultSize * textScaleEx) : 16;
			textScaleEx = 0f;
		}

		// Automatically upgrade legacy dynamic fonts
		if (trueTypeFont == null && bitmapFont != null && bitmapFont.isDynamic)
		{
			trueTypeFont = bitmapFont.dynamicFont;
			bitmapFont = null;
		}
	}

	/// <summary>
	/// Auto-upgrade.
	/// </summary>
#if UNITY_EDITOR
	void OnValidate ()
	{
		Font ttf = trueTypeFont;
		UIFont fnt = bitmapFont;
		bitmapFont = null;
		trueTypeFont = null;
		if (ttf != null && (fnt == null || !mUseDynamicFontEx))
		{
			bitmapFont = null;
			trueTypeFont = ttf;
			mUseDynamicFontEx = true;
		}
		else if (fnt != null)
		{
			if (fnt.isDynamic)
			{
				trueTypeFont = fnt.dynamicFont;
				fontStyle = fnt.dynamicFontStyle;
				fontSize = fnt.defaultSize;
				mUseDynamicFontEx = true;
			}
			else
			{
				bitmapFont = fnt;
				mUseDynamicFontEx = false;
			}
		}
		else
		{
			trueTypeFont = ttf;
			mUseDynamicFontEx = true;
		}
	}
#endif
	/// <summary>
	/// Initialize the default value on start.
	/// </summary>

	void Start ()
	{
		if (textLabelEx != null)
		{
			EventDelegate.Add(onChange, textLabelEx.SetCurrentSelection);
			textLabelEx = null;
		}

		if (Application.isPlaying)
		{
			if (string.IsNullOrEmpty(mSelectedItemEx))
			{
				if (items.Count > 0) value = items[0];
			}
			else
			{
				string s = mSelectedItemEx;
				mSelectedItemEx = null;
				value = s;
			}
		}
	}

	void OnLocalize () { if (isLocalized) TriggerCallbacks(); }
	

	/// <summary>
	/// Highlight the specified object.
	/// </summary>

	void Highlight (UILabel lbl, bool instant)
	{
		if (mHighlightEx != null)
		{
			TweenPosition tweenPos = lbl.GetComponent<TweenPosition>();
			if (tweenPos != null && tweenPos.enabled) return;
		
			mHighlightedLabelEx = lbl;
			UISpriteData sd = mHighlightEx.GetAtlasSprite();
			if (sd == null) return;
			float pixelSize = atlas.pixelSize;
			float hw = sd.borderLeft * pixelSize;
			float hh = sd.borderTop * pixelSize;
			
			Vector3 pos = lbl.cachedTransform.localPosition + new Vector3(-hw, hh, 1f);

			if (instant || !isAnimated)
			{
				mHighlightEx.cachedTransform.localPosition = pos;
			}
			else
			{
				TweenPosition.Begin(mHighlightEx.gameObject, 0.1f, pos).method = UITweener.Method.EaseOut;
			}
		}
	}

	void OnItemHover (GameObject go, bool isOver)
	{
		if (isOver)
		{
			UILabel lbl = go.GetComponent<UILabel>();
			Highlight(lbl, false);
		}
	}

	/// <summary>
	/// A selection was made. Save the selection and notify the delegate.
	/// </summary>

	void Select (UILabel lbl, bool instant)
	{
		Highlight(lbl, instant);
		
		UIEventListener listener = lbl.gameObject.GetComponent<UIEventListener>();
		value = listener.parameter as string;
		UIPlaySound[] sounds = GetComponents<UIPlaySound>();
		
		for (int i = 0, imax = sounds.Length; i < imax; ++i)
		{
			UIPlaySound snd = sounds[i];
			if (snd.trigger == UIPlaySound.Trigger.OnClick)
				NGUITools.PlaySound(snd.audioClip, snd.volume, 1f);
		}
	}

    void OnItemPressEx(GameObject go, bool isPressed)
    {
        if (!isPressed && UICamera.currentTouch.current != go)
        {
            UICamera.selectedObject = gameObject;
        }
    }

	void OnItemClick (GameObject go)
	{
		Select(go.GetComponent<UILabel>(), true);
        OnSelectEx(false, false);
	}

	void OnKey (KeyCode key)
	{
		if (enabled && NGUITools.GetActive(gameObject) && handleEvents)
		{
			int index = mLabelListEx.IndexOf(mHighlightedLabelEx);

			if (index == -1) index = 0;

			if (key == KeyCode.UpArrow)
			{
				if (index > 0)
				{
					Select(mLabelListEx[--index], false);
				}
			}
			else if (key == KeyCode.DownArrow)
			{
				if (index + 1 < mLabelListEx.Count)
				{
					Select(mLabelListEx[++index], false);
				}
			}
			else if (key == KeyCode.Escape)
			{
				OnSelect(false);
			}
		}
	}

	/// <summary>
	/// The drop-down list item has been selected.
	/// </summary>

	void OnItemSelected (GameObject go, bool isSelected) 
	{
		if (isSelected == false)
		{
			OnSelect(false);
		}
	}

	/// <summary>
	/// Selection event, sent by the drop-down list items.
	/// </summary>

	void OnSelect (bool isSelected) 
	{ 
		OnSelectEx(isSelected, true);
	}

	void OnSelectEx (bool isSelected, bool judgeIfChild) 
	{ 
		if (!isSelected && mChildEx != null)
		{
			if (judgeIfChild && UICamera.currentTouch.pressed != null && mLabelIdx.ContainsKey(UICamera.currentTouch.pressed))
			{
				return;
			}
			mLabelListEx.Clear();
			mLabelIdx.Clear();
            
			handleEvents = false;

			if (isAnimated)
			{
				UIWidget[] widgets = mChildEx.GetComponentsInChildren<UIWidget>();

				for (int i = 0, imax = widgets.Length; i < imax; ++i)
				{
					UIWidget w = widgets[i];
					Color c = w.color;
					c.a = 0f;
					TweenColor.Begin(w.gameObject, animSpeed, c).method = UITweener.Method.EaseOut;
				}

				if (panel != null)
				{
					Color c = mBackgroundEx.color;
					c.a = 0f;
					TweenColor.Begin(mBackgroundEx.gameObject, animSpeed, c).method = UITweener.Method.EaseOut;
					Destroy(mBackgroundEx.gameObject, animSpeed);
				}

				Collider[] cols = mChildEx.GetComponentsInChildren<Collider>();

				for (int i = 0, imax = cols.Length; i < imax; ++i)
					cols[i].enabled = false;
				
				Destroy(mChildEx, animSpeed);
			}
			else
			{
				if (panel != null)
					Destroy(mBackgroundEx.gameObject);

				Destroy(mChildEx);
			}

			mBackgroundEx = null;
			mHighlightEx = null;
			mChildEx = null;
		}
	}

	/// <summary>
	/// Animate the specified widget.
	/// </summary>

	void AnimateColor (UIWidget widget)
	{
		Color c = widget.color;
		widget.color = new Color(c.r, c.g, c.b, 0f);
		TweenColor.Begin(widget.gameObject, animSpeed, c).method = UITweener.Method.EaseOut;
	}

	void AnimatePosition (UIWidget widget, bool placeAbove, float bottom)
	{
		Vector3 pos = widget.cachedTransform.localPosition;
		Vector3 target = placeAbove ? new Vector3(pos.x, bottom, pos.z) : new Vector3(pos.x, 0f, pos.z);

		widget.cachedTransform.localPosition = target;
		
		GameObject go = widget.gameObject;
		TweenPosition.Begin(go, animSpeed, pos).method = UITweener.Method.EaseOut;
	}

	void AnimateScale (UIWidget widget, bool placeAbove, float bottom)
	{
		GameObject go = widget.gameObject;
		Transform t = widget.cachedTransform;

		float scaleY = activeFontSize * activeFontScale + mBgBorderEx * 2f;

		t.localScale = new Vector3(1f, scaleY / widget.height, 1f);
		TweenScale.Begin(go, animSpeed, Vector3.one).method = UITweener.Method.EaseOut;

		if (placeAbove)
		{
			Vector3 pos = t.localPosition;
			t.localPosition = new Vector3(pos.x, pos.y - widget.height + scaleY, pos.z);
			TweenPosition.Begin(go, animSpeed, pos).method = UITweener.Method.EaseOut;
		}
	}

	void Animate (UIWidget widget, bool placeAbove, float bottom)
	{
		AnimateColor(widget);
		AnimatePosition(widget, placeAbove, bottom);
	}

	/// <summary>
	/// Event listener referencing the button.
	/// </summary>

	void OnClick ()
	{
		if (enabled && NGUITools.GetActive(gameObject) && mChildEx == null && atlas != null && isValid && items.Count > 0)
		{
			mLabelListEx.Clear();
            mLabelIdx.Clear();

			if (mPanelEx == null)
			{
				mPanelEx = UIPanel.Find(transform);
				if (mPanelEx == null) return;
			}
			handleEvents = true;
	
			// Calculate the dimensions of the object triggering the popup list so we can position it below it
			Transform myTrans = transform;
			Bounds bounds;
            if (null != panel)
            {
			    bounds = NGUIMath.CalculateRelativeWidgetBounds(myTrans.parent, myTrans);
            }
            else
            {
				bounds = NGUIMath.CalculateRelativeWidgetBounds(myTrans.parent, myTrans);
			}
			// Create the root object for the list
			mChildEx = new GameObject("Drop-down List");
			mChildEx.layer = gameObject.layer;
	
			Transform t = mChildEx.transform;
		    if (null != panel)
		    {
		        t.parent = myTrans.parent;
		        t.localPosition = bounds.min;
		        t.parent = panel;
		    }
			else
            {
                t.parent = myTrans.parent;
                t.localPosition = bounds.min;
            }
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
	
			// Add a sprite for the background
            if (null == panel)
            {
			    mBackgroundEx = NGUITools.AddSprite(mChildEx, atlas, backgroundSprite);
            }
            else
            {
				mBackgroundEx = NGUITools.AddSprite(myTrans.gameObject, atlas, backgroundSprite);
			}
			mBackgroundEx.pivot = UIWidget.Pivot.TopLeft;
			mBackgroundEx.depth = NGUITools.CalculateNextDepth(mPanelEx.gameObject);
			mBackgroundEx.color = backgroundColor;
			Vector4 bgPadding = mBackgroundEx.border;
			mBgBorderEx = bgPadding.y;
            if (null == panel)
            {
                mBackgroundEx.cachedTransform.localPosition = new Vector3(0f, bgPadding.y, 0f);
            }
            else
            {
                mBackgroundEx.cachedTransform.parent = myTrans.parent;
                mBackgroundEx.cachedTransform.localPosition = bounds.min;
                mBackgroundEx.cachedTransform.parent = myTrans;
                mBackgroundEx.cachedTransform.localPosition += new Vector3(0f, bgPadding.y, 0f);
            }
	        
			// Add a sprite used for the selection
			mHighlightEx = NGUITools.AddSprite(mChildEx, atlas, highlightSprite);
			mHighlightEx.pivot = UIWidget.Pivot.TopLeft;
			mHighlightEx.color = highlightColor;
	
			UISpriteData hlsp = mHighlightEx.GetAtlasSprite();
			if (hlsp == null) return;
			float hlspHeight = hlsp.borderTop;
	
			float labelHeight = (bitmapFont != null ? bitmapFont.pixelSize : 1f) * activeFontSize;
	
			float scaleFactor = activeFontScale;
			float itemHeight = labelHeight * scaleFactor;
			float x = 0f;
	
			float bottomY = -padding.y;
	
			int fontSizeTmp = bitmapFont != null ? bitmapFont.defaultSize : fontSize;
	
			List<UILabel> labelListTmp = new List<UILabel>();
			for (int i = 0, imax = items.Count; i < imax; ++i)
			{
				string s = items[i];
	
				// Add a label for each entry
				UILabel lbl = NGUITools.AddWidget<UILabel>(mChildEx);
				lbl.pivot = UIWidget.Pivot.TopLeft;
				lbl.bitmapFont = bitmapFont;
				lbl.trueTypeFont = trueTypeFont;
				lbl.fontSize = fontSizeTmp;
				lbl.fontStyle = fontStyle;
				lbl.text = isLocalized ? Localization.Get(s) : s;
				lbl.color = textColor;
				lbl.cachedTransform.localPosition = new Vector3(bgPadding.x + padding.x, bottomY, -1f);
				lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
				lbl.MakePixelPerfect();
	
				if (panel != null)
				{
					lbl.gameObject.AddComponent<UIDragScrollView>();
				}

				if (scaleFactor != 1f) lbl.cachedTransform.localScale = Vector3.one * scaleFactor;

                labelListTmp.Add(lbl);
	
				bottomY -= itemHeight;
				bottomY -= padding.y;

				// Scale the text to fit the width of the popup list
				x = Mathf.Max(x, lbl.printedSize.x);
	
				// Add an event listener for the selection
				UIEventListener listener = UIEventListener.Get(lbl.gameObject);
				listener.onHover = OnItemHover;
				listener.onPress = OnItemPressEx;
				listener.onSelect = OnItemSelected;
				listener.onClick = OnItemClick;
				listener.parameter = s;
	
				// Move the selection here if this is the right label
				if (mSelectedItemEx == s || (i == 0 && string.IsNullOrEmpty(mSelectedItemEx)))
					Highlight(lbl, true);

				// Add this label to the list
				mLabelListEx.Add(lbl);
                mLabelIdx.Add(lbl.gameObject, lbl);
			}

			x = Mathf.Max(x, bounds.size.x * scaleFactor - (bgPadding.x + padding.x) * 2f);
	
			float cx = x / scaleFactor;
			Vector3 center = new Vector3(cx * 0.5f, -labelHeight * 0.5f, 0f);
			Vector3 boxSize = new Vector3(cx, (itemHeight + padding.y) / scaleFactor, 1f);
	
			// Run through all labels and add colliders
			for (int i = 0, imax = labelListTmp.Count; i < imax; ++i)
			{
				UILabel lbl = labelListTmp[i];
				BoxCollider bc = NGUITools.AddWidgetCollider(lbl.gameObject);
				center.z = bc.center.z;
				bc.center = center;
				bc.size = boxSize;
			}
	
			x += (bgPadding.x + padding.x) * 2f;
			bottomY = bottomY - bgPadding.y;
	
			// Scale the background sprite to envelop the entire set of items

            if (null == panel)
            {
			    mBackgroundEx.width = Mathf.RoundToInt(x);
			    mBackgroundEx.height = Mathf.RoundToInt(-bottomY + bgPadding.y);
            }
            else
            {
                UIPanel replacePanel = panel.GetComponent<UIPanel>();
			    mBackgroundEx.width = (int)replacePanel.GetViewSize().x + (int)replacePanel.clipSoftness.x * 2;
			    mBackgroundEx.height = (int)replacePanel.GetViewSize().y + (int)replacePanel.clipSoftness.y * 2;
            }
	
			// Scale the highlight sprite to envelop a single item
			float fHighLight = 2f * atlas.pixelSize;
			float w = x - (bgPadding.x + padding.x) * 2f + hlsp.borderLeft * fHighLight;
			float h = itemHeight + hlspHeight * fHighLight;
			mHighlightEx.width = Mathf.RoundToInt(w);
			mHighlightEx.height = Mathf.RoundToInt(h);
	
            bool placeAbove = (position == UIPopupList.Position.Above);

			if (position == UIPopupList.Position.Auto)
			{
				UICamera cam = UICamera.FindCameraForLayer(gameObject.layer);

				if (cam != null)
				{
					Vector3 viewPos = cam.cachedCamera.WorldToViewportPoint(myTrans.position);
					placeAbove = (viewPos.y < 0.5f);
				}
			}

			if (isAnimated)
			{
				float bottom = bottomY + itemHeight;
				Animate(mHighlightEx, placeAbove, bottom);

				for (int i = 0, imax = labelListTmp.Count; i < imax; ++i)
					Animate(labelListTmp[i], placeAbove, bottom);

				AnimateColor(mBackgroundEx);
				AnimateScale(mBackgroundEx, placeAbove, bottom);
			}

			if (placeAbove) t.position = myTrans.parent.TransformPoint(new Vector3(bounds.min.x, bounds.max.y - bottomY - bgPadding.y, bounds.min.z));
		}
		else
		{
			OnSelect(false);
		}
	}
}

}
