/*
 * Builds small NGUI scenes in code and steps the engine loop to check several widgets: the popup
 * list and language selection, floating HUD text, widgets that follow world targets, the page-turn
 * geometry of a book texture, string-ID labels and hypertext links. UI() makes the root and
 * camera, and Add puts a named child with one component under a parent. Frames advances fixed 1/30
 * s steps, so animation timings are repeatable. Near compares positions within 0.01.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Pal.Tests
{
	// Small NGUI scenes: a UI root (layer 5, 720 pixels high) with its orthographic UI camera, widgets built under it.
	public class DisplayWidgetTests : EngineTest
	{
		const int UILayer = 5;

		static GameObject UI()
		{
			var root = new GameObject("UI Root") { layer = UILayer };
			root.AddComponent<UIRoot>();
			root.AddComponent<UIPanel>();
			Camera cam = Add<Camera>(root, "Camera");
			cam.orthographic = true;
			cam.orthographicSize = 1f;
			// The mask is 1 << 5 = 32, so the UI camera draws only objects on the UI layer.
			cam.cullingMask = 1 << UILayer;
			cam.gameObject.AddComponent<UICamera>();
			return root;
		}

		static T Add<T>(GameObject parent, string name) where T : Component
		{
			// NGUITools.AddChild makes the new object a child of parent, so every widget ends up
			// under the UI root.
			GameObject go = NGUITools.AddChild(parent);
			go.name = name;
			return go.AddComponent<T>();
		}

		// Frames of 1/30 s of game time.
		static void Frames(int n)
		{
			// captureFramerate makes each frame advance game time by exactly 1/30 s, however long
			// it really takes. The finally block puts real time back even when a frame throws, so
			// later cases are not slowed.
			Time.captureFramerate = 30;
			try { EngineLoop.RunUntil(() => false, n); }
			finally { Time.captureFramerate = 0; }
		}

		static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual); }

		// ---- UIPopupListEx, LanguageSelection ----

		static UIPopupListEx Popup(GameObject parent, params string[] items)
		{
			var atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
			// The atlas holds exactly the two sprites the popup names below: "bg" for the list
			// background and "hl" for the highlight.
			atlas.spriteList.Add(new UISpriteData { name = "bg", width = 32, height = 32, borderLeft = 4, borderRight = 4, borderTop = 4, borderBottom = 4 });
			atlas.spriteList.Add(new UISpriteData { name = "hl", width = 16, height = 16, borderLeft = 2, borderRight = 2, borderTop = 2, borderBottom = 2 });
			// The popup sits on an object that also has a UILabel, which acts as its button label.
			UIPopupListEx popup = Add<UILabel>(parent, "Popup").gameObject.AddComponent<UIPopupListEx>();
			popup.atlas = atlas;
			popup.bitmapFont = new GameObject("Font").AddComponent<UIFont>();
			popup.backgroundSprite = "bg";
			popup.highlightSprite = "hl";
			popup.items.AddRange(items);
			return popup;
		}

		// Presses and clicks the list, lets the opening animation end, returns the drop-down's item labels.
		static UILabel[] Open(UIPopupListEx popup, Transform under)
		{
			// The popup acts on the click only while its own object is the pressed touch, so this
			// is set before OnClick.
			UICamera.currentTouch.pressed = popup.gameObject;
			popup.gameObject.SendMessage("OnClick");
			// Six frames are 0.2 s of game time, which is enough for the opening animation to
			// finish before the items are read.
			Frames(6);
			return under.Find("Drop-down List").GetComponentsInChildren<UILabel>();
		}

		static void Key(UIPopupListEx popup, KeyCode key) { popup.gameObject.SendMessage("OnKey", key); }

		[Fact]
		public void PopupListSelectsTheFirstItemAndAClickedItemOfItsDropDownBecomesTheValue()
		{
			GameObject ui = UI();
			UIPopupListEx popup = Popup(ui, "Sword", "Shield", "Bow");
			var changes = new List<string>();
			EventDelegate.Add(popup.onChange, () => changes.Add(UIPopupList.current.value));
			// One step runs the popup's start, which selects the first item and fires onChange
			// once. That is why "Sword" is the first entry in changes.
			EngineLoop.Step();
			Assert.Equal("Sword", popup.value);

			UILabel[] items = Open(popup, ui.transform);
			Assert.Equal(new[] { "Sword", "Shield", "Bow" }, items.Select(l => l.text));
			// The items run downward in order, and the first one lies below the button, the
			// default placement.
			Assert.True(items[0].transform.position.y > items[1].transform.position.y && items[1].transform.position.y > items[2].transform.position.y);
			Assert.True(items[0].transform.position.y < popup.transform.position.y);

			items[2].gameObject.SendMessage("OnClick");
			Assert.Equal("Bow", popup.value);
			Assert.Equal(new[] { "Sword", "Bow" }, changes);
			Frames(6);
			// After another 0.2 s the closing animation is over and the list object is destroyed.
			Assert.Null(ui.transform.Find("Drop-down List"));
			Assert.False(Logged("Exception"));
		}

		[Fact]
		public void PopupListKeysStopAtTheEndsOfItsDropDownUnderAPanelAndEscapeClosesIt()
		{
			GameObject ui = UI();
			UIPanel scroll = Add<UIPanel>(ui, "Scroll");
			scroll.clipping = UIDrawCall.Clipping.SoftClip;
			scroll.baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
			scroll.clipSoftness = new Vector2(4f, 4f);
			UIPopupListEx popup = Popup(ui, "Sword", "Shield", "Bow");
			// With panel set, the drop-down is built under the clipping panel instead of the root,
			// so Open looks there.
			popup.panel = scroll.transform;
			int changes = 0;
			EventDelegate.Add(popup.onChange, () => changes++);
			EngineLoop.Step();
			Open(popup, scroll.transform);
			UISprite background = popup.GetComponentInChildren<UISprite>();
			// The background fills the clip region plus the softness on both sides: 300 + 2 × 4 =
			// 308 wide and 200 + 2 × 4 = 208 high.
			Assert.Equal((308, 208), (background.width, background.height));

			Key(popup, KeyCode.UpArrow);
			// UpArrow on the first item keeps it selected, and changes is still 1, from the
			// initial selection only.
			Assert.Equal(("Sword", 1), (popup.value, changes));
			var seen = new List<string>();
			for (int i = 0; i < 3; i++) { Key(popup, KeyCode.DownArrow); seen.Add(popup.value); }
			Assert.Equal(new[] { "Shield", "Bow", "Bow" }, seen);
			// Three presses of DownArrow give Shield, Bow and Bow, but only two moves happened. So
			// the count goes from 1 to 3, and a key that stays on the last item fires nothing.
			Assert.Equal(3, changes);
			Key(popup, KeyCode.UpArrow);
			Assert.Equal("Shield", popup.value);

			// The pressed touch is cleared so that Escape closes the list instead of acting on a
			// press.
			UICamera.currentTouch.pressed = null;
			Key(popup, KeyCode.Escape);
			Frames(6);
			Assert.Null(scroll.transform.Find("Drop-down List"));
			Assert.Equal(0, popup.transform.childCount);
			Assert.Equal("Shield", popup.value);

			// Placed above the button, the list's lowest item is over it, wherever the panel stands.
			scroll.transform.localPosition = new Vector3(0f, -300f, 0f);
			popup.position = UIPopupList.Position.Above;
			Assert.True(Open(popup, scroll.transform)[2].transform.position.y > popup.transform.position.y);
		}

		[Fact]
		public void LanguageSelectionListsTheLanguagesOfTheLocalizationAndChoosingOneSwitchesIt()
		{
			// The language is set before the component starts so that its selected value can be
			// checked. The finally block puts the default back for the other cases.
			Localization.language = "TradChinese";
			try
			{
				GameObject ui = UI();
				UIPopupListEx popup = Popup(ui);
				popup.gameObject.AddComponent<LanguageSelection>();
				EngineLoop.Step();
				Assert.Equal(Enum.GetNames(typeof(LanguageType)), popup.items);
				Assert.Equal("TradChinese", ((UIPopupList)popup).value);

				// The third LanguageType name is expected to be Korean, so clicking item 2 must
				// switch the localization to it.
				Open(popup, ui.transform)[2].gameObject.SendMessage("OnClick");
				Assert.Equal("Korean", Localization.language);
			}
			finally { Localization.language = LanguageType.SimpleChinese.ToString(); }
		}

		// ---- HUDText ----

		// Curves of 0.25 s with the same shape: offset 30 * k, alpha 1 - k, scale k.
		static HUDText Hud(GameObject parent)
		{
			// Unity runs Awake only once the object is active, so the HUDText is added while
			// inactive. Its start-up then sees the curves set below, not the defaults.
			GameObject go = NGUITools.AddChild(parent);
			go.SetActive(false);
			HUDText hud = go.AddComponent<HUDText>();
			hud.offsetCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 30f));
			hud.alphaCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.25f, 0f));
			hud.scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f));
			go.SetActive(true);
			return hud;
		}

		static UILabel[] Labels(HUDText hud, bool all = false) { return hud.GetComponentsInChildren<UILabel>(all); }

		[Fact]
		public void HudTextShowsSignedNumbersAndTextThatRiseFadeAndGrowThenArePutAway()
		{
			HUDText hud = Hud(UI());
			hud.Add(-25, Color.red, 0f);
			hud.Add(10, Color.green, 0f);
			// Adding zero shows nothing, so four adds give three labels. Positive numbers get a
			// "+" sign: 10 becomes "+10".
			hud.Add(0, Color.green, 0f);
			hud.Add("Miss", Color.white, 0f);
			Assert.Equal(new[] { "-25", "+10", "Miss" }, Labels(hud).Select(l => l.text));
			Assert.Equal(Color.red, Labels(hud)[0].color);

			UILabel miss = Labels(hud)[2];
			EngineLoop.RunUntil(() => miss.alpha < 0.7f, 10000);
			Assert.InRange(miss.alpha, 0f, 0.7f);
			// With k = 1 - alpha, the offset is 30k and the scale is k. For example, alpha 0.6
			// gives y = 12 and a scale of 0.4.
			Assert.Equal(30f * (1f - miss.alpha), miss.transform.localPosition.y, 2);
			Assert.Equal(1f - miss.alpha, miss.transform.localScale.x, 3);

			EngineLoop.RunUntil(() => !hud.isVisible, 10000);
			Assert.Empty(Labels(hud));
			// Finished entries are deactivated rather than destroyed: none is active, but all
			// three are still children.
			Assert.Equal(3, Labels(hud, true).Length);
		}

		[Fact]
		public void HudTextReusesAPutAwayEntryForTheNextAdd()
		{
			HUDText hud = Hud(UI());
			hud.Add(-25, Color.red, 0f);
			UILabel first = Labels(hud)[0];
			EngineLoop.RunUntil(() => !hud.isVisible, 10000);
			Assert.False(first.gameObject.activeSelf);

			hud.Add(7, new Color(0f, 1f, 1f), 0f);
			EngineLoop.Step();
			// With inactive labels included there is still just one label, so the new entry reused
			// the put-away one instead of making another.
			Assert.Same(first, Assert.Single(Labels(hud, true)));
			Assert.True(first.gameObject.activeSelf);
			Assert.Equal("+7", first.text);
			Assert.Equal((0f, 1f, 1f), (first.color.r, first.color.g, first.color.b));
			// After one step its animation has restarted from the beginning: alpha is still above
			// 0.5, and the offset is below 15, half of 30.
			Assert.True(first.alpha > 0.5f && first.transform.localPosition.y < 15f);
		}

		[Fact]
		public void HudTextBackgroundsFitTheirLabelsAndChatTextWraps()
		{
			GameObject ui = UI();
			HUDText hud = Hud(ui);
			UISprite bubble = Add<UISprite>(ui, "Bubble");
			bubble.spriteName = "bubble";
			// The bubble is an inactive template that InitBGText takes as the model for each
			// background.
			bubble.gameObject.SetActive(false);
			hud.InitBGText(bubble.gameObject);
			hud.Add("Miss", Color.white, 1f);
			hud.AddChatText("The caravan leaves at dawn, bring your sword and shield", Color.white, 1f);
			EngineLoop.Step();

			UILabel[] labels = Labels(hud);
			UISprite[] backgrounds = hud.GetComponentsInChildren<UISprite>();
			Assert.Equal(new[] { "bubble", "bubble" }, backgrounds.Select(s => s.spriteName));
			// "Miss" gets a 200-pixel-wide background, 22 + 40 = 62 high. The chat line wraps at
			// 22 × 18 = 396 pixels into two 22-pixel lines, and its background adds 30 and 40: 426
			// by 84.
			Assert.Equal((200, 22 + 40), (backgrounds[0].width, backgrounds[0].height));
			Assert.Equal((22 * 18, 2 * 22), (labels[1].width, labels[1].height));
			Assert.Equal((22 * 18 + 30, 2 * 22 + 40), (backgrounds[1].width, backgrounds[1].height));
			// Each background sits 18 pixels below its label's position.
			Near(labels[1].transform.localPosition + new Vector3(0f, -18f, 0f), backgrounds[1].transform.localPosition);
		}

		// ---- UIFollowTarget, UIWidgetDepthData ----

		// A perspective game camera at the origin looking along +z with a 90 degree view: at 10 units ahead, 5 up is a quarter of the view.
		static void GameCamera()
		{
			// The MainCamera tag makes this the camera that Camera.main returns. It stays at the
			// origin, looking along +z.
			var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			// With a 90 degree vertical view, the half-height at distance d is d × tan 45° = d. So
			// (0, 5, 10) is halfway up from the centre, and in a 720-pixel-high UI that is 360 ×
			// 0.5 = 180 pixels.
			cam.fieldOfView = 90f;
		}

		static UIFollowTarget Follower(GameObject ui, string name, Vector3 target)
		{
			UIFollowTarget f = Add<UIFollowTarget>(ui, name);
			f.target = new GameObject(name + " Target").transform;
			f.target.position = target;
			// Every follower's sprite starts at depth 3, the value it falls back to when not
			// raised.
			Add<UISprite>(f.gameObject, "HP").depth = 3;
			return f;
		}

		/// <summary>
		/// A follower hides by deactivating its child, not itself, so visibility is read from child
		/// 0.
		/// </summary>
		static bool Shown(UIFollowTarget f) { return f.transform.GetChild(0).gameObject.activeSelf; }

		static int Depth(UIFollowTarget f) { return f.GetComponentInChildren<UISprite>(true).depth; }

		[Fact]
		public void FollowersSitOverTheirTargetsAndTheNearerIsDrawnAbove()
		{
			GameObject ui = UI();
			GameCamera();
			UIFollowTarget near = Follower(ui, "Near", new Vector3(0f, 5f, 10f));
			UIFollowTarget far = Follower(ui, "Far", new Vector3(-20f, 0f, 20f));
			UISprite back = Add<UISprite>(near.gameObject, "Back");
			// A follower with no target logs an error and disables itself, as the last two asserts
			// check.
			UIFollowTarget lost = Add<UIFollowTarget>(ui, "Lost");
			Frames(3);

			Near(new Vector3(0f, 180f, 0f), near.transform.localPosition);
			// x / z = -20 / 20 is a full half-height to the left, so -360 pixels. The height sets
			// the scale, so the screen width does not change this.
			Near(new Vector3(-360f, 0f, 0f), far.transform.localPosition);
			Assert.True(Shown(near) && Shown(far));
			// The nearer follower is raised from 3 to 7, and its extra "Back" sprite also ends up
			// above the far one.
			Assert.Equal((7, 3), (Depth(near), Depth(far)));
			Assert.True(back.depth > Depth(far));
			Assert.True(Logged("Expected to have 'target' set to a valid transform Lost"));
			Assert.False(lost.enabled);
		}

		[Fact]
		public void AFollowerWhoseTargetLeavesTheScreenHidesAndGivesBackItsDepth()
		{
			GameObject ui = UI();
			GameCamera();
			UIFollowTarget near = Follower(ui, "Near", new Vector3(0f, 5f, 10f));
			UIFollowTarget far = Follower(ui, "Far", new Vector3(-20f, 0f, 20f));
			Frames(3);

			// At z = -20 the target is behind the camera, so the far follower hides. With no
			// visible rival, the near one falls back to depth 3.
			far.target.position = new Vector3(0f, 0f, -20f);
			Frames(2);
			Assert.False(Shown(far));
			Assert.True(Shown(near));
			Assert.Equal((3, 3), (Depth(near), Depth(far)));

			// At distance 10 the view ends 10 units up, so y = 15 is off screen, and y = -5 comes
			// back at -180.
			near.target.position = new Vector3(0f, 15f, 10f);
			Frames(2);
			Assert.False(Shown(near));
			near.target.position = new Vector3(0f, -5f, 10f);
			Frames(2);
			Assert.True(Shown(near));
			Near(new Vector3(0f, -180f, 0f), near.transform.localPosition);

			// Back on the screen less than a unit (squared) farther than the other, the far one is still drawn below.
			far.target.position = new Vector3(0f, -5f, 10.02f);
			// The squared distances are 25 + 100 = 125 and 25 + 10.02² ≈ 125.40, which is less
			// than a unit apart.
			Frames(2);
			Assert.Equal((7, 3), (Depth(near), Depth(far)));
		}

		// ---- UIBookTexture ----

		static void Near(Vector3[] expected, UIGeometry g)
		{
			Assert.Equal(expected.Length, g.verts.size);
			for (int i = 0; i < expected.Length; i++) Near(expected[i], g.verts[i]);
		}

		[Fact]
		public void BookTextureTurnsItsCornerMirrorsTheFoldWhenInvertedAndCastsItsShadow()
		{
			UIBookTexture page = Add<UIBookTexture>(UI(), "Page");
			page.width = 200;
			page.height = 100;
			page.uvRect = new Rect(0.5f, 0f, 0.5f, 1f);
			// The colour (1, 0.5, 0, 0.5) becomes Color32 (255, 128, 0, 128), since 0.5 × 255 =
			// 127.5 rounds to 128.
			page.color = new Color(1f, 0.5f, 0f, 0.5f);
			UIGeometry g = page.geometry;
			// This maps the 200 by 100 page, centred on its position, into the right half of the
			// texture given by uvRect. For example, x = -100 gives u = 0.5, x = 100 gives u = 1,
			// and y = -50..50 gives v = 0..1.
			Func<Vector3, Vector2> pageUV = p => new Vector2(0.5f + 0.5f * (p.x + 100f) / 200f, (p.y + 50f) / 100f);
			Action<Func<Vector3, Vector2>> uvsAre = uv => { for (int i = 0; i < g.verts.size; i++) Near(uv(g.verts[i]), g.uvs[i]); };
			EngineLoop.Step();
			Near(new[] { new Vector3(-100f, 50f), new Vector3(100f, 50f), new Vector3(100f, -50f), new Vector3(-100f, -50f) }, g);
			uvsAre(pageUV);

			// Pulled 50 pixels from the top right corner: the fold runs from the top edge to the right edge.
			Vector3 corner = new Vector3(100f, 50f), foldTop = new Vector3(100f - 250f / 3f, 50f), foldRight = new Vector3(100f, -12.5f);
			Vector3 left = new Vector3(-100f, -12.5f);
			page.fingerAmount = new Vector3(-30f, -40f, 0f);
			EngineLoop.Step();
			// What is left of the page is cut into two quads, and "left" is their shared point on
			// the left edge at the fold's height on the right edge.
			Near(new[] { left, new Vector3(-100f, 50f), foldTop, foldRight, new Vector3(-100f, -50f), left, foldRight, new Vector3(100f, -50f) }, g);
			uvsAre(pageUV);
			Assert.Equal(8, g.cols.size);
			for (int i = 0; i < g.cols.size; i++) Assert.Equal(new Color32(255, 128, 0, 128), g.cols[i]);

			// The turned flap: the corner mirrored across the fold, showing the page's back (u mirrored within uvRect).
			page.invert = true;
			EngineLoop.Step();
			Vector3 tip = new Vector3(40f, -30f);
			Near(new[] { tip, foldTop, foldRight, tip }, g);
			// Dot zero means tip - corner is perpendicular to the fold, and cross zero means their
			// midpoint lies on it. Together they make the tip a true mirror of the corner.
			Assert.Equal(0f, Vector3.Dot(tip - corner, foldRight - foldTop), 2);
			Assert.Equal(0f, Vector3.Cross((tip + corner) * 0.5f - foldTop, foldRight - foldTop).z, 2);
			// The tip takes the corner's UV, then u is mirrored within 0.5..1 by 1.5 - u. For
			// example, u = 1 becomes 0.5.
			uvsAre(p => { Vector2 uv = pageUV(Vector3.Distance(p, tip) < 0.01f ? corner : p); return new Vector2(1.5f - uv.x, uv.y); });

			// Shadow: two quads along the fold, the shadow texture's middle on the fold and its edges away from it.
			page.invert = false;
			page.shadow = true;
			EngineLoop.Step();
			Assert.Equal(8, g.verts.size);
			for (int i = 0; i < g.verts.size; i++)
			{
				bool onFold = Vector3.Distance(g.verts[i], foldTop) < 0.01f || Vector3.Distance(g.verts[i], foldRight) < 0.01f;
				// The two shadow quads share the two fold points. Those take u = 0.5, the middle
				// of the shadow texture, and the other corners take 0 or 1.
				Assert.Contains(g.uvs[i].x, onFold ? new[] { 0.5f } : new[] { 0f, 1f });
			}
			// Exactly four vertices, two per quad, lie on the fold.
			Assert.Equal(4, Enumerable.Range(0, 8).Count(i => g.uvs[i].x == 0.5f));

			// Folded from the bottom left corner, a little and a lot: the shadow's points on the bottom edge take its texture's bottom row.
			foreach (Vector3 finger in new[] { new Vector3(30f, 40f), new Vector3(60f, 80f) })
			{
				// Positive fingers pull the bottom-left corner. Both fold sizes must give v = 0 to
				// every shadow vertex on the bottom edge.
				page.fingerAmount = finger;
				EngineLoop.Step();
				for (int i = 0; i < g.verts.size; i++)
					if (Mathf.Abs(g.verts[i].y + 50f) < 0.01f) Assert.Equal(0f, g.uvs[i].y);
			}
		}

		// ---- StringID, HyperText ----

		[Fact]
		public void StringIdFillsItsLabelThroughTheReadFunctionAndLogsAnErrorWithoutOne()
		{
			var texts = new Dictionary<string, string> { { "ok", "Confirm" }, { "back", "Cancel" } };
			GameObject ui = UI();
			Func<string, UILabel> label = id =>
			{
				GameObject go = NGUITools.AddChild(ui);
				// As with the HUD text, the object is inactive while stringID is set, so the label
				// is filled at start-up with that ID.
				go.SetActive(false);
				UILabel l = go.AddComponent<UILabel>();
				go.AddComponent<StringID>().stringID = id;
				go.SetActive(true);
				return l;
			};
			// read is static and shared by all labels. The finally block clears it so no other
			// case inherits this dictionary.
			StringID.read = id => texts[id];
			try
			{
				UILabel ok = label("ok");
				Assert.Equal("Confirm", ok.text);
				ok.GetComponent<StringID>().SetStringID("back");
				Assert.Equal("Cancel", ok.text);

				StringID.read = null;
				// Without a read function the label stays empty, even though "back" is in the
				// dictionary, and the logged error ends with the ID.
				Assert.Equal("", label("back").text);
				Assert.True(Logged("Didn't set read function, Wrong at stringIDback"));
			}
			finally { StringID.read = null; }
		}

		[Fact]
		public void HyperTextOpensTheLinkUnderTheClickAndNothingOnPlainText()
		{
			UILabel label = Add<UILabel>(UI(), "Notice");
			// ResizeFreely sizes the label to its text, so the x offsets of the clicks below fall
			// on known parts of the line.
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
			label.fontSize = 20;
			label.text = "Visit [url=http://pal.example/news]our site[/url] now";
			label.gameObject.AddComponent<HyperText>();
			Action<float> click = x =>
			{
				// The click point is given in world space through UICamera.lastHit, turned from
				// the label's local x by TransformPoint.
				UICamera.lastHit = new RaycastHit { point = label.transform.TransformPoint(x, 0f, 0f) };
				label.gameObject.SendMessage("OnClick");
			};

			// At x = -80 the click lands on the plain text before the link, and at x = 0 it lands
			// on the link, as the assertions expect for this text at size 20.
			click(-80f);
			Assert.Null(Application.lastOpenedURL);
			click(0f);
			Assert.Equal("http://pal.example/news", Application.lastOpenedURL);
		}
	}
}
