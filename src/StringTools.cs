using System;
using System.Globalization;
using System.Text;

public static class StringTools
{
	private const string dateFormat = "yyyy-MM-dd HH:mm:ss";

	public static string GetStringFromDate(DateTime date)
	{
		return date.ToString(dateFormat, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// An empty or unreadable text gives DateTime.MinValue.
	/// </summary>
	public static DateTime GetDateFromString(string text)
	{
		DateTime date;
		DateTime.TryParseExact(text, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
		return date;
	}

	/// <summary>
	/// Seconds as "hh:mm:ss"; with hideZeroHours an hour-less time is "mm:ss".
	/// </summary>
	public static string FloatTimeTo24hFormat(float seconds, bool hideZeroHours)
	{
		TimeSpan time = TimeSpan.FromSeconds(Math.Max(0f, seconds));
		int hours = (int)time.TotalHours;
		if (hideZeroHours && hours == 0)
		{
			return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
		}
		return string.Format("{0:00}:{1:00}:{2:00}", hours, time.Minutes, time.Seconds);
	}

	/// <summary>
	/// Seconds as e.g. "1d 2h 5m 30s" with the unit words given. Leading zero units are left out,
	/// so 42 seconds with an empty seconds word reads "42".
	/// </summary>
	public static string FloatTimeTo24hTextFormat(float seconds, string daysWord, string hoursWord, string minutesWord, string secondsWord)
	{
		TimeSpan time = TimeSpan.FromSeconds(Math.Max(0f, seconds));
		int[] values = { time.Days, time.Hours, time.Minutes, time.Seconds };
		string[] words = { daysWord, hoursWord, minutesWord, secondsWord };
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < values.Length; i++)
		{
			if (result.Length > 0 || values[i] > 0 || i == values.Length - 1)
			{
				if (result.Length > 0)
				{
					result.Append(' ');
				}
				result.Append(values[i]).Append(words[i]);
			}
		}
		return result.ToString();
	}

	public static string IntArrayToString(int[] values)
	{
		return string.Join(",", values);
	}

	public static int[] StringToIntArray(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return new int[0];
		}
		string[] parts = text.Split(',');
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return values;
	}
}
