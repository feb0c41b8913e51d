/*
 * Schedules Android local notifications: a free-gift reminder sent twice and seven daily return
 * reminders, all kept out of night hours. DoNotifications clamps the gift delay, then both helpers
 * pick random localized texts and send them with delays measured from now; CheckFireDate moves
 * night times to a randomized morning.
 */
using System;
using UnityEngine;
public class NotificationsManager : MonoBehaviour
{
	#region Const
	
	private const string NotificayionUserInfoTagKey = "Tag";
	private const string FreeGiftNotificationTag = "FreeGift";
	private const string LongTimeNotificationTag = "LongTime";
	private const string dateFreeGift_prefKey = "dateFreeGift_prefKey";
	private const string androidTitle = "Project 18 - Zombie Shooter";
	private static string isAlreadySayYes_prefKey = "isAlreadySayYes_prefKey";
	
	#endregion
	
	#region Init

	private static NotificationsManager instance;
	/// <summary>
	/// Created lazily on first access; creating the object also cancels every pending Android
	/// notification.
	/// </summary>
	private static NotificationsManager Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject ("_NotificationsManager");
				instance = go.AddComponent (typeof(NotificationsManager)) as NotificationsManager;
				DontDestroyOnLoad (go);
				CancelAllEvents ();
			}
			return instance;
		}
	}
	#endregion
	
	#region Time Variables
	/// <summary>
	/// Night spans midnight: hours 21 through 23 and 0 through 9 count as night.
	/// </summary>
	private static int START_NIGHT_HOUR = 21;
	private static int END_NIGHT_HOUR = 10;
	#endregion
	
	public static DateTime GetSavedFreeGiftTime(){

		string dateText = PlayerPrefsManager.GetString (dateFreeGift_prefKey, string.Empty, false);

		return StringTools.GetDateFromString (dateText);
	}
	
	public static bool IsNeedShowAlertAboutNotifications ()
	{
		return false;
	}
	
	/// <summary>
	/// Returns true, so DoNotifications proceeds on every call.
	/// </summary>
	private static bool IsAllowNotifications(){
		return true;
	}
	
	public static void AllowNotifications ()
	{
	}
	
	public static void CancelAllEvents ()
	{
		AndroidLocalNotification.CancelAll();
	}
	
	public static void DoNotifications (int secondsToFreeGift)
	{
		if (!IsAllowNotifications ()) {
			return;
		}
		
		// Delays below GameConstants.minPeriodForNotification are raised to that minimum.
		if(secondsToFreeGift<GameConstants.minPeriodForNotification)
			secondsToFreeGift = GameConstants.minPeriodForNotification;
		
		Debug.LogError("X free gift:"+secondsToFreeGift);
		
		AddFreeGiftNotification (secondsToFreeGift);
		
		// The return reminders start a day from now, moved out of the night, then pushed to at
		// least 14 o'clock with minutes kept; 10:37 becomes 14:37.
		DateTime time = CheckFireDate (CurrentTime.AddDays (1));
		
		if (time.Hour < 14) {
			time = time.AddHours (14 - time.Hour);
		}
		
		AddLongTimeNotifications (time);
	}
	
	//Notification about gift
	private static void AddFreeGiftNotification (int secondsToFreeGift)
	{
		string[] notifications = new string[] {
			GameStrings.GetLocalizedString (GameStrings.Notification_FreeGiftText1),
			GameStrings.GetLocalizedString (GameStrings.Notification_FreeGiftText2),
			GameStrings.GetLocalizedString (GameStrings.Notification_FreeGiftText3)
		};
		
		DateTime fireDate = CheckFireDate (CurrentTime.AddSeconds (secondsToFreeGift));
		
		// One randomly chosen text is used for both gift notifications.
		string messageNotif = notifications [UnityEngine.Random.Range (0, notifications.Length)];
		
		// Send takes a delay, so the absolute fire date is turned into the time span remaining
		// from now.
		AndroidLocalNotification.Send (fireDate - DateTime.Now, androidTitle, messageNotif);
		
		Debug.LogError("Datenow: "+DateTime.Now.ToLongDateString()+"   time:"+DateTime.Now.ToLongTimeString());
		Debug.LogError("freeGiftDate: "+fireDate.ToLongDateString()+"   time:"+fireDate.ToLongTimeString());
		fireDate = PrepareForSecondFreeGiftNotif (fireDate);
		
		AndroidLocalNotification.Send (fireDate - DateTime.Now, androidTitle, messageNotif);
	}			

	
	private static void AddLongTimeNotifications (DateTime startDate)
	{
		string[] notifications = new string[] {
			GameStrings.GetLocalizedString (GameStrings.Notification_LongTimeText1),
			GameStrings.GetLocalizedString (GameStrings.Notification_LongTimeText2),
			GameStrings.GetLocalizedString (GameStrings.Notification_LongTimeText3)
		};
		
		// Runs seven times, i from 3 to 9, sending one reminder per day at the same clock time.
		for (int i = 3; i < 10; i++)
		{
		    AndroidLocalNotification.Send (startDate - DateTime.Now, androidTitle, notifications [UnityEngine.Random.Range (0, notifications.Length)]);
			
			startDate = startDate.AddDays (1);
		}
	}
	
	private static DateTime CurrentTime {
		get {
			return DateTime.Now;
		}
	}

    /// <summary>
    /// Moves a date to 11:00 on the next day, minutes cleared, seconds kept; 15:20 gains 20 hours
    /// to 11:20, then drops to 11:00.
    /// </summary>
    private static DateTime PrepareForSecondFreeGiftNotif (DateTime firstFireDate)
	{
		if (firstFireDate.Hour < 12) {
			firstFireDate = firstFireDate.AddDays (1);
		} else {
			firstFireDate = firstFireDate.AddHours (24 - firstFireDate.Hour + 11);
		}
		
		firstFireDate = firstFireDate.AddHours (11 - firstFireDate.Hour);
		firstFireDate = firstFireDate.AddMinutes (-firstFireDate.Minute);
		return firstFireDate;
	}	
	
	private static DateTime CheckFireDate (DateTime fireDate)
	{
		// 22:30 maps to the next morning at 10 o'clock plus random offsets; 03:00 maps to the same
		// day's morning.
		if (IsNight (fireDate)) {
			bool isNextDay = fireDate.Hour >= START_NIGHT_HOUR;
			fireDate = CreateDateInMorning (fireDate);
			if (isNextDay) {
				fireDate = fireDate.AddDays (1);
			}
		}
		return fireDate;
	}
	
	private static bool IsNight (DateTime date)
	{
		// Only local times count as night; DateTime.Now is local, so dates built from CurrentTime
		// qualify.
		if (date.Kind.Equals (DateTimeKind.Local)) {
			if (date.Hour >= START_NIGHT_HOUR || date.Hour < END_NIGHT_HOUR) {
				return true;	
			} else {
				return false;	
			}
		} else {
			return false;
		}
	}
	
	private static DateTime CreateDateInMorning (DateTime date)
	{
		date = CreateMidnight (date);
		date = date.AddHours (END_NIGHT_HOUR);
		// Random.Range with ints excludes the upper bound, adding 0 to 1 hours and 0 to 59
		// minutes, so morning times fall between 10:00 and 11:59.
		return AddRangeToDataTime (date, 2, 60);
	}
	
	private static DateTime AddRangeToDataTime (DateTime date, int maxAddHour, int maxAddMinute)
	{
		date = date.AddHours (UnityEngine.Random.Range (0, maxAddHour));
		date = date.AddMinutes (UnityEngine.Random.Range (0, maxAddMinute));
		return date;
	}
	
	private static DateTime CreateMidnight (DateTime date)
	{
		date = date.AddSeconds (-date.Second);
		date = date.AddMinutes (-date.Minute);
		date = date.AddHours (-date.Hour);
		return date;
	}
}
