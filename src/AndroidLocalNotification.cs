/*
 * Schedules and cancels local notifications by calling static methods of a Java controller class
 * through Unity's Android bridge. The IDs of scheduled notifications are tracked in
 * NotificationIdHandler. Send fills in a default parameter set and hands it to SendCustom, which
 * turns the parameters into Java-friendly primitives. CancelAll walks the recorded IDs and cancels
 * each one.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;


class AndroidLocalNotification
{
    private const string FullClassName = "com.hippogames.simpleandroidnotifications.Controller";

    //change default MainActivity bootclass, change it only if necessary
    private static string MainActivityClassName = "com.unity3d.player.UnityPlayerActivity";

    public static void Send(TimeSpan delay, string title, string message)
    {
        SendCustom(new NotificationParams
        {
            Id = NotificationIdHandler.GetNotificationId(),
            Delay = delay,
            Title = title,
            Message = message,
            Ticker = message,
            Sound = true,
            Vibrate = true,
            Lights = true,
            SmallIcon = "notify_icon_small",
            LargeIcon = "app_icon",
            Color = new Color32(0xff, 0x44, 0x44, 0xff),
            Mode = NotificationExecuteMode.Exact,
        });
    }

    public static void SendCustom(NotificationParams notificationParams)
    {
        var p = notificationParams;
        Color32 c = p.Color;

        // The cast drops any fractional milliseconds.
        var delay = (long) p.Delay.TotalMilliseconds;
        // Packs RGB into one 24-bit integer and drops alpha; the default 0xff, 0x44, 0x44 gives
        // 0xff4444, which is 16729156.
        var color = c.r * 0x10000 + c.g * 0x100 + c.b;
        new AndroidJavaClass(FullClassName).CallStatic("SetNotification", p.Id, delay, p.Title,
            p.Message, p.Ticker, p.Sound ? 1 : 0, p.Vibrate ? 1 : 0, p.Lights ? 1 : 0, p.LargeIcon,
            p.SmallIcon, color, (int) p.Mode,
            MainActivityClassName);
        
        // The ID is recorded only after the Java call returns, so a call that throws leaves no ID
        // for CancelAll to find.
        NotificationIdHandler.AddScheduledNotificaion(p.Id);
    }

    public static void CancelAll()
    {
        foreach (var id in NotificationIdHandler.GetScheduledNotificaions())
        {
            Cancel(id);
        }
    }

    public static void Cancel(int id)
    {
        new AndroidJavaClass(FullClassName).CallStatic("CancelNotification", id);
        // The ID is removed from the handler after the Java-side cancel.
        NotificationIdHandler.RemoveScheduledNotificaion(id);
    }
}
