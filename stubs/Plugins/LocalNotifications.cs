// Stands in for the Android local notifications asset's NotificationIdHandler and NotificationExecuteMode: ids and scheduled ids kept in PlayerPrefs.
using System.Collections.Generic;
using UnityEngine;

public enum NotificationExecuteMode
{
	Exact
}

public static class NotificationIdHandler
{
	const string LastIdKey = "NotificationIdHandler.lastId";
	const string ScheduledKey = "NotificationIdHandler.scheduled";

	public static int GetNotificationId()
	{
		int id = PlayerPrefs.GetInt(LastIdKey, 0) + 1;
		PlayerPrefs.SetInt(LastIdKey, id);
		return id;
	}

	public static List<int> GetScheduledNotificaions()
	{
		List<int> ids = new List<int>();
		foreach (string part in PlayerPrefs.GetString(ScheduledKey, "").Split(',', System.StringSplitOptions.RemoveEmptyEntries))
		{
			ids.Add(int.Parse(part));
		}
		return ids;
	}

	public static void AddScheduledNotificaion(int id)
	{
		List<int> ids = GetScheduledNotificaions();
		ids.Add(id);
		Save(ids);
	}

	public static void RemoveScheduledNotificaion(int id)
	{
		List<int> ids = GetScheduledNotificaions();
		ids.Remove(id);
		Save(ids);
	}

	static void Save(List<int> ids)
	{
		PlayerPrefs.SetString(ScheduledKey, string.Join(",", ids));
	}
}
