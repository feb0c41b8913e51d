/*
 * Tests the ad and notification managers against AndroidJavaClass, which records each call. Calls
 * returns the argument arrays of one method's recorded calls, in call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PluginTests : GameTestBase
{
	static List<object[]> Calls(string method)
	{
		return AndroidJavaClass.calls.Where(c => c.methodName == method).Select(c => c.args).ToList();
	}

	[Fact]
	public void RewardedVideoPaysTheFreeRewardOnce()
	{
		// Resets the private static flag so that Init runs again in this test.
		typeof(AdvertiseManager).GetField("isInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		AdvertiseManager.Init();
		Assert.True(AdvertiseManager.HasVideo());
		List<int> paid = new List<int>();
		AdvertiseManager.Instance.onVideoFinishedDelegates += paid.Add;
		AdvertiseManager.Show();
		Assert.Equal(new[] { GameConstants.freeRewardCoinsCount }, paid);
	}

	[Fact]
	public void CancelAllEventsCancelsEveryScheduledNotification()
	{
		// The same nine ids are cancelled in scheduling order, and a second CancelAllEvents adds
		// no further cancels.
		NotificationsManager.DoNotifications(GameConstants.minPeriodForNotification);
		List<int> scheduled = Calls("SetNotification").Select(a => (int)a[0]).ToList();
		Assert.Equal(9, scheduled.Distinct().Count());
		NotificationsManager.CancelAllEvents();
		Assert.Equal(scheduled, Calls("CancelNotification").Select(a => (int)a[0]));
		NotificationsManager.CancelAllEvents();
		Assert.Equal(scheduled.Count, Calls("CancelNotification").Count);
	}

	[Fact]
	public void GiftReminderWaitsTheMinimumAndSkipsTheNight()
	{
		DateTime now = DateTime.Now;
		DateTime lateEvening = now.Date.AddHours(23.5);
		// The 23:30 start moves to the next day when it is closer than the minimum period. The
		// allowed delay is max(seconds, minimum) less one second of slack, and the reminder has to
		// land between 10:00 and 20:59.
		if ((lateEvening - now).TotalSeconds < GameConstants.minPeriodForNotification)
		{
			lateEvening = lateEvening.AddDays(1);
		}
		foreach (int seconds in new[] { 0, (int)(lateEvening - now).TotalSeconds })
		{
			AndroidJavaClass.calls.Clear();
			DateTime before = DateTime.Now;
			NotificationsManager.DoNotifications(seconds);
			long delayMs = (long)Calls("SetNotification")[0][1];
			Assert.True(delayMs >= Math.Max(seconds, GameConstants.minPeriodForNotification) * 1000L - 1000);
			int hour = before.AddMilliseconds(delayMs).Hour;
			Assert.InRange(hour, 10, 20);
		}
	}
}
