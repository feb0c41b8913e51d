/*
 * Keeps a registry of downloadable asset bundles and a cache of loaded ones on a singleton that is
 * created on first use and survives scene loads. Init replaces the registry. LoadBundle runs a
 * coroutine that fetches a registered bundle through Unity's versioned cache and stores it under
 * its key. Load then searches the loaded bundles before falling back to the Resources folder. One
 * current-download pair of fields is shared by the load coroutine and the progress property, so
 * each load waits until that pair is free.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BundleLoadInfo
{
	public BundleLoadInfo(string name, string url, int version, long bytesSize)
	{
		Name = name;
		Url = url;
		Version = version;
		BytesSize = bytesSize;
	}

	public string Url { get; private set; }
	public int Version { get; private set; }
	public long BytesSize { get; private set; }
	public string Name { get; private set; }
}

public partial class ResourcesManager : MonoBehaviour
{
	public const string MainBundleKey = "main";
	
	public delegate void OnDownloadAndCacheCompleted();
	public delegate void OnDownloadAndCacheFailed(string error);
	public delegate void OnLoadBundleCompleted(AssetBundle bundle);
	public delegate void OnLoadBundleFailed(string error);

	public OnDownloadAndCacheFailed onDownloadAndCacheFailed;
	public OnDownloadAndCacheCompleted onDownloadAndCacheCompleted;

	/// <summary>
	/// Registry filled by Init and keyed by bundle name; loadedBundles uses the same keys once a
	/// bundle has been fetched.
	/// </summary>
	private Dictionary<string, BundleLoadInfo> bundlesLoadInfo = new Dictionary<string, BundleLoadInfo>();
	private Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();
	
	private BundleLoadInfo currentDownloadProcessBundleInfo;
	private WWW currentDownloadProcess;

	private long bytesCached;
	private long totalCacheBytes;

	private bool IsDisableAssetsBundles {get; set;}
	
	private static string[] dontUnloadBundlesKeys = new string[] { MainBundleKey };
	
	private static ResourcesManager mInstance = null;
	
	/// <summary>
	/// On first use, creates a GameObject carrying this component and keeps it across scene loads;
	/// OnDestroy resets the field, so the next access builds a fresh one.
	/// </summary>
	public static ResourcesManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject singletonObject = new GameObject("_ResourcesManager");
				mInstance = (ResourcesManager)singletonObject.AddComponent(typeof(ResourcesManager));
				DontDestroyOnLoad(singletonObject);
			}
			return mInstance;
		}
	}

	void OnDestroy ()
	{
		mInstance = null;
	}

	void Clear()
	{
		// The keys are copied first because UnloadBundle removes entries from loadedBundles while
		// this loop is running.
		foreach (string key in loadedBundles.Keys.ToList())
			UnloadBundle(key);
		
		loadedBundles.Clear();
	    bundlesLoadInfo.Clear();
		currentDownloadProcessBundleInfo = null;
		currentDownloadProcess = null;
		bytesCached = 0;
		totalCacheBytes = 0;
		IsDisableAssetsBundles = false;
	}
	
	/// <summary>
	/// Unloads all bundles and resets state before registering. A repeated Name keeps the last
	/// entry, and the method returns true in every case.
	/// </summary>
	public bool Init(List<BundleLoadInfo> bundlesInfo, bool isDisableAssetsBundles)
	{
		Clear ();
		IsDisableAssetsBundles = isDisableAssetsBundles;

		foreach (var bundleInfo in bundlesInfo)
			bundlesLoadInfo[bundleInfo.Name] = bundleInfo;
		
		return true;
	}

	public static void DownloadAndCacheAssets()
	{
		Instance.StartCoroutine(Instance.DownloadAndCacheAssetsCoroutine());
	}

	public static float DownloadAndCacheProgress
	{
		get
		{
			// Returns 0 while totalCacheBytes is 0. Example: with a total of 1000, 400 bytes
			// cached and a 300-byte bundle half downloaded, the result is 0.4 + 0.3 × 0.5 = 0.55.
			if (Instance.totalCacheBytes > 0f)
			{
				float progress = ((float)Instance.bytesCached)/Instance.totalCacheBytes;
				
				float currentLoadProgress = Instance.currentDownloadProcess != null ?
					((float)Instance.currentDownloadProcessBundleInfo.BytesSize)/Instance.totalCacheBytes*Instance.currentDownloadProcess.progress : 0f;
				
				return progress + currentLoadProgress;
			}

			return 0f;			
		}
	}
	
	private IEnumerator LoadBundleCoroutine(string bundleLoadInfoKey, OnLoadBundleCompleted onCompleted, OnLoadBundleFailed onError)
	{
		// Waits while another download holds the shared WWW field, because progress and cleanup
		// follow a single current download.
		while (currentDownloadProcess != null)
			yield return null;
		
		Debug.Log("ResourcesManager: Start loading bundle: " + bundleLoadInfoKey);

		if (loadedBundles.ContainsKey(bundleLoadInfoKey))
		{
			Debug.Log("ResourcesManager: Bundle already loaded");
			
			if (onCompleted != null)
				onCompleted(loadedBundles[bundleLoadInfoKey]);
			
			yield break;
		}
		
		// Set before the download starts, so DownloadAndCacheProgress can weight the in-flight WWW
		// by this bundle's size.
		currentDownloadProcessBundleInfo = bundlesLoadInfo.ContainsKey(bundleLoadInfoKey) ? bundlesLoadInfo[bundleLoadInfoKey] : null;

		if (currentDownloadProcessBundleInfo == null)
		{
			Debug.LogError(string.Format ("ERROR: ResourcesManager: Failed to download. Can not get bundleLoadInfo for key: {0}", bundleLoadInfoKey));
			
			if (onError != null)
				onError("UNKNOWN_ERROR");
			
			yield break;
		}
		
		string url = currentDownloadProcessBundleInfo.Url;
		int version = currentDownloadProcessBundleInfo.Version;

		while (!Caching.ready)
			yield return null;

		Debug.Log(string.Format("ResourcesManager: Start loading bundle: {0} version: {1} from url: {2}", bundleLoadInfoKey, version, url));

		// Uses the cached copy when one exists for this url and version and downloads it
		// otherwise; the using block disposes the WWW once this block finishes.
		using(currentDownloadProcess = WWW.LoadFromCacheOrDownload(url, version))
		{
			yield return currentDownloadProcess;
			
			if (currentDownloadProcess.error != null) 
			{
				Debug.LogError(string.Format("ERROR: ResourcesManager: Failed to download {0}. {1}", url, currentDownloadProcess.error));
				
				if (onError != null)
					onError(currentDownloadProcess.error);
			}
			else 
			{
				AssetBundle donloadedBundle = currentDownloadProcess.assetBundle;

				if (donloadedBundle == null)
				{
					Debug.LogError(string.Format("ERROR: ResourcesManager: Failed to download {0}. Bundle is NULL", url));
					
					if (onError != null)
						onError("UNKNOWN_ERROR");
				}
				else
				{
					Debug.Log(string.Format("ResourcesManager: Completed loading bundle: {0} version: {1} from url: {2}", bundleLoadInfoKey, version, url));
					
					loadedBundles[bundleLoadInfoKey] = donloadedBundle;
					
					if(onCompleted != null)
						onCompleted(currentDownloadProcess.assetBundle);
				}
			}
			
			// Cleared on success and on both failure paths, so waiting coroutines can go on and
			// progress stops counting this bundle.
			currentDownloadProcess = null;
			currentDownloadProcessBundleInfo = null;
		}
	}

    public static void LoadBundle(string bundleLoadInfoKey, OnLoadBundleCompleted onCompleted, OnLoadBundleFailed onError) 
	{
		// With bundles disabled, callers get onCompleted(null) at once, before this method
		// returns, and no coroutine is started.
		if (Instance.IsDisableAssetsBundles)
		{
			if (onCompleted != null)
				onCompleted(null);
			return;
		}
		Instance.StartCoroutine(Instance.LoadBundleCoroutine(bundleLoadInfoKey, onCompleted, onError));
	}

	public static void UnloadBundle(string bundleKey)
	{
		if (Instance.loadedBundles.ContainsKey(bundleKey))
		{
			Debug.Log("ResourcesManager: Unload bundle: " + bundleKey);
			// Unload(false) frees the bundle but leaves assets already loaded from it in use.
			Instance.loadedBundles[bundleKey].Unload(false);
			Instance.loadedBundles.Remove(bundleKey);
		}
	}

	public static UnityEngine.Object Load(string path, AssetBundle bundle = null)
	{
		if (string.IsNullOrEmpty(path))
		{
			Debug.LogError("ERROR: ResourcesManager: Failed to load resource, path is NULL");
			return null;
		}

		// Search order: the passed bundle first, then every other loaded bundle (skipping any with
		// the same name), then Resources.
		List<AssetBundle> bundles = new List<AssetBundle>();
		
		foreach (AssetBundle b in Instance.loadedBundles.Values)
		{
			if (bundle == null || b.name != bundle.name)
				bundles.Add(b);
		}

		if (bundle != null)
			bundles.Insert(0, bundle);

		foreach (AssetBundle b in bundles)
		{
			string[] pathVariants = null;

			// A path that already contains "Assets" is matched as given; any other path is tried
			// under Assets/Resources/ with the root and language folders added.
			if (!path.Contains("Assets"))
			{
				string assetPath = "Assets/Resources/";
				pathVariants = new string[]
				{
					assetPath + RootPath + path,
					assetPath + RootPath + LangRootPath + path,
					assetPath + LangRootPath + path,
					assetPath + path,
				};

			}
			else
			{
				pathVariants = new string[] 
				{
					path
				};
			}
			
			List<string> allAssetNames = new List<string>(b.GetAllAssetNames());
			
			foreach (string pathVariant in pathVariants)
			{
				// The first asset name that contains the lowercased variant wins, so "ui/btn"
				// would also match "assets/resources/ui/btn_big.prefab".
				string resourceName = allAssetNames.FirstOrDefault(s => s.Contains(pathVariant.ToLower()));
				if (!string.IsNullOrEmpty(resourceName))
				{
					return b.LoadAsset(resourceName);
				}
			}

		}

		// Example for "Icons/coin" with EN: "Android/Icons/coin", "Android/En/Icons/coin",
		// "En/Icons/coin", "Icons/coin". For other locales the language part is empty, so the
		// variants repeat.
		string[] resourcePaths = new string[]
		{
			RootPath + path,
			RootPath + LangRootPath + path,
			LangRootPath + path,
			path,
		};
		
		foreach (string resourcepath in resourcePaths)
		{
			UnityEngine.Object resource = Resources.Load(resourcepath);
			if (resource != null)
				return resource;
		}

		return null;
	}

	private static string LangRootPath
	{
		get
		{
			string path = string.Empty;
			Locale locale = PlayerPrefsManager.CurrentLocale;
			// Only EN adds a folder; every other locale gives the empty string.
			if (locale == Locale.EN)
			{
				path = "En/";
			}
			return path;
		}
	}
	
	private static string RootPath
	{
		get
		{
			string path = string.Empty;

		    path = "Android/";
            
			return path;
		}
	}
}
