/*
 * Shared test setup. An asset server process is started with python3, and it serves a temporary
 * copy of the sample content on a loopback port. A module initializer points the launcher at that
 * address and at the asset folder before any test runs. EngineTest gives every test a reset
 * EngineLoop, its own persistent data folder and a captured log. Tests run one at a time, since
 * they share the engine loop and process-wide environment variables.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pal.Tests
{
	// The asset server stand-in (stubs/asset-server/serve.py) on 127.0.0.1, over a copy of its sample content
	// that a test may change before Restart(). One port for the whole run, since LauncherConst reads it once.
	public sealed class AssetServer : IDisposable
	{
		public static readonly string Root = FindRoot();
		/// <summary>
		/// Port 0 makes the system pick a free port; it is released right away and reused for every
		/// later start.
		/// </summary>
		static readonly int Port = FreePort();
		public static readonly string Url = "http://127.0.0.1:" + Port + "/";
		public readonly string Sources = Path.Combine(Path.GetTempPath(), "pal-test-content-" + Guid.NewGuid().ToString("N"));
		Process _process;

		[ModuleInitializer]
		internal static void PointTheLauncherHere()
		{
			Environment.SetEnvironmentVariable("PAL_ASSET_SERVER", Url);
			Environment.SetEnvironmentVariable("PAL_DATA_PATH", Path.Combine(Root, "002_Assets"));
		}

		public AssetServer()
		{
			// Copies the content tree, keeping relative paths, so a test can edit its own copy
			// without touching the checked-in files.
			foreach (string file in Directory.GetFiles(Path.Combine(Root, "stubs/asset-server/content"), "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(Sources, Path.GetRelativePath(Path.Combine(Root, "stubs/asset-server/content"), file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			Start();
		}

		public void Restart()
		{
			Stop();
			Start();
		}

		void Start()
		{
			var info = new ProcessStartInfo("python3") { RedirectStandardOutput = true, RedirectStandardError = true };
			foreach (string arg in new[] { Path.Combine(Root, "stubs/asset-server/serve.py"), "--sources", Sources, "--port", Port.ToString(), "--assembly", typeof(LitJson.JsonMapper).Assembly.Location })
				info.ArgumentList.Add(arg);
			_process = Process.Start(info);
			// Standard error is read asynchronously and discarded.
			_process.ErrorDataReceived += (s, e) => { };
			_process.BeginErrorReadLine();
			// Start blocks until the first line of output announces the server.
			Assert.StartsWith("asset server: serving", _process.StandardOutput.ReadLine());
		}

		void Stop()
		{
			_process.Kill();
			_process.WaitForExit();
		}

		public void Dispose()
		{
			Stop();
			Directory.Delete(Sources, true);
		}

		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		static string FindRoot()
		{
			string dir = AppContext.BaseDirectory;
			// Walks up from the test binaries until it reaches the folder holding Pal.sln.
			while (!File.Exists(Path.Combine(dir, "Pal.sln")))
				dir = Path.GetDirectoryName(dir);
			return dir;
		}
	}

	// A fresh scene and download folder for each test.
	public abstract class EngineTest : IDisposable
	{
		protected readonly string DownloadFolder = Path.Combine(Path.GetTempPath(), "pal-test-persistent-" + Guid.NewGuid().ToString("N"));
		protected readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();

		protected EngineTest()
		{
			EngineLoop.Reset();
			Environment.SetEnvironmentVariable("PAL_PERSISTENT_DATA_PATH", DownloadFolder);
			// Log entries are added and searched under a lock on the list.
			Application.logMessageReceived += OnLog;
		}

		void OnLog(string message, string stackTrace, LogType type)
		{
			lock (Log) Log.Add(message);
		}

		protected bool Logged(string part)
		{
			lock (Log) return Log.Exists(line => line.Contains(part));
		}

		public virtual void Dispose()
		{
			// Unsubscribes before resetting the loop, so messages from teardown do not reach the
			// finished test.
			Application.logMessageReceived -= OnLog;
			EngineLoop.Reset();
			if (Directory.Exists(DownloadFolder))
				Directory.Delete(DownloadFolder, true);
		}
	}
}
