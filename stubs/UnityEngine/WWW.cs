// Stands in for Unity's WWW downloads (HttpClient with the proxy from HTTP_PROXY, file:// from disk), asset bundles (zips of text assets) and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>A download a coroutine can yield on: it waits until the download is done.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		// Bundles already downloaded, by url and version.
		static Dictionary<(string, int), byte[]> cache = new Dictionary<(string, int), byte[]>();

		readonly string url;
		readonly Task task;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile float downloaded;
		byte[] data;
		string failure;
		AssetBundle bundle;

		public WWW(string url) : this(url, -1) { }

		WWW(string url, int version)
		{
			this.url = url;
			byte[] cached;
			lock (cache)
				cache.TryGetValue((url, version), out cached);
			if (cached != null)
			{
				data = cached;
				task = Task.CompletedTask;
			}
			else if (url.StartsWith("file://"))
			{
				Fetch(() => File.ReadAllBytes(new Uri(url).LocalPath), version);
				task = Task.CompletedTask;
			}
			else
				task = Task.Run(() => Fetch(() => Download().GetAwaiter().GetResult(), version));
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, version);
		}

		void Fetch(Func<byte[]> read, int version)
		{
			try
			{
				data = read();
				if (version >= 0)
					lock (cache)
						cache[(url, version)] = data;
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		async Task<byte[]> Download()
		{
			// The proxy is read for each request, so a test can point it at its own port.
			string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
			HttpClientHandler handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
			if (handler.UseProxy)
				handler.Proxy = new WebProxy(proxy);
			using (HttpClient client = new HttpClient(handler))
			using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
			{
				if (!response.IsSuccessStatusCode)
					throw new Exception((int)response.StatusCode + " " + response.ReasonPhrase);
				long? length = response.Content.Headers.ContentLength;
				MemoryStream result = new MemoryStream();
				Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token);
				byte[] buffer = new byte[8192];
				int n;
				while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
				{
					result.Write(buffer, 0, n);
					if (length > 0)
						downloaded = (float)result.Length / length.Value;
				}
				return result.ToArray();
			}
		}

		public bool isDone { get { return task.IsCompleted; } }

		public override bool keepWaiting { get { return !isDone; } }

		public float progress { get { return isDone ? 1f : downloaded; } }

		/// <summary>Null while downloading and after success; the failure's message otherwise.</summary>
		public string error { get { return isDone ? failure : null; } }

		public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>The downloaded zip read as an asset bundle named after the url's file; null when it is not a zip.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && isDone && data != null)
					bundle = AssetBundle.FromZip(data, Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath));
				return bundle;
			}
		}

		public void Dispose()
		{
			cancel.Cancel();
		}

		internal static void ClearCache()
		{
			lock (cache)
				cache.Clear();
		}
	}

	public class AssetBundle : Object
	{
		// Lower-case entry path -> contents.
		Dictionary<string, byte[]> assets = new Dictionary<string, byte[]>();

		internal static AssetBundle FromZip(byte[] zip, string name)
		{
			AssetBundle bundle = new AssetBundle { name = name };
			try
			{
				using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
					foreach (ZipArchiveEntry entry in archive.Entries)
					{
						if (entry.FullName.EndsWith("/"))
							continue;
						MemoryStream contents = new MemoryStream();
						using (Stream s = entry.Open())
							s.CopyTo(contents);
						bundle.assets[entry.FullName.ToLowerInvariant()] = contents.ToArray();
					}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("AssetBundle: " + name + " is not a zip of assets");
				return null;
			}
			return bundle;
		}

		public string[] GetAllAssetNames()
		{
			return new List<string>(assets.Keys).ToArray();
		}

		/// <summary>The named entry as a TextAsset called after its file; null when the bundle holds no such entry.</summary>
		public Object LoadAsset(string name)
		{
			byte[] contents;
			if (!assets.TryGetValue(name.ToLowerInvariant(), out contents))
				return null;
			return new TextAsset(contents, Path.GetFileNameWithoutExtension(name));
		}

		/// <summary>Frees the bundle's contents; assets already loaded from it stay usable.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			assets.Clear();
		}
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}
}
