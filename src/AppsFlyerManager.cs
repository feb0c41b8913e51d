/*
 * Offers static tracking methods and event-key constants, but every method body is empty and
 * getAppsFlyerId returns string.Empty. Calls from AnalyticsManager therefore have no effect.
 */
using UnityEngine;

public class AppsFlyerManager
{
	/// <summary>
	/// Event names paired with game start, end-of-game lifetime and score, screen views and button
	/// clicks. No method shown reads them.
	/// </summary>
	public static string START_GAME_EVENT_KEY = "start_game";
	public static string END_GAME_EVENT_KEY_LIFETIME = "end_game_lifetime";
	public static string END_GAME_EVENT_KEY_SCORE = "end_game_score";

	public static string SCREEN_EVENT_KEY = "screen";
	public static string BUTTON_CLICK_EVENT_KEY = "button_click";

	/// <summary>
	/// Keys for a purchase event and its item id, revenue and currency parameters.
	/// </summary>
	public static string INAPP_EVENT_KEY = "af_purchase";
	public static string INAPP_PURCHASE_ID_PARAM_KEY = "af_content_id";
	public static string INAPP_AMOUNT_PARAM_KEY = "af_revenue";
	public static string INAPP_CURRENCY_PARAM_KEY = "af_currency";

    static bool initDone = false;
	
	public static void Init()
	{
	}

	public static void TrackStartLevelEvent()
	{
	}
	
	public static void TrackScreenEvent(string screen)
	{
	}
	
	public static void TrackButtonClickEvent(string buttonClick)
	{
	}
	
	public static void TrackEndGameEventTime(int lifeTime)
	{
	}
	
	public static void TrackEndGameEventScore(int score)
	{
	}
	
	public static void trackEvent (string eventName, string eventValue)
	{
	}

	public static void setCurrencyCode (string currencyCode)
	{
	}
	
	public static void setCustomerUserID (string customerUserID)
	{
	}
	
	public static void setIsDebug(bool isDebug)
	{
	}
	
	public static void setIsSandbox(bool isSandbox)
	{
	}

	/// <summary>
	/// Always string.Empty, so callers get no identifier.
	/// </summary>
	public static string getAppsFlyerId ()
	{
            return string.Empty;
	}
	
	public static void handleOpenUrl(string url, string sourceApplication, string annotation)
	{
	}
	
}
