using System.IO;
using UnityEngine;
using Xunit;

namespace Pal.Tests
{
	public class DownloaderHttpModeTests : EngineTest, IClassFixture<AssetServer>
	{
		readonly AssetServer _server;

		public DownloaderHttpModeTests(AssetServer server) { _server = server; }

		static AssetbundleDownloader Download(string name, ABSaveMode mode)
		{
			var downloader = new GameObject("Downloader").AddComponent<AssetbundleDownloader>();
			downloader.SetDownloadParams(name, mode, false);
			EngineLoop.RunUntil(() => downloader.IsDownloadOK || downloader.IsDownloadFailed, 100);
			return downloader;
		}

		[Fact]
		public void SavesTheBundleToFileReadsItsTextAndKeepsItInMemory()
		{
			var toFile = Download("lua/main", ABSaveMode.ToFile);
			Assert.True(toFile.IsDownloadOK);
			string saved = CrossPlatformAttribute.BUNDLE_REAL_PATH() + "lua/main.assetbundle";
			Assert.Equal("assets/export/lua/main.lua", AssetBundle.LoadFromFile(saved).GetAllAssetNames()[0]);

			var text = Download("config.release", ABSaveMode.TextContent);
			Assert.True(text.IsDownloadOK);
			Assert.Equal(File.ReadAllText(Path.Combine(_server.Sources, "config.release.txt")), text.AssetbundleContent);

			var inMemory = Download("version", ABSaveMode.InMemory);
			Assert.True(inMemory.IsDownloadOK);
			Assert.Equal(new[] { "assets/export/version.txt" }, inMemory.ABInMemory.GetAllAssetNames());
		}

		[Fact]
		public void ANameTheServerDoesNotHaveFailsWithItsStatusCode()
		{
			var downloader = Download("lua/missing", ABSaveMode.ToFile);
			Assert.True(downloader.IsDownloadFailed);
			Assert.True(Logged("protocol error and StatusCode is NotFound"));
			Assert.False(File.Exists(CrossPlatformAttribute.BUNDLE_REAL_PATH() + "lua/missing.assetbundle"));
		}
	}
}
