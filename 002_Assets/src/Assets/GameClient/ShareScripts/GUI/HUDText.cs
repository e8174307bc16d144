/*
 * Shows floating text entries above an object, each rising, fading and scaling along three
 * animation curves timed by real time since startup. Add and AddChatText take an Entry from a
 * per-type pool in mUnused, or build a new label (plus a prefab background in HaveBG mode). They
 * then keep mList sorted by movementStart. Update evaluates the curves, returns finished entries
 * to the pool and stacks the rest vertically. LateUpdate reprojects entries when IsNeedFllowUp is
 * false and resizes backgrounds in HaveBG mode. InitColorText or InitBGText should pick the mode
 * before any entry is created.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple script that fades between HUD text values.
/// </summary>

[AddComponentMenu("NGUI/Examples/HUD Text")]
public class HUDText : MonoBehaviour
{
	public Font font;
	public UIFont uiFont;

	/// <summary>
	/// One pooled piece of floating text with its timing; it is hidden and reused rather than
	/// destroyed.
	/// </summary>
	protected class Entry
	{
		public float time;
		public float stay;
		public float offset;
		public float offsetEx;
		public float val;
		public UILabel label;
		public GameObject backGround;
		/// <summary>
		/// Filled on the first depth or alpha set and never refreshed, so sprites added under the
		/// background later are not touched.
		/// </summary>
		UISprite[] _sprites;
		public int Type;
		public Vector3 WorldPos;
		public string BGSpriteName;
		public int BackGroundDepth
		{
			set{
				if (backGround != null) {
					if(_sprites == null){
						_sprites = backGround.GetComponentsInChildren<UISprite>();
					}
					for (int i = 0; i < _sprites.Length; ++i) {
						_sprites[i].depth = value;
					}
				}
			}
		}
		
		public float BackGroundAlpha {
			set{
				if (backGround != null) {
					if (_sprites == null) {
						_sprites = backGround.GetComponentsInChildren<UISprite> ();
					}
					for (int i = 0; i < _sprites.Length; ++i) {
						_sprites[i].alpha = value;
					}
				}
			}
		}
		/// <summary>
		/// Offset and alpha curves are evaluated from this moment, while scale is evaluated from
		/// time; with time 10 and stay 1.5, movement starts at 11.5.
		/// </summary>
		public float movementStart { get { return time + stay; } }

		/// <summary>
		/// Updates the label first so its width and height match the current text. With a 120x24
		/// label, the background becomes max(200, 150) = 200 wide and 64 high.
		/// </summary>
		public void ReCalculateBgWidget()
		{
			label.Update ();
			if (backGround != null) {
				backGround.GetComponent<UIWidget>().width = Mathf.Max(200,label.width + 30);
				backGround.GetComponent<UIWidget>().height = label.height + 40;
			}
		}

		/// <summary>
		/// Text over 30 characters wraps at a fixed width of 18 font sizes, up to three lines;
		/// fontSize 22 gives width 396.
		/// </summary>
		public void ReCalculateLabelSize()
		{
			if (label.text.Length > 30) {
				label.width = label.fontSize * 18;
				label.overflowMethod = UILabel.Overflow.ResizeHeight;
				label.maxLineCount = 3;
			} else {
				label.overflowMethod = UILabel.Overflow.ResizeFreely;
			}
			label.Update ();
		}
	}
	
	public enum HUDType
	{
		Normal,
		ColorText,
		HaveBG
	}

	public UILabel.Effect effect;
	public HUDType Type;
	/// <summary>
	/// Indexed by type - 1, so type 1 uses the first pair.
	/// </summary>
	Color[] ColorTop;
	Color[] ColorBottom;
	/// <summary>
	/// When false, labels are moved under a "hudchild" sibling and placed by CalculatePos from the
	/// world position captured at creation, instead of moving with this object.
	/// </summary>
	public bool IsNeedFllowUp = true;

	/// <summary>
	/// Animation curves specify the offset (Y), alpha, and scale over time.
	/// </summary>
	public AnimationCurve offsetCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(3f, 40f));
	/// <summary>
	/// Defaults: scale grows over the first 0.25 s after creation, and offset rises 40 units over 3
	/// s after movementStart. Alpha falls from 1 to 0 between 1 s and 3 s.
	/// </summary>
	public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe(1f, 1f), new Keyframe(3f, 0f));
	public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f));
	GameObject _bgPrefab;
	List<Entry> mList = new List<Entry>();
	/// <summary>
	/// Pools keyed by entry type; Delete indexes this directly, relying on Create or
	/// CreateChatEntry having added the key.
	/// </summary>
	Dictionary<int, List<Entry>> mUnused = new Dictionary<int, List<Entry>>();
	/// <summary>
	/// Keys are copied in Awake and used only to find each curve's end time, which decides when
	/// entries are deleted.
	/// </summary>
	Keyframe[] offsets;
	Keyframe[] alphas;
	Keyframe[] scales;
	int counter = 0;
	Vector3 _offset = Vector3.zero;
	
	/// <summary>
	/// Static, so it is shared by every HUDText; only CreateChatEntry draws from it, so later chat
	/// text from any instance gets a higher depth.
	/// </summary>
	public static int CurHudTextDepth = 110;
	int GetNextHudTextDepth(){
		CurHudTextDepth ++;
		return CurHudTextDepth;
	}

	public int FontSize = 22;
	
	static GameObject FixPointObj;
	Camera gameCamera;
	Camera uiCamera;
	/// <summary>
	/// Comparison function
	/// </summary>

	static int Comparison (Entry a, Entry b)
	{
		// Ascending movementStart, so index 0 is the entry that starts moving first.
		if (a.movementStart < b.movementStart) return -1;
		if (a.movementStart > b.movementStart) return 1;
		return 0;
	}

	public bool isVisible { get { return mList.Count != 0; } }
	public bool HasBgPrefab{
		get{
			return _bgPrefab != null;
		}
	}

	/// <summary>
	/// If the arrays differ in length, only the effect is stored and the mode stays unchanged.
	/// </summary>
	public void InitColorText(Color[] tops,Color[] bottoms,UILabel.Effect effect){
		this.effect = effect;
		if (tops.Length != bottoms.Length) {
			return;
		}
		mUnused.Add(0, new List<Entry>());
		ColorTop = tops;
		ColorBottom = bottoms;
		Type = HUDType.ColorText;
	}
	/// <summary>
	/// A null prefab leaves the mode unchanged.
	/// </summary>
	public void InitBGText(GameObject prefab){
		_bgPrefab = prefab;
		if(_bgPrefab != null)Type = HUDType.HaveBG;
	}

	/// <summary>
	/// Reuses the last pooled entry of this type, or builds a new label; the caller sets stay, text
	/// and color afterwards.
	/// </summary>
	Entry Create (int type)
	{
		if (!mUnused.ContainsKey(type)) {
			mUnused.Add(type, new List<Entry>());
		}
		if (mUnused[type].Count > 0)
		{
			Entry ent = mUnused[type][mUnused[type].Count - 1];
				mUnused[type].RemoveAt(mUnused[type].Count - 1);
			ent.time = Time.realtimeSinceStartup;
			if(Type == HUDType.HaveBG)
            {
				// The background takes its depth before the label does, so the label draws above
				// it.
				ent.BackGroundDepth = NGUITools.CalculateNextDepth(gameObject);
                NGUITools.SetActive(ent.backGround, true);
            }
			ent.label.depth = NGUITools.CalculateNextDepth(gameObject);
			NGUITools.SetActive(ent.label.gameObject,true);
			if(!IsNeedFllowUp)
			{
				UIFollowTarget follow = transform.GetComponent<UIFollowTarget>();
				if(follow!=null&& follow.target != null)
				{
					ent.WorldPos = follow.target.transform.position;
					CalculatePos(ent);
				}
			}
			// Resets the offset left over from the entry's last use; Delete resets offsetEx.
			ent.offset = 0f;
			mList.Add(ent);
			return ent;
		}
		Entry e = new Entry();
		e.time = Time.realtimeSinceStartup;
		e.Type = type;
		if (Type == HUDType.HaveBG)
        {
            e.backGround = NGUITools.AddChild(gameObject,_bgPrefab);
            e.backGround.SetActive(true);
            e.backGround.name = string.Format("{0}_bg", counter.ToString());
            e.backGround.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Bottom;
        }
		e.label = NGUITools.AddWidget<UILabel>(gameObject);
		e.label.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Bottom;
		// Without a follow target, the whole component switches to IsNeedFllowUp mode and the
		// label stays under this object.
		if (!IsNeedFllowUp) {
			GameObject GO = NGUITools.AddChild(transform.parent.gameObject);
			GO.name = "hudchild";
			UIFollowTarget follow = transform.GetComponent<UIFollowTarget> ();
			if (follow != null && follow.target != null) {
				e.WorldPos = follow.target.transform.position;
				e.label.transform.parent = GO.transform;
				CalculatePos(e);
			}else {
				IsNeedFllowUp = true;
			}
			
		}
		e.label.name = counter.ToString ();
		e.label.effectStyle = effect;
		e.label.font = uiFont;
		e.label.trueTypeFont = font;
		// The gradient applies only to nonzero types in ColorText mode; type 2 uses ColorTop[1]
		// and ColorBottom[1].
		if (e.Type != 0 && Type == HUDType.ColorText) {
			e.label.applyGradient = true;
			e.label.gradientTop = ColorTop[type - 1];
			e.label.gradientBottom = ColorBottom[type - 1];
		}
		e.label.overflowMethod = UILabel.Overflow.ResizeFreely;
		e.label.fontSize = FontSize;
		// Starts tiny; Update overwrites the scale from scaleCurve every frame.
		e.label.cachedTransform.localScale = new Vector3 (0.01f, 0.01f, 0.01f);
		mList.Add (e);
		// The counter only names the created objects.
		++counter;
		return e;
	}

	/// <summary>
	/// Same as Create, but depths come from the shared static counter, and a reused background
	/// takes the prefab's current sprite name.
	/// </summary>
	Entry CreateChatEntry (int type)
	{
		if (!mUnused.ContainsKey(type)) {
			mUnused.Add(type, new List<Entry>());
		}
		if (mUnused[type].Count > 0)
		{
			Entry ent = mUnused[type][mUnused[type].Count - 1];
			mUnused[type].RemoveAt(mUnused[type].Count - 1);
				ent.time = Time.realtimeSinceStartup;
			if(Type == HUDType.HaveBG)
			{
				NGUITools.SetActive(ent.backGround, true);
				ent.backGround.GetComponent<UIWidget>().depth = GetNextHudTextDepth();
				// The prefab's sprite may have changed since this entry was built, so the current
				// name is copied across.
				if(ent.BGSpriteName != _bgPrefab.GetComponent<UISprite>().spriteName)
				{
					ent.BGSpriteName = _bgPrefab.GetComponent<UISprite>().spriteName;
					ent.backGround.GetComponent<UISprite>().spriteName = ent.BGSpriteName;
				}
			}
			else
			{
				NGUITools.SetActive(ent.backGround, false);
			}
			ent.label.depth = GetNextHudTextDepth();
			NGUITools.SetActive(ent.label.gameObject,true);
			if(!IsNeedFllowUp)
			{
				UIFollowTarget follow = transform.GetComponent<UIFollowTarget>();
				if(follow != null && follow.target != null)
				{
					ent.WorldPos = follow.target.transform.position;
					CalculatePos(ent);
				}
			}
			ent.offset = 0f;
			mList.Add(ent);
			return ent;
		}
		Entry e = new Entry();
		e.time = Time.realtimeSinceStartup;
		e.Type = type;
		if (Type == HUDType.HaveBG)
		{
			e.backGround = NGUITools.AddChild(gameObject,_bgPrefab);
			e.BGSpriteName = _bgPrefab.GetComponent<UISprite>().spriteName;
			e.backGround.SetActive(true);
			e.backGround.name = string.Format("{0}_bg", counter.ToString());
			e.backGround.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Bottom;
			e.backGround.GetComponent<UIWidget>().depth = GetNextHudTextDepth();
		}
		e.label = NGUITools.AddWidget<UILabel>(gameObject);
		e.label.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Bottom;
		if (!IsNeedFllowUp) {
			GameObject GO = NGUITools.AddChild(transform.parent.gameObject);
			GO.name = "hudchild";
			UIFollowTarget follow = transform.GetComponent<UIFollowTarget> ();
			if (follow != null && follow.target != null) {
				e.WorldPos = follow.target.transform.position;
				e.label.transform.parent = GO.transform;
				CalculatePos(e);
			}else {
				IsNeedFllowUp = true;
			}
			
		}
		e.label.name = counter.ToString ();
		e.label.effectStyle = effect;
		e.label.font = uiFont;
		e.label.trueTypeFont = font;
		if (e.Type != 0 && Type == HUDType.ColorText) {
			e.label.applyGradient = true;
			e.label.gradientTop = ColorTop[type - 1];
			e.label.gradientBottom = ColorBottom[type - 1];
		}
		e.label.overflowMethod = UILabel.Overflow.ResizeFreely;
		e.label.fontSize = FontSize;
		e.label.cachedTransform.localScale = new Vector3 (0.01f, 0.01f, 0.01f);
		// Set after the background's depth, so the label draws above it.
		e.label.GetComponent<UIWidget>().depth = GetNextHudTextDepth();
		mList.Add (e);
		++counter;
		return e;
	}
	/// <summary>
	/// Delete the specified entry.
	/// </summary>
	void Delete (Entry ent)
	{
		// The entry goes back to its type's pool and its objects are only deactivated, ready for
		// reuse.
		mList.Remove(ent);
		mUnused[ent.Type].Add(ent);
		NGUITools.SetActive(ent.label.gameObject, false);
		if(Type == HUDType.HaveBG){
			NGUITools.SetActive(ent.backGround,false);
		}
		ent.offsetEx = 0f;
	}

	/// <summary>
	/// Add a new entry.
	/// </summary>
	public void Add (object obj, Color c, float stayDuration, int type = 0)
	{
		// A disabled component drops new text.
		if (!enabled) return;
		
		bool isEntryNumber = false;
		float val = 0f;
		
		// Only boxed float or int count as numbers; any other type, such as double, is shown
		// through ToString.
		if (obj is float) {
			isEntryNumber = true;
			val = (float)obj;
		}
		else if (obj is int) {
			isEntryNumber = true;
			val = (int)obj;
		}
		
		bool hasVal = false;
		
		if (isEntryNumber) {
			hasVal = (val != 0);
		}
		
		// Numeric zero is not shown at all.
		if (isEntryNumber && !hasVal)
		{ //not entry number to show hurt
			return;
		}
		
		Entry ent = Create (type);
		ent.stay = stayDuration;
		// Color is applied only for type 0; other types keep the color the label had before.
		if (type == 0)
			ent.label.color = c;
		ent.val = val;
		if(isEntryNumber){
			// Positive values get a "+" prefix: 12.6 shows "+13", and -4.2 shows "-4".
			ent.label.text = val < 0f ? Mathf.RoundToInt(ent.val).ToString() : "+" + Mathf.RoundToInt(ent.val);
		}else{
			ent.label.text = obj.ToString ();
		}
		
		// Update's stacking pass depends on this order.
		mList.Sort(Comparison);
	}

	/// <summary>
	/// Add a new entry.
	/// </summary>
	public void AddChatText (object obj, Color c, float stayDuration, int type = 0)
	{
		// Shows obj as text only and applies the wrapping rule, so long messages wrap to at most
		// three lines.
		if (!enabled) return;
		
		bool isEntryNumber = false;
		float val = 0f;

		Entry ent = CreateChatEntry(type);
		ent.stay = stayDuration;
		if (type == 0)
			ent.label.color = c;
		ent.val = val;
		if(isEntryNumber){
			ent.label.text = val < 0f ? Mathf.RoundToInt(ent.val).ToString() : "+" + Mathf.RoundToInt(ent.val);
		}else{
			ent.label.text = obj.ToString ();
		}
		ent.ReCalculateLabelSize ();
		mList.Sort(Comparison);
	}


	/// <summary>
	/// Clean up, removing all items and garbage.
	/// </summary>

	void OnDisable ()
	{
		// Walks backward because Delete removes from mList.
		int index = mList.Count;
		
		while (index > 0)
		{
			Entry e = mList[--index];
			Delete(e);
		}
	}
	/// <summary>
	/// Set Bg Item LocalPositionOffset
	/// </summary>
	float BgOffSet = -18f;
	/// <summary>
	/// Vertical offset of each background from its label, -18 by default.
	/// </summary>
	public void SetBgOffset(float off){
		BgOffSet = off;
	}

	void Awake ()
	{
		offsets = offsetCurve.keys;
		alphas = alphaCurve.keys;
		scales = scaleCurve.keys;
		gameCamera = Camera.main;
		// These two cameras are used only by CalculatePos.
		uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	/// <summary>
	/// Update and remove finished events.
	/// </summary>

	void Update ()
	{
		float rt = Time.realtimeSinceStartup;
		
		// If any curve has no keys, entries stop animating and are never removed.
		if (offsets.Length < 1 || alphas.Length < 1 || scales.Length < 1)
			return;
		
		float offsetEnd = offsets[offsets.Length - 1].time;
		float alphaEnd = alphas[alphas.Length - 1].time;
		float scaleEnd = scales[scales.Length - 1].time;
		// With the default curves, totalEnd is 3, so an entry with stay 1 is deleted about 4 s
		// after creation.
		float totalEnd = Mathf.Max(scaleEnd, Mathf.Max(offsetEnd, alphaEnd));
		
		int index = mList.Count;
		
		// Walks backward so that Delete can remove entries during the loop.
		while (index > 0)
		{
			Entry ent = mList[--index];
			float elapsed = rt - ent.movementStart;
			ent.offset = offsetCurve.Evaluate(elapsed);
			ent.label.alpha = alphaCurve.Evaluate(elapsed);
			if(ent.backGround != null){
				ent.BackGroundAlpha = ent.label.alpha;
			}
			float s = scaleCurve.Evaluate(rt - ent.time);
			// Keeps the scale from reaching zero.
			if (s < 0.001f) s = 0.001f;
			ent.label.cachedTransform.localScale = new Vector3(s, s, s);
			if(ent.backGround != null){
				ent.backGround.transform.localScale = ent.label.cachedTransform.localScale;
			}
			if (elapsed > totalEnd)
			{
				Delete(ent);
			}
			else
			{
				ent.label.enabled = true;
			}
		}

		float ypos = 0f;
		
		index = mList.Count;
		// Runs from the newest entry to the oldest, so each older entry sits at or above the ones
		// placed before it.
		while (index > 0)
		{
			Entry ent = mList[--index];
			// With two entries at offsets 30 (newer) and 10 (older), the newer goes to 30 and the
			// older to max(31, 10) = 31.
			ypos = Mathf.Max(ypos, ent.offset);
			ent.label.cachedTransform.localPosition = new Vector3(0f, ypos + ent.offsetEx, 0f);
			if(ent.backGround != null){
				ent.backGround.transform.localPosition = ent.label.cachedTransform.localPosition + new Vector3(0f,BgOffSet,0f);
			}
			// Adds the rounded label scale, about one unit once grown, as spacing.
			ypos += Mathf.Round(ent.label.cachedTransform.localScale.y);
		}
	}
	
	void LateUpdate ()
	{
		// Entries in this mode are reprojected every frame so their labels track their captured
		// world positions.
		if (!IsNeedFllowUp) {
			int index = mList.Count;
			while (index > 0) {
				Entry ent = mList [--index];
				CalculatePos (ent);
			}
		}
		for(int i = 0; i<mList.Count ;i++)
		{
			Entry ent = mList[i];
			if(Type == HUDType.HaveBG)
            {
				ent.ReCalculateBgWidget();
            }
		}
	}
	/// <summary>
	/// Moves the label's parent to the UI-camera point matching the world position, floors x and y,
	/// and zeroes z. Outside the view or behind a perspective camera, it deactivates the label and
	/// background instead.
	/// </summary>
	void CalculatePos(Entry en)
	{
		Vector3 viewPos = gameCamera.WorldToViewportPoint (en.WorldPos);
		bool isVisible = (gameCamera.orthographic || viewPos.z > 0f) && (viewPos.x > 0f) && (viewPos.x < 1f) && (viewPos.y > 0f) && (viewPos.y < 1f);
		if (isVisible) {
			Transform t = en.label.transform.parent;
			if (isVisible) {
				t.position = uiCamera.ViewportToWorldPoint (viewPos);
				viewPos = t.localPosition;
				viewPos.x = Mathf.FloorToInt(viewPos.x);
				viewPos.y = Mathf.FloorToInt(viewPos.y);
				viewPos.z = 0f;
				t.localPosition = viewPos;
			}
		} else {
			NGUITools.SetActive(en.label.gameObject,false);
			if(Type == HUDType.HaveBG)
			{
				NGUITools.SetActive(en.backGround.gameObject,false);
			}
		}

	}
}
