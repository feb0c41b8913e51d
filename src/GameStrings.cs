/*
 * Holds localization keys as public static string fields whose values equal their own names, and
 * resolves them through the Localization class. On first access during play, Instance loads the
 * TextAsset named after the current locale from Resources/Localization. If that asset is missing,
 * it falls back to the first TextAsset in that folder. It hands the asset to Localization, sets
 * the language to the asset's name, and runs CheckLocalization to warn about keys without a
 * translation. GetLocalizedString returns an empty string outside play mode. In the editor outside
 * play mode, Instance returns null and loads nothing.
 */
using UnityEngine;



public class GameStrings
{

	#region STRINGS CONSTANTS

	/// <summary>
	/// Each value is the lookup key and matches the field name. CheckLocalization finds every
	/// public static string field by reflection, so a new key added here is checked automatically.
	/// </summary>
	public static string TimeDays = "TimeDays";
	public static string TimeHour = "TimeHour";
	public static string TimeMinutes = "TimeMinutes";
	public static string TimeSeconds = "TimeSeconds";

    public static string Game_LobbyAppNamePart1 = "Game_LobbyAppNamePart1";
    public static string Game_LobbyAppNamePart2 = "Game_LobbyAppNamePart2";
    public static string Game_BackBtnTitle = "Game_BackBtnTitle";
    public static string Game_New = "Game_New";
    public static string Game_TryAgain = "Game_TryAgain";
    public static string Game_FacebookBtnTitle = "Game_FacebookBtnTitle";
    public static string Game_FacebookLogoutBtnTitle = "Game_FacebookLogoutBtnTitle";
    public static string Game_RestorePurchaseBtnTitle = "Game_RestorePurchaseBtnTitle";
    public static string Game_SaveBatteryBtnTitle = "Game_SaveBatteryBtnTitle";
    public static string Game_MuteOn = "Game_MuteOn";
    public static string Game_MuteOff = "Game_MuteOff"; 
	
	/// <summary>
	/// Numbered variants, each a separate key that needs its own translation entry.
	/// </summary>
	public static string Game_EatedMessage1 = "Game_EatedMessage1";
	public static string Game_EatedMessage2 = "Game_EatedMessage2";
	public static string Game_EatedMessage3 = "Game_EatedMessage3"; 
	public static string Game_EatedMessage4 = "Game_EatedMessage4";
	public static string Game_EatedMessage5 = "Game_EatedMessage5";
	public static string Game_EatedMessage6 = "Game_EatedMessage6";
	
	public static string Game_Top = "Game_Top";
	public static string Game_WinNewSkin = "Game_WinNewSkin";
	public static string Game_RateUs = "Game_RateUs";
	public static string Game_EarnCash = "Game_EarnCash";
    public static string Game_CashToGo = "Game_CashToGo";
	public static string Game_EarnedCash = "Game_EarnedCash";
	public static string Game_FreeGift = "Game_FreeGift";

    public static string Game_FreeGiftTimer = "Game_FreeGiftTimer";
    public static string Game_PresentIn = "Game_PresentIn";


    public static string Game_Tutorial_Move = "Game_Tutorial_Move";
    public static string Game_Tutorial_Shot = "Game_Tutorial_Shot";
    public static string Game_ShareThisGIF = "Game_ShareThisGIF";
    
    public static string Game_Ranking = "Game_Ranking";

    /// <summary>
    /// Popup texts for pickup effects, one key per effect.
    /// </summary>
    public static string Game_PickupableObject_popupMessage_FireBalls = "Game_PickupableObject_popupMessage_FireBalls";
    public static string Game_PickupableObject_popupMessage_Airstrike = "Game_PickupableObject_popupMessage_Airstrike";
    public static string Game_PickupableObject_popupMessage_FullHealth = "Game_PickupableObject_popupMessage_FullHealth";
    public static string Game_PickupableObject_popupMessage_Armor = "Game_PickupableObject_popupMessage_Armor";
    public static string Game_PickupableObject_popupMessage_SpeedUp = "Game_PickupableObject_popupMessage_SpeedUp";
    public static string Game_PickupableObject_popupMessage_FiringSpeedIncreased = "Game_PickupableObject_popupMessage_FiringSpeedIncreased";
    public static string Game_PickupableObject_popupMessage_RunningSpeedIncreased = "Game_PickupableObject_popupMessage_RunningSpeedIncreased";
    public static string Game_PickupableObject_popupMessage_DamageIncreased = "Game_PickupableObject_popupMessage_DamageIncreased";
    public static string Game_PickupableObject_popupMessage_HealthIncreased = "Game_PickupableObject_popupMessage_HealthIncreased";

	
    // ALERTS
    public static string ErrorAV_Title = "ErrorAV_Title";
    /// <summary>
    /// Alert titles share the AV_Title suffix and are looked up like any other key.
    /// </summary>
    public static string WarningAV_Title = "WarningAV_Title";
    public static string OopsAV_Title = "OopsAV_Title";

    // COMMON ALERTS
    public static string Common_AddMoney = "Common_AddMoney";
    public static string Common_Close = "Common_Close";
    public static string Common_Play = "Common_Play";
    public static string Common_Cancel = "Common_Cancel";
    public static string Common_Continue = "Common_Continue";
    public static string Common_Ok = "Common_Ok";
    public static string Common_Yes = "Common_Yes";
    public static string Common_No = "Common_No";
    public static string Common_Reconnect = "Common_Reconnect";
    public static string Common_Connect = "Common_Connect";
    public static string Common_Refresh = "Common_Refresh";
    public static string Common_Free = "Common_Free";
    public static string Common_Game = "Common_Game";
    public static string Common_NotNow = "Common_NotNow";

	
	/// <summary>
	/// Message for a failed connection attempt.
	/// </summary>
	public static string Common_ConnectionCreateErrorAV_Message = "Common_ConnectionCreateErrorAV_Message";

	
	/// <summary>
	/// Purchase-result alerts: a title plus a default message and a specified message.
	/// </summary>
	public static string InAppPurchase_PurchaseCompletedNotificationAV_Title = "InAppPurchase_PurchaseCompletedNotificationAV_Title";
    public static string InAppPurchase_PurchaseCompletedNotificationAV_DefaultMessage = "InAppPurchase_PurchaseCompletedNotificationAV_DefaultMessage";
	public static string InAppPurchase_PurchaseCompletedNotificationAV_SpecifiedMessage = "InAppPurchase_PurchaseCompletedNotificationAV_SpecifiedMessage";
	
	public static string InAppPurchase_PurchaseFailedNotificationAV_Title = "InAppPurchase_PurchaseFailedNotificationAV_Title";
	public static string InAppPurchase_PurchaseFailedNotificationAV_DefaultMessage = "InAppPurchase_PurchaseFailedNotificationAV_DefaultMessage";
	public static string InAppPurchase_AbortPurchase = "InAppPurchase_AbortPurchase";

	public static string InAppPurchase_PurchaseRestoreSuccessNotificationAV_Title = "InAppPurchase_PurchaseRestoreSuccessNotificationAV_Title";
	public static string InAppPurchase_PurchaseRestoreSuccessNotificationAV_Description = "InAppPurchase_PurchaseRestoreSuccessNotificationAV_Description";
	public static string InAppPurchase_PurchaseRestoreFailedNotificationAV_Title = "InAppPurchase_PurchaseRestoreFailedNotificationAV_Title";
	public static string InAppPurchase_PurchaseRestoreFailedNotificationAV_Description = "InAppPurchase_PurchaseRestoreFailedNotificationAV_Description";

	/// <summary>
	/// Free-gift and long-absence notification texts come in three numbered variants each.
	/// </summary>
	public static string NotificationsAV_Description = "NotificationsAV_Description"; 
	public static string Notification_FreeGiftText1 = "Notification_FreeGiftText1";
	public static string Notification_FreeGiftText2 = "Notification_FreeGiftText2";
	public static string Notification_FreeGiftText3 = "Notification_FreeGiftText3";

	public static string Notification_LongTimeText1 = "Notification_LongTimeText1";
	public static string Notification_LongTimeText2 = "Notification_LongTimeText2";
	public static string Notification_LongTimeText3 = "Notification_LongTimeText3";

    public static string NoAdvertiseAV_Description = "NoAdvertiseAV_Description";
    public static string NoAdvertise_Title = "NoAdvertise_Title";

    public static string SharingMailSubject = "SharingMailSubject";
    public static string SharingText = "SharingText";
    #endregion

    #region Static

    /// <summary>
    /// Cached singleton. Once assigned, it is never reset, so the locale is read only on first
    /// access.
    /// </summary>
    protected static GameStrings mInstance = null;

    public static GameStrings Instance
    {
        get
        {
            // Outside play mode in the editor, this returns null and skips all Resources loading.
            // GetLocalizedString avoids reaching this branch by checking isPlaying first.
            if (Application.isEditor && !Application.isPlaying)
            {
                return null;
            }
            if (mInstance == null)
            {
                Debug.Log("GameStrings: Init gameStrings...");
                // Assigned before loading. CheckLocalization reads Instance again further down,
                // and that call must find this object instead of starting another load.
                mInstance = new GameStrings();
               
                string resourcesLocalizationFolder = "Localization/";
                // For example, a locale whose ToString() is "English" gives the path
                // "Localization/English".
                string currentLocalizationTextAssetPath = resourcesLocalizationFolder
                         + PlayerPrefsManager.CurrentLocale.ToString();
                TextAsset currentLocalizationTextAsset = Resources.Load(currentLocalizationTextAssetPath, typeof(TextAsset)) as TextAsset;

                if (currentLocalizationTextAsset == null)
                {
                    Debug.LogError(string.Format("ERROR: GameStrings: Localization TextAsset at path: {0} not found", currentLocalizationTextAssetPath));
                    // Fallback: takes whichever TextAsset LoadAll returns first in the folder.
                    Object []assets = Resources.LoadAll(resourcesLocalizationFolder, typeof(TextAsset));
                    if (assets != null && assets.Length > 0)
                    {
                        currentLocalizationTextAsset = assets [0] as TextAsset;
                        Debug.LogWarning("WARNING: GameStrings: Load localization text asset from path: " 
                                         + resourcesLocalizationFolder + currentLocalizationTextAsset.name);
                    } else {
                        Debug.LogError(string.Format("ERROR: GameStrings: No one TextAsset found at path: {0}", resourcesLocalizationFolder));
                    }
                }
				
                // When no asset was found, the instance is still cached and lookups go to
                // Localization with no table loaded. Loading is not retried.
                if (currentLocalizationTextAsset != null) {
					Localization.Load (currentLocalizationTextAsset);
					// Uses the loaded asset's name, so after a fallback the language is the
					// fallback file's name, not the requested locale.
					Localization.language = currentLocalizationTextAsset.name;
				
					CheckLocalization ();
				}
                Debug.Log("GameStrings: Init gameStrings completed");
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Outside play mode, returns string.Empty without touching Instance or Localization.
    /// </summary>
    public static string GetLocalizedString(string key)
    {
        if (Application.isPlaying)
        {
            return Instance.GetLocalizedString_ (key);
        }
        return string.Empty;
    }

    protected string GetLocalizedString_(string key)
    {
        string loadedString = Localization.Get(key);
        // A result equal to the key counts as missing. The key itself is still returned, so the
        // caller shows the raw key text.
        if (loadedString.Equals(key))
        {
            Debug.LogWarning("WARNING: GameStrings: Localized string not found: " + key);
        }
        return loadedString;
    }

    /// <summary>
    /// Only logs warnings and changes no state. A key counts as missing when its lookup is null,
    /// empty, or equal to the key.
    /// </summary>
    public  static void CheckLocalization()
    {
        // Public static fields declared on GameStrings. The type check below limits them to
        // strings, so mInstance, Instance and the methods are skipped.
        foreach (System.Reflection.FieldInfo field in Instance.GetType().GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
        {
            if (field.FieldType == typeof(string))
            {
                string value = (string)field.GetValue(null);
                string localizedString = Localization.Get(value);

                if (string.IsNullOrEmpty(localizedString) || localizedString.Equals(value))
                {
                    Debug.LogWarning("WARNING: Localized string not found for key: \"" + value + "\" in Language: \"" + Localization.language + "\"");

                }
            }
        }
    }

    #endregion
	
	
	
	
}
