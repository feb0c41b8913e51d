// Stands in for Google Analytics for Unity (the GoogleAnalyticsV4 component on the GAv4 prefab): writes events and screens to the log.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("GoogleAnalytics: event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}

	public void LogScreen(string title)
	{
		Debug.Log("GoogleAnalytics: screen " + title);
	}
}
