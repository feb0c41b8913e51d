// Stands in for Yandex AppMetrica's Unity plugin (AppMetrica.Instance): writes the reported events to the log.
using System.Collections;
using UnityEngine;

public class AppMetrica
{
	static readonly AppMetrica instance = new AppMetrica();

	public static AppMetrica Instance
	{
		get { return instance; }
	}

	public void ReportEvent(string message)
	{
		Debug.Log("AppMetrica: event " + message);
	}

	public void ReportEvent(string message, IDictionary parameters)
	{
		string text = "";
		foreach (DictionaryEntry entry in parameters)
		{
			text += " " + entry.Key + "=" + entry.Value;
		}
		Debug.Log("AppMetrica: event " + message + text);
	}

	public void SetTrackLocationEnabled(bool enabled)
	{
		Debug.Log("AppMetrica: track location " + enabled);
	}
}
