using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class EngineTests : GameTestBase
{
	// A zip of text assets in the test folder, as a file:// url.
	string Bundle(string name, string assetPath, string text)
	{
		// dataDir is the test data folder set up by the base class.
		string path = Path.Combine(dataDir, name + ".zip");
		using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
		using (StreamWriter writer = new StreamWriter(zip.CreateEntry(assetPath).Open()))
			writer.Write(text);
		return new Uri(path).AbsoluteUri;
	}

	[Fact]
	public void LoadLooksInLoadedBundlesBeforeResources()
	{
		Resources.Register("XML/levels", new TextAsset("levels from resources"));
		Resources.Register("XML/names", new TextAsset("names from resources"));
		string url = Bundle("main", "Assets/Resources/XML/levels.xml", "levels from bundle");
		ResourcesManager.Instance.Init(new List<BundleLoadInfo> { new BundleLoadInfo(ResourcesManager.MainBundleKey, url, 1, 100) }, false);
		AssetBundle loaded = null;
		string error = null;

		ResourcesManager.LoadBundle(ResourcesManager.MainBundleKey, b => loaded = b, e => error = e);
		// One frame is enough for the file bundle to finish loading.
		Engine.Frame();

		Assert.Null(error);
		Assert.NotNull(loaded);
		// The bundle entry under Assets/Resources answers the key XML/levels, so it wins over the
		// registered resource.
		Assert.Equal("levels from bundle", ((TextAsset)ResourcesManager.Load("XML/levels")).text);
		// The bundle has no names entry, so the lookup falls back to Resources.
		Assert.Equal("names from resources", ((TextAsset)ResourcesManager.Load("XML/names")).text);
	}

	[Fact]
	public void DownloadAndCacheProgressWeighsCachedBundlesBySize()
	{
		bool completed = false;
		ResourcesManager.Instance.onDownloadAndCacheCompleted = () => completed = true;
		// The last numbers, 300 and 100, are the weights that progress is measured by.
		ResourcesManager.Instance.Init(new List<BundleLoadInfo>
		{
			new BundleLoadInfo("a", Bundle("a", "Assets/Resources/a.txt", "a"), 1, 300),
			new BundleLoadInfo("b", Bundle("b", "Assets/Resources/b.txt", "b"), 1, 100),
		}, false);
		Assert.Equal(0f, ResourcesManager.DownloadAndCacheProgress);

		ResourcesManager.DownloadAndCacheAssets();
		Engine.Frames(3);

		Assert.True(completed);
		// Both bundles are cached: (300 + 100) / 400 = 1.
		Assert.Equal(1f, ResourcesManager.DownloadAndCacheProgress, 3);
	}

	[Fact]
	public void DownloadAndCacheStopsAtTheFirstFailedBundle()
	{
		string failure = null;
		bool completed = false;
		ResourcesManager.Instance.onDownloadAndCacheFailed = e => failure = e;
		ResourcesManager.Instance.onDownloadAndCacheCompleted = () => completed = true;
		ResourcesManager.Instance.Init(new List<BundleLoadInfo>
		{
			new BundleLoadInfo("a", Bundle("a", "Assets/Resources/a.txt", "a"), 1, 300),
			new BundleLoadInfo("b", new Uri(Path.Combine(dataDir, "missing.zip")).AbsoluteUri, 1, 100),
		}, false);

		ResourcesManager.DownloadAndCacheAssets();
		Engine.Frames(3);

		Assert.NotNull(failure);
		Assert.False(completed);
		// Only the first bundle counted: 300 / (300 + 100) = 0.75. The failed one adds nothing,
		// and loading stops there.
		Assert.Equal(0.75f, ResourcesManager.DownloadAndCacheProgress, 3);
	}

	// Runs the check with HTTP_PROXY pointing at the given port of this machine.
	static bool CheckInternetThroughProxy(int port)
	{
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + port);
		try
		{
			IEnumerator check = NetworkTools.CheckInternet();
			check.MoveNext();
			WWW www = (WWW)check.Current;
			// The loop polls in 10 ms steps, for at most about 10 seconds.
			for (int waited = 0; www.keepWaiting && waited < 10000; waited += 10)
				Thread.Sleep(10);
			// The second MoveNext resumes after the yield, and HasInternet is set from the
			// request's outcome.
			check.MoveNext();
			return NetworkTools.HasInternet;
		}
		finally
		{
			// The variable is cleared even if the check throws, so other tests do not go through
			// the proxy.
			Environment.SetEnvironmentVariable("HTTP_PROXY", null);
		}
	}

	[Fact]
	public void CheckInternetReportsWhetherTheProxyAnswers()
	{
		TcpListener server = StartLocalServer();
		int port = ((IPEndPoint)server.LocalEndpoint).Port;

		Assert.True(CheckInternetThroughProxy(port));
		// Stopping the listener closes the port, so the second check is refused.
		server.Stop();

		// The port is closed now: the request is refused.
		Assert.False(CheckInternetThroughProxy(port));
	}
}
