/*
 * Tests for the game's UI widgets: a view model that looks up keyed children, a paged item frame,
 * a looping scroll list, a tab bar and a scaling carousel. Each test builds its widget tree in
 * code. The root is created inactive, children and fields are added, and then the root is
 * activated. EngineLoop steps frames so that animations and deferred layout run before the
 * asserts. The helpers below the tests turn the resulting scene state into plain arrays or
 * strings, so one assert can check positions, data or order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Pal.Tests
{
	public class LayoutWidgetTests : EngineTest
	{
		// A node of a panel; a root starts inactive, so that its fields are set before Awake, as a prefab's are.
		static GameObject Node(string name, GameObject parent, params Type[] types)
		{
			var go = new GameObject(name);
			// Children inherit the root's inactive state, so one SetActive(true) on the root wakes
			// the whole tree at once. Passing false to SetParent keeps the child's local position
			// as set rather than preserving its world position.
			if (parent == null) go.SetActive(false); else go.transform.SetParent(parent.transform, false);
			foreach (Type t in types) go.AddComponent(t);
			return go;
		}

		/// <summary>
		/// The object's name doubles as its RegisterKey, which is the string a UIViewModel is asked
		/// for in GetUILabel, GetUIButton and Get&lt;T&gt;.
		/// </summary>
		static GameObject Keyed(string key, GameObject parent, params Type[] types)
		{
			GameObject go = Node(key, parent, types);
			go.AddComponent<UIGameObject>().RegisterKey = key;
			return go;
		}

		static T Sized<T>(GameObject go, int width, int height) where T : UIWidget
		{
			// Reuses a widget of type T already on the object, for example one added by Node, and
			// only adds a new one when none exists.
			T w = go.GetComponent<T>() ?? go.AddComponent<T>();
			w.width = width;
			w.height = height;
			return w;
		}

		/// <summary>
		/// Boxed ints 0..count-1; Assert.Equal compares them by value, so a fresh Data(n) matches
		/// the list handed to a widget. Data(0) is an empty list.
		/// </summary>
		static List<object> Data(int count) { return Enumerable.Range(0, count).Cast<object>().ToList(); }

		/// <summary>
		/// The predicate is never true, so this always runs exactly n frames.
		/// </summary>
		static void Frames(int n) { EngineLoop.RunUntil(() => false, n); }

		/// <summary>
		/// Records every forwarded callback as a short string, so a single assert can check both
		/// which events arrived and in what order.
		/// </summary>
		sealed class Handle : IEventAggregator, IDragDropEvtHandle
		{
			public readonly List<string> Seen = new List<string>();
			public void OnUIClick(UIButton b) { Seen.Add("click " + b.name); }
			public void OnUISubmit(UIInput i) { Seen.Add("submit " + i.value); }
			public void OnUIChange(UIToggle t) { Seen.Add("change " + t.value); }
			public void OnUIPress() { Seen.Add("press"); }
			public void OnUIRelease() { Seen.Add("release"); }
			public void OnDragDropStart(GameObject d) { Seen.Add("start " + d.name); }
			public void OnDragDropRelease(GameObject d, GameObject t) { Seen.Add("drop " + d.name + " on " + t.name); }
		}

		[Fact]
		public void ViewModelRegistersKeyedChildrenAndHandsTheirEventsToItsHandle()
		{
			GameObject panel = Node("Panel", null, typeof(UIViewModel));
			var vm = panel.GetComponent<UIViewModel>();
			Keyed("title", panel, typeof(UILabel)).GetComponent<UILabel>().text = "Shop";
			Keyed("icon", panel, typeof(UISprite));
			GameObject ok = Keyed("ok", panel, typeof(UIButton), typeof(BoxCollider));
			ok.GetComponent<UIGameObject>().AffixCls = "UIArgs";
			GameObject name = Keyed("name", panel, typeof(UIInput));
			GameObject sound = Keyed("sound", panel, typeof(UIToggle));
			// Activating the panel only now lets the view model see all five keyed children at
			// once.
			panel.SetActive(true);

			Assert.Equal("Shop", vm.GetUILabel("title").text);
			Assert.Same(panel.transform.Find("icon").GetComponent<UISprite>(), vm.GetUISprite("icon"));
			Assert.Same(ok.GetComponent<UIButton>(), vm.GetUIButton("ok"));
			Assert.NotNull(vm.Get<UIArgs>("ok"));
			// A key with no child gives null rather than throwing, and the test expects the
			// missing key to be logged.
			Assert.Null(vm.GetUILabel("price"));
			Assert.True(Logged("register key[price] is null"));

			var handle = new Handle();
			vm.EventHandle = handle;
			ok.GetComponent<UIButton>().onClick.Add(new EventDelegate(vm, "OnClick"));
			name.GetComponent<UIInput>().onSubmit.Add(new EventDelegate(vm, "OnSubmit"));
			sound.GetComponent<UIToggle>().onChange.Add(new EventDelegate(vm, "OnChange"));
			// Press and release reach the view model through a listener, not an EventDelegate, so
			// both directions of OnPress are routed by hand.
			UIEventListener.Get(ok).onPress = (go, down) => { if (down) vm.HandleOnPress(); else vm.HandleOnRelease(); };
			ok.SendMessage("OnPress", true);
			ok.SendMessage("OnPress", false);
			ok.SendMessage("OnClick");
			name.GetComponent<UIInput>().value = "Li";
			name.GetComponent<UIInput>().Submit();
			// Clicking the toggle flips it from its initial value; the handle expects to see the
			// new value, True.
			sound.SendMessage("OnClick");
			vm.OnDragDropStart(ok);
			vm.OnDragDropRelease(ok, sound);
			Assert.Equal(new[] { "press", "release", "click ok", "submit Li", "change True", "start ok", "drop ok on sound" }, handle.Seen);
			// After a click has been dispatched, the test expects UIButton.current to be cleared
			// again.
			Assert.Null(UIButton.current);
		}

		// A paged panel as the game has it: a clipped frame with two page grids, an item template, a slider and minus/plus buttons.
		static UIPageFrame PagedPanel(int count, bool showExtraItem = true)
		{
			// The clip region is 600 wide, and a grid of 5 cells per line at 120 wide spans the
			// same 600. The test below shows that a page holds 10 items, so 25 items make 3 pages.
			GameObject root = Node("UIRoot", null, typeof(UIRoot));
			GameObject frameGo = Node("PageFrame", root, typeof(UIPanel), typeof(UIPageFrame));
			var panel = frameGo.GetComponent<UIPanel>();
			panel.clipping = UIDrawCall.Clipping.SoftClip;
			panel.baseClipRegion = new Vector4(0f, 0f, 600f, 400f);
			var frame = frameGo.GetComponent<UIPageFrame>();
			frame.ShowExtraItem = showExtraItem;
			UIPageGrid Page(string n)
			{
				var g = Node(n, frameGo, typeof(UIPageGrid)).GetComponent<UIGrid>();
				g.cellWidth = 120f; g.cellHeight = 100f; g.maxPerLine = 5;
				return g.GetComponent<UIPageGrid>();
			}
			// Two grids: the centre one holds the visible page, and the buffer one is the second
			// grid in the frame.
			frame._CenterPage = Page("Page0");
			frame._BufferPage = Page("Page1");
			GameObject item = Node("Item", root, typeof(UIDisplay));
			Sized<UISprite>(item, 100, 90);
			// The template stays inactive. The tests only read displays that are active under the
			// page grids.
			item.SetActive(false);
			frame.PageItem = item;
			frame.PageSlider = Node("Slider", root, typeof(UIPageSlider)).GetComponent<UIPageSlider>();
			frame.PageSlider.posObj = Node("Dot", frame.PageSlider.gameObject, typeof(UISprite));
			frame.PageSlider.choosedObj = Sized<UISprite>(Node("Chosen", frame.PageSlider.gameObject), 20, 20).gameObject;
			UIButton Button(string n, string method)
			{
				var b = Node(n, root, typeof(UIButton), typeof(BoxCollider)).GetComponent<UIButton>();
				b.onClick.Add(new EventDelegate(frame, method));
				return b;
			}
			frame._PageMinus = Button("Minus", "PageMinus");
			frame._PageAdd = Button("Plus", "PagePlus");
			root.SetActive(true);
			// One engine step runs after activation and before InitPageFrame hands over the data.
			EngineLoop.Step();
			frame.InitPageFrame(Data(count));
			return frame;
		}

		/// <summary>
		/// Includes inactive children, then keeps only the active ones. An active slot with null
		/// data shows up as a null entry, which is how empty extra items are counted.
		/// </summary>
		static object[] Shown(UIPageGrid page) { return page.GetComponentsInChildren<UIDisplay>(true).Where(d => d.gameObject.activeSelf).Select(d => d.uiData).ToArray(); }

		static float[] Dots(UIPageFrame frame)
		{
			// Only active transforms are read. With three pages, the dots sit at -30, 0 and 30,
			// centred on the slider at 30 apart.
			return frame.PageSlider.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("Dot")).Select(t => t.localPosition.x).ToArray();
		}

		[Fact]
		public void PageFrameShowsPagesAndFlipsByButtonAndByDrag()
		{
			UIPageFrame frame = PagedPanel(25);
			var changed = new List<int>();
			frame.OnCrrentPageChanged = changed.Add;
			Assert.Equal(3, frame.PageCount);
			Assert.Equal(Data(10), Shown(frame._CenterPage));
			Assert.Equal(new[] { -30f, 0f, 30f }, Dots(frame));
			Assert.Equal(-30f, frame.PageSlider.choosedObj.transform.localPosition.x);

			// A button flip animates. One step later the index is still 0, and the change callback
			// only fires after the move has ended.
			frame._PageAdd.SendMessage("OnClick");
			EngineLoop.Step();
			Assert.Equal(0, frame.CurPageIndex);
			Frames(40);
			Assert.Equal(new[] { 1 }, changed);
			Assert.Equal(Data(20).Skip(10), Shown(frame._CenterPage));
			// -240 is the rest x of the centre grid: half of 4 cell gaps of 120, so the 5 columns
			// are centred in the 600-wide clip.
			Assert.Equal(-240f, frame._CenterPage.transform.localPosition.x);
			Assert.Equal(0f, frame.PageSlider.choosedObj.transform.localPosition.x);
			Assert.True(frame._PageMinus.gameObject.activeSelf && frame._PageAdd.gameObject.activeSelf);

			GameObject item = frame._CenterPage.transform.GetChild(3).gameObject;
			void Drag(float x)
			{
				item.SendMessage("OnPress", true);
				item.SendMessage("OnDrag", new Vector2(x, 0f));
				item.SendMessage("OnPress", false);
				Frames(40);
			}
			// A 200-unit drag springs back to the same page twice, while the 300-unit drag below
			// flips it.
			Drag(-200f);
			Drag(-200f);
			Assert.Equal(1, frame.CurPageIndex);
			Assert.Equal(-240f, frame._CenterPage.transform.localPosition.x);
			Drag(-300f);
			Assert.Equal(new[] { 1, 2 }, changed);
			// The last page has items 20 to 24 plus 5 empty slots, because ShowExtraItem is true
			// by default in PagedPanel.
			Assert.Equal(Data(25).Skip(20).Concat(new object[5]), Shown(frame._CenterPage));
			// On the last page the plus button is hidden; on the first page, further down, the
			// minus button is.
			Assert.False(frame._PageAdd.gameObject.activeSelf);
			Assert.True(frame._PageMinus.gameObject.activeSelf);

			frame.PageMinus();
			Frames(40);
			frame._PageMinus.SendMessage("OnClick");
			Frames(40);
			Assert.Equal(new[] { 1, 2, 1, 0 }, changed);
			Assert.Equal(Data(10), Shown(frame._CenterPage));
			Assert.False(frame._PageMinus.gameObject.activeSelf);
			Assert.True(frame._PageAdd.gameObject.activeSelf);

			// A second press while the first flip still moves waits for it to end, then flips again.
			frame.PagePlus();
			Frames(3);
			frame.PagePlus();
			Frames(60);
			Assert.Equal(new[] { 1, 2, 1, 0, 1, 2 }, changed);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ShowPageGoesStraightToTheLastPageAndFillsItsFreeItemsAsShowExtraItemSays(bool showExtraItem)
		{
			UIPageFrame frame = PagedPanel(25, showExtraItem);
			var changed = new List<int>();
			frame.OnCrrentPageChanged = changed.Add;
			// ShowPage_from0 jumps without animation, so the callback and the slider position, 30
			// for page 2 of 3, are already set on the next line.
			frame.ShowPage_from0(2);
			Assert.Equal(new[] { 2 }, changed);
			Assert.Equal(30f, frame.PageSlider.choosedObj.transform.localPosition.x);
			object[] last = Data(25).Skip(20).ToArray();
			// With showExtraItem false, the 5 free slots on the last page are not shown, so only
			// items 20 to 24 remain.
			Assert.Equal(showExtraItem ? last.Concat(new object[5]) : last, Shown(frame._CenterPage));
		}

		[Fact]
		public void PageCountOfAnExactMultipleHasNoExtraPageAndAnEmptyListHasNone()
		{
			UIPageFrame frame = PagedPanel(20);
			Assert.Equal(2, frame.PageCount);
			Assert.Equal(2, Dots(frame).Length);
			// An empty list gives 0 pages. PagePlus then leaves the index at 0, and the centre
			// page keeps its 10 slots active with null data.
			frame.InitPageFrame(new List<object>());
			Assert.Equal(0, frame.PageCount);
			frame.PagePlus();
			Frames(20);
			Assert.Equal(0, frame.CurPageIndex);
			Assert.Equal(new object[10], Shown(frame._CenterPage));
		}

		// A looping list as the game has it: a clipped vertical scroll view showing four rows, a grid and an item template.
		static UIScrollListGrid LoopingList(int count, int perLine = 0, UIGrid.Arrangement arrangement = UIGrid.Arrangement.Vertical)
		{
			// The 400-high view with 100-high cells needs five rows: four in view plus one to
			// cover a partly scrolled edge.
			GameObject view = Node("ScrollView", null, typeof(UIPanel), typeof(UIScrollList));
			var panel = view.GetComponent<UIPanel>();
			panel.clipping = UIDrawCall.Clipping.SoftClip;
			panel.baseClipRegion = new Vector4(0f, 0f, 300f, 400f);
			view.GetComponent<UIScrollList>().movement = UIScrollView.Movement.Vertical;
			var grid = Node("Grid", view, typeof(UIScrollListGrid)).GetComponent<UIGrid>();
			grid.arrangement = arrangement;
			grid.cellWidth = 300f; grid.cellHeight = 100f;
			grid.maxPerLine = perLine;
			GameObject item = Node("Item", view, typeof(UIDisplay), typeof(UIDragScrollView));
			Sized<UISprite>(item, 280, 90);
			item.SetActive(false);
			view.SetActive(true);
			EngineLoop.Step();
			grid.GetComponent<UIScrollListGrid>().InitGrid(Data(count), item);
			return grid.GetComponent<UIScrollListGrid>();
		}

		// The rows from the top down: "item@y" (y in the grid), hidden rows left out.
		static string Rows(UIScrollListGrid grid)
		{
			// Without includeInactive, only active rows are listed. Sorting by y descending puts
			// the top row first.
			return string.Join(" ", grid.GetComponentsInChildren<UIDisplay>().OrderByDescending(d => d.transform.localPosition.y)
				.Select(d => d.uiData + "@" + d.transform.localPosition.y));
		}

		static void DragList(UIScrollListGrid grid, float y)
		{
			// Child 0 is whichever row object comes first in the hierarchy; with UIDragScrollView,
			// its drag moves the whole list.
			GameObject item = grid.transform.GetChild(0).gameObject;
			item.SendMessage("OnPress", true);
			item.SendMessage("OnDrag", new Vector2(0f, y));
			item.SendMessage("OnPress", false);
		}

		[Fact]
		public void LoopingListRecyclesRowsAsTheViewMovesAndScrollsTowardAnItem()
		{
			UIScrollListGrid grid = LoopingList(100);
			var list = grid.GetComponentInParent<UIScrollList>();
			// 150 is 200, the top of the 400-high clip, minus half a 100 cell, so row 0 sits flush
			// with the top.
			Assert.Equal(150f, grid.transform.localPosition.y);
			Assert.Equal("0@0 1@-100 2@-200 3@-300 4@-400", Rows(grid));

			DragList(grid, 150f);
			Assert.Equal(150f, list.transform.localPosition.y);
			Assert.Equal("1@-100 2@-200 3@-300 4@-400 5@-500", Rows(grid));
			// Row objects keep their names when recycled. The slot named "000" held item 0 and now
			// holds item 5.
			Assert.Equal(5, grid.transform.Find("000").GetComponent<UIDisplay>().uiData);
			DragList(grid, -200f);
			Assert.Equal("0@0 1@-100 2@-200 3@-300 4@-400", Rows(grid));

			list.MoveRelative(10);
			// The list moves by +950 and the clip offset by -950, so the clip region stays where
			// it was while the content scrolls up.
			Assert.Equal(950f, list.transform.localPosition.y);
			Assert.Equal(new Vector2(0f, -950f), list.GetComponent<UIPanel>().clipOffset);
			Assert.Equal("9@-900 10@-1000 11@-1100 12@-1200 13@-1300", Rows(grid));
		}

		[Fact]
		public void LoopingListStopsRecyclingAtBothEndsAndAShortListDoesNotScroll()
		{
			UIScrollListGrid grid = LoopingList(100);
			var list = grid.GetComponentInParent<UIScrollList>();
			list.MoveRelative(new Vector3(0f, -150f, 0f));
			Assert.Equal("0@0 1@-100 2@-200 3@-300 4@-400", Rows(grid));
			list.MoveRelative(new Vector3(0f, 150f, 0f));
			list.MoveRelative(99);
			// 100 rows of 100 make 10000 of content, minus the 400-high view, so the list stops at
			// 9600 with row 99 flush with the bottom.
			Assert.Equal(9600f, list.transform.localPosition.y);
			Assert.Equal("95@-9500 96@-9600 97@-9700 98@-9800 99@-9900", Rows(grid));
			list.MoveRelative(new Vector3(0f, 300f, 0f));
			Assert.Equal("95@-9500 96@-9600 97@-9700 98@-9800 99@-9900", Rows(grid));

			EngineLoop.Reset();
			grid = LoopingList(3);
			list = grid.GetComponentInParent<UIScrollList>();
			Assert.Equal("0@0 1@-100 2@-200", Rows(grid));
			DragList(grid, 150f);
			list.MoveRelative(2);
			// Three rows, 300 high, fit in the 400-high view, so neither a drag nor MoveRelative
			// moves the list. The same applies to 6 items at 2 per line, which make 3 lines.
			Assert.Equal(Vector3.zero, list.transform.localPosition);
			Assert.Equal("0@0 1@-100 2@-200", Rows(grid));

			EngineLoop.Reset();
			grid = LoopingList(6, 2);
			list = grid.GetComponentInParent<UIScrollList>();
			list.MoveRelative(4);
			Assert.Equal(Vector3.zero, list.transform.localPosition);

			// Laid out in a row, a column fills the view's width: the list goes on to the last one.
			EngineLoop.Reset();
			grid = LoopingList(100, 0, UIGrid.Arrangement.Horizontal);
			list = grid.GetComponentInParent<UIScrollList>();
			list.MoveRelative(99);
			// Each column is 300 wide, the full width of the view, so the end is 100 * 300 - 300 =
			// 29700.
			Assert.Equal(29700f, list.transform.localPosition.x);
		}

		[Fact]
		public void LoopingListKeepsTheRowsInViewWhenDraggedBackLessThanACellAndPulledPastAnEnd()
		{
			UIScrollListGrid grid = LoopingList(100);
			var list = grid.GetComponentInParent<UIScrollList>();
			DragList(grid, 150f);
			// The list goes from 150 to 60. Row 0 is partly in view again, so it is brought back.
			DragList(grid, -90f);
			Assert.Equal("0@0 1@-100 2@-200 3@-300 4@-400", Rows(grid));
			DragList(grid, -160f);
			DragList(grid, 130f);
			// 60 - 160 = -100 past the top, then +130 gives 30. The drags are not clamped here,
			// and the rows stay 0 to 4.
			Assert.Equal(30f, list.transform.localPosition.y);
			Assert.Equal("0@0 1@-100 2@-200 3@-300 4@-400", Rows(grid));

			DragList(grid, -30f);
			list.MoveRelative(99);
			DragList(grid, 150f);
			DragList(grid, -180f);
			// 9600 + 150 - 180 = 9570. Row 95 still reaches into the view, so rows 95 to 99 are
			// kept.
			Assert.Equal(9570f, list.transform.localPosition.y);
			Assert.Equal("95@-9500 96@-9600 97@-9700 98@-9800 99@-9900", Rows(grid));
		}

		// A tab bar as the game has it: the frame and its first tab (background, a check mark and a label, keyed in a view model).
		static UITabFrame TabBar(List<string> changes)
		{
			// The first tab is set up by hand. AddTab then gives each tag a tab, and the test
			// shows the first one at the template's place and later ones 110 further along x.
			GameObject bar = Node("Tabs", null, typeof(UITabFrame));
			var frame = bar.GetComponent<UITabFrame>();
			frame.tabObj = Node("Tab", bar, typeof(UIViewModel), typeof(BoxCollider), typeof(UIButton));
			frame.tabObj.transform.localPosition = new Vector3(-200f, 50f, 0f);
			Sized<UISprite>(frame.tabObj, 100, 40);
			Sized<UISprite>(Keyed("activeSprite", frame.tabObj), 90, 30);
			Sized<UILabel>(Keyed("label", frame.tabObj), 80, 20);
			bar.SetActive(true);
			frame.OnTabChangedListener = changes.Add;
			foreach (string tag in new[] { "bag", "shop", "gem" })
				frame.AddTab(new UITabParameter(tag, tag.ToUpper(), "UITab"));
			EngineLoop.Step();
			return frame;
		}

		static string Checked(UITabFrame frame)
		{
			// A tab counts as checked only when its flag is set and its check-mark sprite is
			// enabled.
			return string.Join(" ", frame.TabDic.Values.Where(t => t.CheckedValue && t.activeSprite.enabled).Select(t => t.tabTag));
		}

		[Fact]
		public void TabFrameAddsTabsInARowAndChecksTheShownOrClickedOne()
		{
			var changes = new List<string>();
			UITabFrame frame = TabBar(changes);
			Assert.Equal(new[] { "bag", "shop", "gem" }, frame.GetComponentsInChildren<UITab>().Select(t => t.name));
			Assert.Equal(new[] { -200f, -90f, 20f }, frame.TabDic.Values.Select(t => t.transform.localPosition.x));
			Assert.All(frame.TabDic.Values, t => Assert.Equal(50f, t.transform.localPosition.y));
			Assert.Equal(new[] { "BAG", "SHOP", "GEM" }, frame.TabDic.Values.Select(t => t.tabLabel.text));
			// The first added tab starts checked, and the listener has already received "bag".
			Assert.Equal("bag", Checked(frame));

			frame.ShowTab("gem");
			Assert.Equal("gem", Checked(frame));
			frame.TabDic["shop"].SendMessage("OnClick");
			Assert.Equal("shop", Checked(frame));
			Assert.Equal("shop", frame.curShowTag);
			Assert.Equal(new[] { "bag", "gem", "shop" }, changes);

			frame.TabDic["shop"].VisibleInTabFrame(false);
			// Once shop is hidden, recalculating moves gem into shop's old slot at -90.
			frame.ReCalculateTabPos();
			Assert.Equal(-90f, frame.TabDic["gem"].transform.localPosition.x);
		}

		[Fact]
		public void AClickOnTheCurrentTabChangesNothing()
		{
			var changes = new List<string>();
			UITabFrame frame = TabBar(changes);
			frame.TabDic["bag"].SendMessage("OnClick");
			Assert.Equal("bag", Checked(frame));
			// The listener still holds only the first "bag" from setup; clicking the current tab
			// adds nothing.
			Assert.Equal(new[] { "bag" }, changes);
		}

		[Fact]
		public void ScaleScrollPanelCentresItsItemsAndSnapsTheNearestOneAfterADrag()
		{
			GameObject root = Node("UIRoot", null, typeof(UIRoot));
			var panel = Node("Carousel", root, typeof(UIScaleScrollPanel)).GetComponent<UIScaleScrollPanel>();
			panel.scaleFactor = 1.5f;
			root.SetActive(true);
			var current = new List<int>();
			panel.m_onCurIndexChange = current.Add;
			for (int i = 0; i < 5; i++)
				panel.AddContent(Sized<UISprite>(Node("Item" + i, root, typeof(BoxCollider)), 100, 100).gameObject.AddComponent<UIScaleScrollItem>());
			UIScaleScrollItem[] items = panel.GetComponentsInChildren<UIScaleScrollItem>();
			float[] X() { return items.Select(t => t.transform.localPosition.x).ToArray(); }
			float[] Scale() { return items.Select(t => t.transform.localScale.x).ToArray(); }

			panel.RepositionCenter();
			Assert.Equal(2, panel.CurrentIndex);
			// Five 100-wide items at 110 apart are centred on 0. Only the centre item is scaled,
			// to scaleFactor 1.5.
			Assert.Equal(new[] { -220f, -110f, 0f, 110f, 220f }, X());
			Assert.Equal(new[] { 1f, 1f, 1.5f, 1f, 1f }, Scale());

			items[1].SendMessage("OnPress", true);
			items[1].SendMessage("OnDrag", new Vector2(-77f, 0f));
			EngineLoop.Step();
			Assert.Equal(new[] { -297f, -187f, -77f, 33f, 143f }, X());
			// Scale falls linearly from 1.5 at the centre to 1 at one spacing away: item 3 at 33
			// gets 1.5 - 0.5 * 33 / 110, about 1.35.
			Assert.Equal(1.5f - 0.5f * 33f / 110f, items[3].transform.localScale.x, 4);
			items[1].SendMessage("OnPress", false);
			Assert.Equal(new[] { 2, 3 }, current);
			// On release the item nearest the centre, item 3 at 33, snaps to 0. The index 3 is
			// reported after the 2 reported by RepositionCenter.
			Assert.Equal(new[] { -330f, -220f, -110f, 0f, 110f }, X());
			Assert.Equal(new[] { 1f, 1f, 1f, 1.5f, 1f }, Scale());

			panel.mScaleType = UIScaleScrollPanel.ScaleType.Shrink;
			panel.Reposition();
			// Shrink inverts the scaling: the centre item is 1 and the others get scaleFactor.
			Assert.Equal(new[] { 1.5f, 1.5f, 1.5f, 1f, 1.5f }, Scale());

			// A reset panel has nothing to lay out until new items are added.
			panel.Reset();
			panel.Reposition();
			panel.TweenItem();
		}
	}
}
