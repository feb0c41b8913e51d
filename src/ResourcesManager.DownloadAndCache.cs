using System.Collections;
using UnityEngine;

public partial class ResourcesManager
{
	/// <summary>
	/// Downloads every bundle given to Init into the cache, one at a time, without keeping them loaded.
	/// Each finished bundle adds its BytesSize to bytesCached; the first failure stops the rest.
	/// </summary>
	private IEnumerator DownloadAndCacheAssetsCoroutine()
	{
		if (IsDisableAssetsBundles)
		{
			if (onDownloadAndCacheCompleted != null)
				onDownloadAndCacheCompleted();
			yield break;
		}

		while (currentDownloadProcess != null)
			yield return null;

		bytesCached = 0;
		totalCacheBytes = 0;
		foreach (BundleLoadInfo bundleInfo in bundlesLoadInfo.Values)
			totalCacheBytes += bundleInfo.BytesSize;

		while (!Caching.ready)
			yield return null;

		foreach (BundleLoadInfo bundleInfo in bundlesLoadInfo.Values)
		{
			string error = null;
			currentDownloadProcessBundleInfo = bundleInfo;

			using(currentDownloadProcess = WWW.LoadFromCacheOrDownload(bundleInfo.Url, bundleInfo.Version))
			{
				yield return currentDownloadProcess;

				error = currentDownloadProcess.error;
				if (error == null && currentDownloadProcess.assetBundle == null)
					error = "UNKNOWN_ERROR";
				
				// The bundle stays in the cache; LoadBundle loads it from there when it is needed.
				if (error == null)
					currentDownloadProcess.assetBundle.Unload(false);

				currentDownloadProcess = null;
				currentDownloadProcessBundleInfo = null;
			}

			if (error != null)
			{
				Debug.LogError(string.Format("ERROR: ResourcesManager: Failed to cache {0}. {1}", bundleInfo.Url, error));
				
				if (onDownloadAndCacheFailed != null)
					onDownloadAndCacheFailed(error);
				
				yield break;
			}

			bytesCached += bundleInfo.BytesSize;
		}

		Debug.Log("ResourcesManager: All bundles cached");

		if (onDownloadAndCacheCompleted != null)
			onDownloadAndCacheCompleted();
	}
}
