/*
 * Checks ConfirmUICtrl.ShowConfirmWindow against the launcher's UI root, loaded by Root() in all
 * but the last case. The window opens under the UI panel with the message as its title. A click on
 * ConfirmBtn or CancelBtn runs the matching callback and removes the window. While a window is
 * open, a further call still returns true but adds nothing. Without the root, the call logs an
 * error and returns false.
 */
using UnityEngine;
using Xunit;

namespace Pal.Tests
{
	public class ConfirmWindowTests : EngineTest
	{
		static GameObject Root() { return LoadAssets.LoadAndInstantiateGameObject(LauncherConst.UICamRoot2DPath); }

		static Transform Window(GameObject root) { return root.transform.Find(LauncherConst.UIPanelRootPath + "/ConfirmWindow"); }

		/// <summary>
		/// Buttons get their click as an "OnClick" message, sent the way NGUI delivers it.
		/// </summary>
		static void Click(Transform window, string button) { window.Find(button).gameObject.SendMessage("OnClick"); }

		[Fact]
		public void OpensWithTheMessageAndAClickOnConfirmAnswersAndClosesIt()
		{
			GameObject root = Root();
			int confirmed = 0, cancelled = 0;
			Assert.True(ConfirmUICtrl.ShowConfirmWindow("Download again?", () => confirmed++, () => cancelled++));
			Transform window = Window(root);
			Assert.Equal("Download again?", window.Find("Title").GetComponent<UILabel>().text);

			Click(window, "ConfirmBtn");
			Assert.Equal((1, 0), (confirmed, cancelled));
			Assert.Null(Window(root));
			// Once the first window is gone, a new call is free to open another one.
			Assert.True(ConfirmUICtrl.ShowConfirmWindow("Again", () => confirmed++, () => cancelled++));
			Assert.NotNull(Window(root));
		}

		[Fact]
		public void CancelQuitsTheApplicationAndASecondCallOpensNoSecondWindow()
		{
			GameObject root = Root();
			Assert.True(ConfirmUICtrl.ShowConfirmWindow("first", () => { }, Application.Quit));
			Assert.True(ConfirmUICtrl.ShowConfirmWindow("second", () => { }, () => { }));
			Transform panel = root.transform.Find(LauncherConst.UIPanelRootPath);
			// The second call returned true yet added no child, and the title still shows the
			// first message.
			Assert.Equal(1, panel.childCount);
			Assert.Equal("first", Window(root).Find("Title").GetComponent<UILabel>().text);

			Click(Window(root), "CancelBtn");
			Assert.Null(Window(root));
			// RunUntil gives the number of frames it ran. Zero is expected once the cancel
			// callback has called Application.Quit.
			Assert.Equal(0, EngineLoop.RunUntil(() => false, 10));
		}

		[Fact]
		public void WithoutTheUIRootLogsAnErrorAndReturnsFalse()
		{
			// Root() is not called here, so the UI root the window needs does not exist.
			Assert.False(ConfirmUICtrl.ShowConfirmWindow("m", () => { }, () => { }));
			Assert.True(Logged("Cant find UICamRoot2D"));
		}
	}
}
