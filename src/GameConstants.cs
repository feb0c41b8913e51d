/// <summary>
/// Fixed values shared by the game: default name, coin amounts, free-gift seconds, the notification
/// period, the death count for the ads banner, spawn-zone distance, spawned-object lifetime,
/// preference key names and store identifiers. Being const, each is copied into the code that uses
/// it.
/// </summary>
public static class GameConstants
{
	public const string DEFAULT_NAME = "default";

	// Percent chances are rolled with Random.Range(0, maxPercentForRandomRande) against them.
	public const int maxPercentForRandomRande = 100;

	public const int initPlayerDataCoins = 0;
	public const int freeRewardCoinsCount = 100;
	public const int firstSecondsForFreeGift = 300;
	public const int secondsForFreeGift = 3600;
	public const int minPeriodForNotification = 60;
	public const int countDeathForAdsBanner = 3;

	public const float borderSpawnZoneFromCamera = 2f;
	public const float maxLiveTimeForSpawnableObjectsFromMapSpawn = 30f;

	public const string isNeedShowBanners_prefKey = "isNeedShowBanners";
	public const string canShowRateUs_smartNews_prefKey = "canShowRateUs_smartNews";

	public const string AppodealKey = "appodeal-key";
	public const string StoreUrl = "https://play.google.com/store/apps/details?id=com.zombieshooter";
}
