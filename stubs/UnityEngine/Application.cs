// Stand-in for the Unity engine (UnityEngine): Application, Time, Screen and Debug (log to standard output)
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static string lastOpenedURL;

		static string Env(string name) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v.Replace('\\', '/').TrimEnd('/'); }
		static string FindDataPath() {
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "002_Assets"))) return Path.Combine(d.FullName, "002_Assets").Replace('\\', '/');
			return Directory.GetCurrentDirectory().Replace('\\', '/');
		}
		public static string dataPath { get { return Env("PAL_DATA_PATH") ?? FindDataPath(); } }
		public static string persistentDataPath {
			get {
				var p = Env("PAL_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "pal", "persistent").Replace('\\', '/');
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string streamingAssetsPath { get { return Env("PAL_STREAMING_ASSETS_PATH") ?? dataPath + "/StreamingAssets"; } }
		/// <summary>
		/// Always reports a local-network connection, whereas Unity reports the device's actual
		/// reachability.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>
		/// Fixed at true, whereas in the Unity editor it is false outside Play Mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform {
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}
		/// <summary>
		/// Only records and logs the URL instead of opening it, as Unity does in the system's
		/// default handler.
		/// </summary>
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("Application.OpenURL: " + url); }
		/// <summary>
		/// Only sets a flag that stops RunUntil, whereas Unity shuts the player down.
		/// </summary>
		public static void Quit() { EngineLoop.QuitRequested = true; }

		internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
	}

	public static partial class Time
	{
		static readonly Stopwatch s_Real = Stopwatch.StartNew();
		static double s_LastFrame = -1;
		static double s_Time;
		public static float time { get { return (float)s_Time; } }
		public static double timeAsDouble { get { return s_Time; } }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int captureFramerate { get; set; }
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float realtimeSinceStartup { get { return (float)s_Real.Elapsed.TotalSeconds; } }

		internal static bool Reached(double t) { return s_Time + 1e-5 >= t; }
		internal static void Advance() {
			double now = s_Real.Elapsed.TotalSeconds;
			float dt = captureFramerate > 0 ? 1f / captureFramerate : s_LastFrame < 0 ? 0.02f : Math.Min((float)(now - s_LastFrame), maximumDeltaTime);
			s_LastFrame = now;
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			s_Time += deltaTime;
		}
		internal static void Reset() {
			s_LastFrame = -1; s_Time = 0; deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			frameCount = 0; timeScale = 1f; captureFramerate = 0;
		}
	}

	public static partial class Screen
	{
		/// <summary>
		/// Settable here, unlike Unity, where Screen.width and Screen.height are read-only.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public static partial class Debug
	{
		static readonly object s_Lock = new object();
		static void Write(LogType type, string msg, string stack) {
			string prefix = type == LogType.Warning ? "[Warning] " : type == LogType.Error || type == LogType.Assert ? "[Error] " : type == LogType.Exception ? "[Exception] " : "";
			lock (s_Lock) {
				Console.WriteLine(prefix + msg + (string.IsNullOrEmpty(stack) ? "" : Environment.NewLine + stack));
				Application.RaiseLog(msg, stack ?? "", type);
			}
		}
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }
		public static void Log(object message) { Write(LogType.Log, Str(message), null); }
		/// <summary>
		/// The context object is ignored, whereas Unity uses it to link the message to that object
		/// in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Str(message), null); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, Str(message), null); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }
		public static void LogException(Exception e, Object context) { LogException(e); }
	}
}
