// Stands in for the Appodeal ads SDK (AppodealAds.Unity.Api/Common): every initialized ad type is filled at once, shows are logged.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public const int REWARDED_VIDEO = 128;

		// Tests set this false to play an ad network that has nothing to show.
		public static bool hasFill = true;

		static int initializedTypes;
		static IInterstitialAdListener interstitialListener;
		static IRewardedVideoAdListener rewardedVideoListener;

		public static void disableLocationPermissionCheck()
		{
			Debug.Log("Appodeal: location permission check disabled");
		}

		public static void initialize(string appKey, int adTypes)
		{
			initializedTypes |= adTypes;
			Debug.Log("Appodeal: initialize " + appKey + " types " + adTypes);
		}

		public static void setInterstitialCallbacks(IInterstitialAdListener listener)
		{
			interstitialListener = listener;
		}

		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
		{
			rewardedVideoListener = listener;
		}

		public static bool isLoaded(int adTypes)
		{
			// Reports ready once its type is initialized; the real SDK is ready only after an ad
			// has loaded, and this stub never sends a loaded callback.
			return hasFill && (initializedTypes & adTypes) != 0;
		}

		public static void show(int adTypes)
		{
			show(adTypes, "default");
		}

		public static void show(int adTypes, string placement)
		{
			if (!isLoaded(adTypes))
			{
				Debug.Log("Appodeal: nothing loaded to show for types " + adTypes);
				return;
			}
			Debug.Log("Appodeal: show types " + adTypes + " at " + placement);
			// Callbacks fire at once and only for rewarded video, with amount 0; interstitial
			// listeners are never called.
			if ((adTypes & REWARDED_VIDEO) != 0 && rewardedVideoListener != null)
			{
				rewardedVideoListener.onRewardedVideoShown();
				rewardedVideoListener.onRewardedVideoFinished(0, "");
				rewardedVideoListener.onRewardedVideoClosed();
			}
		}

		public static void hide(int adTypes)
		{
			Debug.Log("Appodeal: hide types " + adTypes);
		}
	}
}

namespace AppodealAds.Unity.Common
{
	public interface IInterstitialAdListener
	{
		void onInterstitialLoaded();
		void onInterstitialFailedToLoad();
		void onInterstitialShown();
		void onInterstitialClosed();
		void onInterstitialClicked();
	}

	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded();
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoFinished(int amount, string name);
		void onRewardedVideoClosed();
	}
}
