/*
 * Runs AssetbundleDownloader against the local AssetServer and against a one-shot TCP listener.
 * The server checks the ToFile, TextContent and InMemory save modes and the failure for a missing
 * name. The listener checks that a body cut short, or sent without a length, fails and saves
 * nothing.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Pal.Tests
{
	public class DownloaderHttpModeTests : EngineTest
	{
		static AssetbundleDownloader Download(string name, ABSaveMode mode)
		{
			var downloader = new GameObject("Downloader").AddComponent<AssetbundleDownloader>();
			downloader.SetDownloadParams(name, mode, false);
			// Downloads here finish within 100 frames, one way or the other.
			EngineLoop.RunUntil(() => downloader.IsDownloadOK || downloader.IsDownloadFailed, 100);
			return downloader;
		}

		[Fact]
		public void SavesTheBundleToFileReadsItsTextAndKeepsItInMemory()
		{
			using var server = new AssetServer();
			var toFile = Download("lua/main", ABSaveMode.ToFile);
			Assert.True(toFile.IsDownloadOK);
			// A ToFile bundle is saved under BUNDLE_REAL_PATH() as the name plus ".assetbundle".
			string saved = CrossPlatformAttribute.BUNDLE_REAL_PATH() + "lua/main.assetbundle";
			Assert.Equal("assets/export/lua/main.lua", AssetBundle.LoadFromFile(saved).GetAllAssetNames()[0]);

			var text = Download("config.release", ABSaveMode.TextContent);
			Assert.True(text.IsDownloadOK);
			Assert.Equal(File.ReadAllText(Path.Combine(server.Sources, "config.release.txt")), text.AssetbundleContent);

			var inMemory = Download("version", ABSaveMode.InMemory);
			Assert.True(inMemory.IsDownloadOK);
			Assert.Equal(new[] { "assets/export/version.txt" }, inMemory.ABInMemory.GetAllAssetNames());
		}

		[Fact]
		public void ANameTheServerDoesNotHaveFailsWithItsStatusCode()
		{
			using var server = new AssetServer();
			var downloader = Download("lua/missing", ABSaveMode.ToFile);
			Assert.True(downloader.IsDownloadFailed);
			Assert.True(Logged("protocol error and StatusCode is NotFound"));
			Assert.False(File.Exists(CrossPlatformAttribute.BUNDLE_REAL_PATH() + "lua/missing.assetbundle"));
		}

		[Theory]
		[InlineData("Content-Length: 1000\r\n")]
		[InlineData("")]
		public void AConnectionDroppedBeforeTheEndOfTheBundleOrABundleWithoutItsLengthFails(string lengthHeader)
		{
			// The listener takes AssetServer's port, so the downloader's usual URL reaches this
			// hand-written reply instead.
			var listener = new TcpListener(IPAddress.Loopback, new Uri(AssetServer.Url).Port);
			listener.Start();
			Task.Run(() =>
			{
				using (TcpClient client = listener.AcceptTcpClient())
				{
					NetworkStream stream = client.GetStream();
					var request = new StreamReader(stream);
					// The request headers are read up to the blank line before the reply is
					// written.
					while (!string.IsNullOrEmpty(request.ReadLine())) { }
					// The body is just the two bytes "PK". With a declared length of 1000 the
					// connection closes 998 bytes short. Without one, the body simply ends at the
					// close.
					stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\n" + lengthHeader + "\r\nPK"));
				}
			});
			var downloader = Download("lua/main", ABSaveMode.ToFile);
			listener.Stop();

			Assert.True(downloader.IsDownloadFailed);
			// Both cases fail, but "read length error" is logged only when a length was declared.
			Assert.Equal(lengthHeader != "", Logged("read length error"));
			Assert.False(File.Exists(CrossPlatformAttribute.BUNDLE_REAL_PATH() + "lua/main.assetbundle"));
		}
	}
}
