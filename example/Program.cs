// The host's part, as the Unity player does it at start: create the launcher's GameObject with
// Pal.GameLauncher and run frames until the game is entered (or the application quits).
using System.Threading;
using UnityEngine;

static class Program
{
	const int MaxFrames = 20000;

	static int Main()
	{
		new GameObject("GameLauncher").AddComponent<Pal.GameLauncher>();
		int frames = 0;
		string screen = "";
		while (GameObject.Find(Pal.LauncherConst.GameMainEntryName) == null && !EngineLoop.QuitRequested && frames++ < MaxFrames)
		{
			GameObject ui = GameObject.Find(Pal.LauncherConst.UICamRoot2DName);
			UILabel[] labels = ui != null ? ui.GetComponentsInChildren<UILabel>() : new UILabel[0];
			if (labels.Length > 0)
				screen = string.Join(" | ", System.Array.ConvertAll(labels, l => l.name + ": " + l.text));
			EngineLoop.Step();
			Thread.Sleep(1);
		}
		System.Console.WriteLine("example: the last screen of the launcher showed " + screen);
		bool entered = GameObject.Find(Pal.LauncherConst.GameMainEntryName) != null;
		System.Console.WriteLine(entered ? "example: the game was entered after " + frames + " frames." : "example: the game was not entered.");
		return entered ? 0 : 1;
	}
}
