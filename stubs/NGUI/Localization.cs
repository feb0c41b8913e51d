// Stands in for NGUI's Localization: strings by key from `key = value` lines; a missing key gives the key back.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> mStrings = new Dictionary<string, string>();

	public static string language { get; set; }

	public static void Load(TextAsset asset)
	{
		mStrings.Clear();
		foreach (string line in asset.text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.TrimStart().StartsWith("//")) continue;
			mStrings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	public static string Get(string key)
	{
		string value;
		return key != null && mStrings.TryGetValue(key, out value) ? value : key;
	}
}
