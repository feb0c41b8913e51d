/*
 * Plain data holder describing one notification: its identifier, delay, text, sound, vibration,
 * lights, icons, color and execute mode.
 */
using System;
using UnityEngine;

public class NotificationParams
{
	public int Id;
	public TimeSpan Delay;
	public string Title;
	public string Message;
	public string Ticker;
	public bool Sound;
	public bool Vibrate;
	public bool Lights;
	public string SmallIcon;
	public string LargeIcon;
	public Color Color;
	public NotificationExecuteMode Mode;
}
