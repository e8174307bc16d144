/*
 * Runs the whole launcher from GameLauncher against the local AssetServer. RunLauncher starts each
 * run from a fresh scene and stops once the game's entry object appears. Between runs, the cases
 * edit the served sources or the saved download folder and restart the server. They then check
 * which bundles the log shows as downloaded, which files were saved, and whether the game was
 * entered. Smaller cases cover the version-line parser, the first-config decisions, download
 * retries and the launcher's content texts.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Pal.Tests
{
	public class LauncherTests : EngineTest
	{
		string Saved(string name) { return Path.Combine(DownloadFolder, name); }

		/// <summary>
		/// The log is locked while it is read, as RunLauncher does when clearing it.
		/// </summary>
		int Count(string part) { lock (Log) return Log.Count(line => line.Contains(part)); }

		// What the host does at start: the launcher's object, then frames until the game is entered.
		// A later run starts from what a new process has: a new scene and the static Lua list empty.
		bool RunLauncher(Action eachFrame = null)
		{
			EngineLoop.Reset();
			LuaScriptLoader.LuaAssetBundle.Clear();
			lock (Log) Log.Clear();
			new GameObject("GameLauncher").AddComponent<GameLauncher>();
			// eachFrame runs inside the predicate, so callers can sample state once per frame for
			// up to 5000 frames.
			EngineLoop.RunUntil(() => { eachFrame?.Invoke(); return GameObject.Find(LauncherConst.GameMainEntryName) != null; }, 5000);
			return GameObject.Find(LauncherConst.GameMainEntryName) != null;
		}

		[Fact]
		public void FirstRunDownloadsEverythingAndSecondRunNothing()
		{
			using (new AssetServer())
			{
				UILabel[] labels = null;
				// The loading panel is destroyed by the end of the run, so its labels are captured
				// on the first frame the panel exists.
				Assert.True(RunLauncher(() => labels = labels ?? GameObject.Find("LauncherLoadingPanel")?.GetComponentsInChildren<UILabel>()));

				// Each "now go to next step: X." line gives one step name. They must match every
				// LauncherStep name except the first, in order.
				string[] steps = Log.Where(l => l.Contains("now go to next step: ")).Select(l => l.Split(": ").Last().TrimEnd('.')).ToArray();
				Assert.Equal(Enum.GetNames(typeof(LauncherStep)).Skip(1), steps);
				Assert.Equal(9, Count("methods. load successfully."));
				Assert.True(Logged(" Find total 2 lua asset bundle."));
				foreach (string file in new[] { "assembly/palmain.assetbundle", "lua/main.assetbundle", "lua/ui.assetbundle", "ui/common.assetbundle", "version.assetbundle", "assetbundles" })
					Assert.True(File.Exists(Saved(file)), file);
				Assert.Contains("\"port\": 9001", File.ReadAllText(Saved("config.release.txt")));
				Assert.Contains("0.6.0.0", File.ReadAllText(Saved("firstdownloadconfig.txt")));
				string[] texts = labels.Select(l => l.text).ToArray();
				Assert.Contains("小提示：首次进入游戏需要下载资源，请耐心等待。", texts);
				Assert.Contains("Ver 0.6.0.0", texts);
				Assert.Contains("100.0%", texts);
				Assert.Null(GameObject.Find("GameLauncher"));
				Assert.Null(GameObject.Find("LauncherLoadingPanel"));
				Assert.True(Logged("Lets Play the game now!"));

				Assert.True(RunLauncher());
				// On a second run only one download is expected, and all the other bundles count
				// as up to date.
				Assert.Equal(1, Count("download assetbundle from"));
				Assert.True(Logged("all dlls are the latest"));
				Assert.Equal(9, Count("methods. load successfully."));
				Assert.True(Logged("LuaScriptLoader: load version.assetbundle"));
				Assert.True(Logged(" Find total 2 lua asset bundle."));
			}
		}

		[Fact]
		public void OnlyBundlesWithANewerTimeStampAreDownloaded()
		{
			using (var server = new AssetServer())
			{
				Assert.True(RunLauncher());
				string version = Path.Combine(server.Sources, "version.txt");
				// Version lines read guid$path$timestamp$…. This raises lua/ui's timestamp, lowers
				// ui/common's, and adds a line "luanew" for lua/main. So ui and main are expected
				// again, common is not, and three Lua bundles are found.
				File.WriteAllText(version, File.ReadAllText(version).Replace("luaui$lua/ui$201612010000", "luaui$lua/ui$201612020000")
					.Replace("uicommon$ui/common$201612010000", "uicommon$ui/common$201611010000") + "luanew$lua/main$201612010000$1$1$96\n");
				string config = Path.Combine(server.Sources, "firstdownloadconfig.json");
				File.WriteAllText(config, File.ReadAllText(config).Replace("b1946ac92492d2347c6235b4d2611184", "0c0ffee0000000000000000000000000"));
				// The server is restarted so that it serves the edited sources.
				server.Restart();

				// The progress never runs ahead of the bundles saved.
				var overshoot = new System.Collections.Generic.List<float>();
				Assert.True(RunLauncher(() =>
				{
					float ratio = 0f;
					if (GameObject.Find("GameLauncher")?.GetComponent<AssetbundleUpdater>()?.AssetbundleUpdateRatio(out ratio) == true)
						overshoot.Add(ratio - new[] { "lua/ui.assetbundle", "lua/main.assetbundle" }.Count(f => File.Exists(Saved(f))) / 2f);
				}));
				string[] downloads = Log.Where(l => l.Contains("download assetbundle from")).Select(l => l.Split('/').Last()).ToArray();
				// The last '/' part of each log line is kept, along with the line's closing full
				// stop.
				Assert.Equal(new[] { "firstdownloadconfig.assetbundle.", "version.assetbundle.", "assetbundles.", "ui.assetbundle.", "main.assetbundle." }, downloads);
				Assert.NotEmpty(overshoot);
				Assert.All(overshoot, o => Assert.True(o <= 0f));
				Assert.True(Logged(" Find total 3 lua asset bundle."));
			}
		}

		[Fact]
		public void ARisingVersionNoDownloadsEverythingAgainAndEntersTheGame()
		{
			using (var server = new AssetServer())
			{
				Assert.True(RunLauncher());
				int all = Count("download assetbundle from");
				string config = Path.Combine(server.Sources, "firstdownloadconfig.json");
				File.WriteAllText(config, File.ReadAllText(config).Replace("\"VersionNo\": \"0.6.0.0\"", "\"VersionNo\": \"0.7.0.0\""));
				server.Restart();

				Assert.True(RunLauncher());
				// A higher VersionNo makes the second run download as many bundles as the first.
				// The third run is back to a single download.
				Assert.Equal(all, Count("download assetbundle from"));
				Assert.Contains("0.7.0.0", File.ReadAllText(Saved("firstdownloadconfig.txt")));
				Assert.True(RunLauncher());
				Assert.Equal(1, Count("download assetbundle from"));
			}
		}

		[Theory]
		[InlineData(null, true, true, true, true)]
		[InlineData("", false, false, false, false)]
		[InlineData("\"palmain\": \"other\"", true, false, false, false)]
		[InlineData("\"version\": \"other\"", false, true, false, false)]
		[InlineData("\"config\": \"other\"", false, false, true, false)]
		[InlineData("\"VersionNo\": \"0.5.9.0\"", true, true, true, true)]
		[InlineData("\"VersionNo\": \"0.6.1.0\"", false, false, false, false)]
		[InlineData("\"VersionNo\": \"1.0.0.0\"", false, false, false, false)]
		[InlineData("\"palmain\"", true, true, true, true)]
		public void FirstConfigDecidesWhatToUpdate(string localChange, bool assembly, bool gameAB, bool serverConfig, bool apk)
		{
			using (var server = new AssetServer())
			{
				string served = File.ReadAllText(Path.Combine(server.Sources, "firstdownloadconfig.json"));
				if (localChange != null)
				{
					Directory.CreateDirectory(DownloadFolder);
					string key = localChange.Split(':')[0];
					// The pattern key: "..." in the served config is replaced by localChange. For
					// example, "\"version\": \"other\"" replaces only the version value. "" saves
					// the config unchanged, and null saves nothing. "\"palmain\"" has no ':', so
					// the pair becomes a bare "palmain", which leaves the saved text broken.
					File.WriteAllText(Saved("firstdownloadconfig.txt"), localChange == "" ? served : Regex.Replace(served, key + ": \"[^\"]*\"", localChange));
				}
				var control = new GameObject("FirstUpdate").AddComponent<FirstUpdateControl>();
				EngineLoop.RunUntil(() => control.IsFinishedAll, 2000);

				Assert.Equal(new[] { assembly, gameAB, serverConfig, apk },
					new[] { control.NeedUpdateAssembly, control.NeedUpdateGameAB, control.NeedUpdateServerConfig, control.IsUpdateApkVersion });
			}
		}

		[Fact]
		public void VersionControlElementLines()
		{
			// Fields are split on '$'. The path is lower-cased, a missing sixth field gives a size
			// of 0, and fewer than five fields give null.
			var element = VersionControlElement.CreateVersionControlElement("luamain$Lua/Main$201612010000$2$3$96");
			Assert.Equal(new object[] { "luamain", "lua/main", "201612010000", 2, 3, 96 },
				new object[] { element.GUID, element.ExportRelativePath, element.TimeStamp, element.LittleVersion, element.CharpterID, element.FileSize });
			Assert.Equal("luamain$lua/main$201612010000$2$3$96", element.VersionContent);
			Assert.Equal(0, VersionControlElement.CreateVersionControlElement("ui$ui/a$201612010000$1$1").FileSize);
			Assert.Null(VersionControlElement.CreateVersionControlElement(""));
			Assert.Null(VersionControlElement.CreateVersionControlElement("no separator"));
			Assert.Null(VersionControlElement.CreateVersionControlElement("ui$ui/a$201612010000"));
			// An MD5 line needs three fields, so two give null.
			Assert.Null(VersionControlElement.CreateMD5Element("g$assets/a.png"));
			Assert.Equal("g$assets/a.png$abc", VersionControlElement.CreateMD5Element("g$assets/a.png$abc").MD5Content);
		}

		[Fact]
		public void ACodeBundleWithoutAssemblyFailsAndClearsTheCodeCaches()
		{
			using (new AssetServer())
			{
				Assert.True(RunLauncher());
				// The first entry of the saved tolua bundle is replaced with text that is not an
				// assembly. The next run must then fail to load it.
				using (var zip = ZipFile.Open(Saved("assembly/tolua.assetbundle"), ZipArchiveMode.Update))
				{
					zip.Entries[0].Delete();
					using (var writer = new StreamWriter(zip.CreateEntry("tolua.bytes").Open()))
						writer.Write("not an assembly");
				}

				Assert.False(RunLauncher());
				Assert.True(Logged("AssemblyLoader: load "));
				Assert.True(Logged("ClearCodeCaches: remove all codes"));
				Assert.Empty(Directory.GetFiles(Saved("assembly")));
				// Clearing the code caches empties the assembly folder and blanks palmain in the
				// saved first config.
				Assert.Contains("\"palmain\":\"\"", File.ReadAllText(Saved("firstdownloadconfig.txt")));
			}
		}

		[Fact]
		public void ABundleTheServerLacksFailsWithoutRetryingAndAnotherErrorAfterFiveRetries()
		{
			var downloader = new GameObject("Downloader").AddComponent<AssetbundleDownloader>();
			using (new AssetServer())
			{
				downloader.SetDownloadParams("nosuch", ABSaveMode.ToFile);
				EngineLoop.RunUntil(() => downloader.IsDownloadFailed, 2000);

				Assert.True(downloader.IsDownloadFailed);
				Assert.True(Logged("assetbundle with error 404 Not Found"));
				// A 404 stops at the first attempt, with a single download line.
				Assert.Equal(1, Count("download assetbundle from"));
			}

			// The downloader is reset before it is reused for a new name.
			downloader.Reset();
			downloader.SetDownloadParams("lua/main", ABSaveMode.ToFile);
			EngineLoop.RunUntil(() => downloader.IsDownloadFailed, 2000);
			Assert.True(downloader.IsDownloadFailed);
			Assert.True(Logged("Connection refused"));
			// The log is never cleared here: 1 line from "nosuch", plus 6 attempts at lua/main
			// once the server is gone, the first try and five retries.
			Assert.Equal(1 + 6, Count("download assetbundle from"));
		}

		[Fact]
		public void AFailedBundleStopsTheLauncherWithoutSavingTheVersionFileSoTheNextStartDownloadsIt()
		{
			using (var server = new AssetServer())
			{
				// A version line for ui/late, which the server has no file for, makes that bundle
				// fail with 404.
				File.AppendAllText(Path.Combine(server.Sources, "version.txt"), "uilate$ui/late$201612010000$1$1$10\n");
				server.Restart();
				Assert.False(RunLauncher());
				Assert.True(Logged("ui/late.assetbundle assetbundle with error 404 Not Found"));
				// The version file is not saved after a failure, so the next start compares
				// against the old versions again.
				Assert.False(File.Exists(Saved("version.assetbundle")));

				// Once the source exists, the next run downloads ui/late and saves the version
				// file.
				File.WriteAllText(Path.Combine(server.Sources, "ui/late.txt"), "late");
				server.Restart();
				Assert.True(RunLauncher());
				Assert.True(File.Exists(Saved("ui/late.assetbundle")));
				Assert.True(File.Exists(Saved("version.assetbundle")));
			}
		}

		[Fact]
		public void ATextIdThatContentLacksGivesAWarningAndAnEmptyText()
		{
			// The content texts are loaded before any ID is read. A known ID comes back with its
			// "%_%" placeholder, and an unknown one gives "" and a warning.
			LauncherAssetLoader.LoadTextContents();
			Assert.Contains("%_%", LauncherAssetLoader.ReadLauncherContentText(100015));
			Assert.Equal(string.Empty, LauncherAssetLoader.ReadLauncherContentText(42));
			Assert.True(Logged("content text does not contains key 42."));
		}
	}
}
