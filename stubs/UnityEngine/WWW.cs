// Stand-in for the Unity engine (UnityEngine): WWW, file:// and http:// downloads on a background task
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		volatile float m_Progress;
		byte[] m_Bytes;
		string m_Error;
		AssetBundle m_Bundle;
		bool m_BundleMade;

		public WWW(string url) { this.url = url; Task.Run(() => Load(url, m_Cancel.Token)); }

		public string url { get; }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : m_Progress; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public int bytesDownloaded { get { return bytes.Length; } }
		public string text { get { var s = Encoding.UTF8.GetString(bytes); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
		public AssetBundle assetBundle {
			get {
				if (!m_BundleMade && m_Done && m_Error == null) {
					m_BundleMade = true;
					m_Bundle = AssetBundle.LoadFromMemory(m_Bytes);
					if (m_Bundle != null) m_Bundle.m_Name = Path.GetFileName(url.Split('?')[0]);
				}
				return m_Bundle;
			}
		}
		public override bool keepWaiting { get { return !m_Done; } }
		public void Dispose() { m_Cancel.Cancel(); }

		static string Reason(HttpResponseMessage resp) {
			string n = Enum.IsDefined(resp.StatusCode) ? resp.StatusCode.ToString() : null;
			return n == null ? resp.ReasonPhrase : Regex.Replace(n, "(?<=[a-z])(?=[A-Z])", " ");
		}

		async Task Load(string address, CancellationToken token) {
			try {
				if (address.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
					string path = address.Substring(7);
					if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
					if (!File.Exists(path)) {
						string un = Uri.UnescapeDataString(path);
						if (!File.Exists(un)) throw new FileNotFoundException("Could not find file '" + path + "'.", path);
						path = un;
					}
					m_Bytes = await File.ReadAllBytesAsync(path, token);
				} else {
					using (var resp = await s_Http.GetAsync(address, HttpCompletionOption.ResponseHeadersRead, token)) {
						long len = resp.Content.Headers.ContentLength ?? -1;
						using (var s = await resp.Content.ReadAsStreamAsync(token)) {
							var ms = new MemoryStream();
							var buf = new byte[65536];
							int n;
							while ((n = await s.ReadAsync(buf, 0, buf.Length, token)) > 0) {
								ms.Write(buf, 0, n);
								if (len > 0) m_Progress = Math.Min(0.99f, (float)ms.Length / len);
							}
							m_Bytes = ms.ToArray();
						}
						if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + Reason(resp);
					}
				}
			}
			catch (Exception e) { m_Error = e.GetType().Name + ": " + e.Message; m_Bytes = null; }
			finally { m_Done = true; }
		}
	}
}
