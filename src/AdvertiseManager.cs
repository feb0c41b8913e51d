/*
 * Wraps the Appodeal SDK for a banner and a rewarded video, and turns a finished video into a coin
 * reward through a delegate. A lazily created singleton GameObject survives scene loads and is
 * registered in Init as both the interstitial and the rewarded-video listener, so Init must run
 * before Show. Until any load, fail or shown callback arrives, Show pays the free coin amount at
 * once and sets a flag. The next rewarded-finish callback then clears that flag and pays nothing.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdvertiseManager : MonoBehaviour,IInterstitialAdListener,IRewardedVideoAdListener
{
    /// <summary>
    /// Passed to Appodeal as an ad type: ORed with REWARDED_VIDEO in initialize, then used alone
    /// for isLoaded, show and hide of the banner.
    /// </summary>
    const int BannerAdType = 1;

    public OnVideoFinished onVideoFinishedDelegates;
    static AdvertiseManager instance;
    static bool isInited;
    /// <summary>
    /// Set only by Show when it has already paid. onRewardedVideoFinished consumes it once: it
    /// resets it and returns without calling the delegate.
    /// </summary>
    static bool isAlreadyAddCointOnAndroid;

    /// <summary>
    /// The first access creates the host object and component. DontDestroyOnLoad keeps the same
    /// listener registered with Appodeal across scene changes.
    /// </summary>
    public static AdvertiseManager Instance{
        get{
            if (instance == null)
            {
                GameObject go = new GameObject("_AdvertiseManager");
                instance = go.AddComponent(typeof(AdvertiseManager)) as AdvertiseManager;
                DontDestroyOnLoad(instance.gameObject);
            }            
            return instance;
        }
    }

    private void Awake()
    {
    }

    /// <summary>
    /// Runs its body once per process. The isInited guard stops repeated initialize and callback
    /// registration.
    /// </summary>
    public static void Init ()
    {
        if (!isInited)
        {            
            Debug.LogError ("XXX AdvertiseManager:Init()");
            Appodeal.disableLocationPermissionCheck();
            Appodeal.initialize(GameConstants.AppodealKey, BannerAdType | Appodeal.REWARDED_VIDEO);
        	// Reading Instance here creates the singleton, so the next line can use the field
        	// directly. Swapping these two lines would pass null.
        	Appodeal.setInterstitialCallbacks(Instance);
            Appodeal.setRewardedVideoCallbacks(instance);
            isInited = true;
        }
    }

    public static bool HasVideo()
    {
        Debug.LogError ("XXX hasVideo: "+Appodeal.isLoaded (Appodeal.REWARDED_VIDEO));
        return Appodeal.isLoaded (Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// Reads the instance field directly, so Init or Instance must have run first.
    /// </summary>
    public static void Show()
    {
        Debug.LogError ("XXX AdvertiseManager: try show ad video");
        Appodeal.show (Appodeal.REWARDED_VIDEO);
        // For example, right after start isNeedForceAddCoins is still true. Show pays
        // freeRewardCoinsCount now, and a later onRewardedVideoFinished(5, name) is swallowed
        // instead of paying 5.
        if (isNeedForceAddCoins)
        {
            if (instance.onVideoFinishedDelegates != null)
            {
                isAlreadyAddCointOnAndroid = true;
                instance.onVideoFinishedDelegates (GameConstants.freeRewardCoinsCount);
            }
        }
        else
        {
            // Cleared so the finish callback performs the payment itself.
            isAlreadyAddCointOnAndroid = false;
        }
    }

    public static void ShowBanner(){
        Debug.LogError ("XXX try ShowBanner");
        if(Appodeal.isLoaded (BannerAdType))
        {
			Appodeal.show(BannerAdType, "banner");
        }else {
            Debug.LogError ("XXX no loaded banner");
        }
    }

    /// <summary>
    /// Starts true. Every load, fail and shown callback of either ad type sets it false, and
    /// nothing shown here sets it true again.
    /// </summary>
    static bool isNeedForceAddCoins = true;

    public static void HideAll()
    {
        Appodeal.hide (BannerAdType);
        Appodeal.hide (Appodeal.REWARDED_VIDEO);
    }

    #region AppodealAds.Unity.Common.IInterstitialAdListener implementation

    public void onInterstitialLoaded ()
    {
        isNeedForceAddCoins = false;
        Debug.LogError ("XXX onInterstitialLoaded");
    }

    public void onInterstitialFailedToLoad ()
    {
        isNeedForceAddCoins = false;
        Debug.LogError ("XXX FAIL onInterstitialFailedToLoad");
    }

    public void onInterstitialShown ()
    {
        isNeedForceAddCoins = false;
        Debug.LogError ("XXX onInterstitialShown");
    }

    public void onInterstitialClosed ()
    {
       
    }

    public void onInterstitialClicked ()
    {
       
    }

    #endregion

    #region AppodealAds.Unity.Common.IRewardedVideoAdListener implementation

    public void onRewardedVideoLoaded ()
    {
        isNeedForceAddCoins = false;
        Debug.LogError ("XXX video loaded");
    }

    public void onRewardedVideoFailedToLoad ()
    {
        isNeedForceAddCoins = false;
        Debug.LogError ("XXX video onRewardedVideoFailedToLoad");
    }

    public void onRewardedVideoShown ()
    {
        isNeedForceAddCoins = false;
    }

    /// <summary>
    /// An amount of 0 is replaced by freeRewardCoinsCount, so a zero-reward video still pays the
    /// default.
    /// </summary>
    public void onRewardedVideoFinished (int amount, string name)
    {
        Debug.LogError("XXX AdvertiseManager: rewarded: " + amount + "  " + name);
        if (amount == 0)
        {
            amount = GameConstants.freeRewardCoinsCount;
        }
        if (isAlreadyAddCointOnAndroid)
        {
            isAlreadyAddCointOnAndroid = false;
            return;
        }
        if(onVideoFinishedDelegates!=null){
            onVideoFinishedDelegates(amount);
        }
    }

    public void onRewardedVideoClosed ()
    {
        
    }

    #endregion

    public delegate void OnVideoFinished(int coinsAmount);

}
