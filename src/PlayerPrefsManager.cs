/*
 * Wraps Unity's PlayerPrefs with typed get and set calls that, by default, prefix each key with
 * the id given to Init, so values for different ids stay apart on one device. The public Get and
 * Set methods all go through two generic helpers that branch on int, string or float; setters save
 * to disk unless autosave is false. The locale is kept under an unprefixed key: CurrentLocale
 * seeds it from the system language and LangPrefix turns it into a short code.
 * ResourceManagerStrings holds fixed folder paths and format templates.
 */
using UnityEngine;

public static class PlayerPrefsManager
{
	/// <summary>
	/// The locale is read and written with insertCharacterId false, so every user id shares one
	/// stored value under this key.
	/// </summary>
	private static string key_locale = "currLocale";
	private static string version    = "1.0";
	/// <summary>
	/// Empty until Init is called, and an empty id still adds the separator: "score" becomes
	/// "_score", while with id "42" it becomes "42_score".
	/// </summary>
	private static string userID           = string.Empty;
	private static string currLanguage     = string.Empty;

	public static void Init(string userId = "")
	{
		// Every later prefixed read and write uses this id; calling Init again switches to the new
		// id and leaves values stored under the old one where they are.
		userID = userId;
	}

	private static string AddCharacterId(string originalKey)
	{
		return userID + "_" + originalKey;
	}

	/// <summary>
	/// The casts go through object because a generic T cannot be converted straight to int, string
	/// or float; the boxed value is unboxed to the type chosen by the typeof check. Any other T
	/// throws before anything is written.
	/// </summary>
	private static void SetValue<T>(string key, T value, bool insertCharacterId = true, bool autosave = true)
	{
		if (insertCharacterId) 
		{
			key = AddCharacterId(key);
		}

		if (typeof(T) == typeof(int)) 
		{
			UnityEngine.PlayerPrefs.SetInt(key, (int)(object) value);
		} 
		else if (typeof(T) == typeof(string)) 
		{
			UnityEngine.PlayerPrefs.SetString(key, (string)(object) value);
		} 
		else if (typeof(T) == typeof(float)) 
		{
			UnityEngine.PlayerPrefs.SetFloat(key, (float)(object) value);
		} 
		else 
		{
			throw new UnityException("ERROR: PlayerPrefasManager: SetValue<T>: unsupported T type: " + typeof(T));
		}

		if (autosave) 
		{
			Save();
		}
	}

	/// <summary>
	/// The default is handed to PlayerPrefs, so a missing key returns it unchanged. For string,
	/// default(T) is null, which is why GetString passes an empty string instead.
	/// </summary>
	private static T GetValue<T>(string key, T defaultValue = default(T), bool insertCharacterId = true)
	{
		T result = defaultValue;

		if (insertCharacterId) 
		{
			key = AddCharacterId(key);
		}

		if (typeof(T) == typeof(int)) 
		{
			result = (T)(object) UnityEngine.PlayerPrefs.GetInt(key, (int)(object) defaultValue);
		} 
		else if (typeof(T) == typeof(string)) 
		{
			result = (T)(object) UnityEngine.PlayerPrefs.GetString(key, (string)(object) defaultValue);
		} 
		else if (typeof(T) == typeof(float)) 
		{
			result = (T)(object) UnityEngine.PlayerPrefs.GetFloat(key, (float)(object) defaultValue);
		} 
		else 
		{
			throw new UnityException("ERROR: PlayerPrefasManager: GetValue<T>: unsupported T type: " + typeof(T));
		}

		return result;
	}

	public static int GetInt(string key, int defaultValue = 0, bool insertCharacterId = true)
	{
		return GetValue(key, defaultValue, insertCharacterId);
	}

	public static float GetFloat(string key, float defaultValue = 0f, bool insertCharacterId = true)
	{
		return GetValue(key, defaultValue, insertCharacterId);
	}

	public static string GetString(string key, string defaultValue = "", bool insertCharacterId = true)
	{
		return GetValue(key, defaultValue, insertCharacterId);
	}

	public static void SetInt(string key, int value, bool insertCharacterId = true, bool autosave = true)
	{
		SetValue(key, value, insertCharacterId, autosave);
	}

	public static void SetFloat(string key, float value, bool insertCharacterId = true, bool autosave = true)
	{
		SetValue(key, value, insertCharacterId, autosave);
	}

	public static void SetString(string key, string value, bool insertCharacterId = true, bool autosave = true)
	{
		SetValue(key, value, insertCharacterId, autosave);
	}

	/// <summary>
	/// Matches either the raw or the prefixed form, so a key written with insertCharacterId false
	/// is still found.
	/// </summary>
	public static bool HasKey(string key)
	{
		return UnityEngine.PlayerPrefs.HasKey(key) || UnityEngine.PlayerPrefs.HasKey (AddCharacterId(key));
	}

	public static void DeleteKey(string key, bool autosave = true)
	{
		// Both forms are removed because this method cannot tell which insertCharacterId choice
		// was used when the value was written.
		UnityEngine.PlayerPrefs.DeleteKey(key);
		UnityEngine.PlayerPrefs.DeleteKey(AddCharacterId(key));

		if (autosave) 
		{
			Save();
		}
	}

	public static void Save()
	{
		UnityEngine.PlayerPrefs.Save();
	}
	/// <summary>
	/// Any Locale not listed, EN included, maps to "en"; KORE maps to "kore" rather than a
	/// two-letter code.
	/// </summary>
	public static string LangPrefix() {
		switch (CurrentLocale) {
		case Locale.RU: {
				return "ru";
			}
		case Locale.FR: {
				return "fr";
			}
		case Locale.DE: {
				return "de";
			}
		case Locale.IT: {
				return "it";
			}		
		case Locale.JA: {
				return "ja";
			}		
		case Locale.KORE: {
				return "kore";
			}		
		case Locale.NL: {
				return "nl";
			}		
		case Locale.PT: {
				return "pt";
			}		
		case Locale.ES: {
				return "es";
			}		
		case Locale.SV: {
				return "sv";
			}					
								
		default: {
				return "en";
			}
		}
	}
	public static Locale CurrentLocale {
		get {
			// Runs on the first access of each run, and again whenever the cached name is empty.
			// The detected language is written through the setter, which replaces any locale saved
			// earlier.
			if (string.IsNullOrEmpty(currLanguage)) 
			{
				currLanguage = OSUtils.GetCurrentSystemLanguage();
				// Matching is by substring of the language name, checked in this order; a name
				// matching none of them falls back to EN.
				if(currLanguage.Contains("Russian")) CurrentLocale = Locale.RU;
				else if(currLanguage.Contains("French")) CurrentLocale = Locale.FR;
				else if(currLanguage.Contains("German")) CurrentLocale = Locale.DE;
				else if(currLanguage.Contains("Italian")) CurrentLocale = Locale.IT;
				else if(currLanguage.Contains("Japanese")) CurrentLocale = Locale.JA;
				else if(currLanguage.Contains("Korean")) CurrentLocale = Locale.KORE;
				else if(currLanguage.Contains("Dutch")) CurrentLocale = Locale.NL;
				else if(currLanguage.Contains("Portuguese")) CurrentLocale = Locale.PT;
				else if(currLanguage.Contains("Spanish")) CurrentLocale = Locale.ES;
				else if(currLanguage.Contains("Swedish")) CurrentLocale = Locale.SV;
				else CurrentLocale = Locale.EN;
				Debug.LogError("XXX cur lang: " + OSUtils.GetCurrentSystemLanguage());
			}
			// The value is read back from PlayerPrefs on every access, and Enum.Parse throws if
			// the stored text is not a Locale member name.
			string currentLocale = GetString(key_locale, Locale.EN.ToString(), false);
			return (Locale)System.Enum.Parse(typeof(Locale), currentLocale);
		}
		set {
			SetString(key_locale, value.ToString(), false);
		}
	}
}

/// <summary>
/// Relative folder and asset paths. The constants containing {0} are templates for string.Format:
/// for example, "X" gives "Prefabs/Weapons/X".
/// </summary>
public class ResourceManagerStrings
{
	private static string CommonImagesFolderPath = "CommonImages/";
	
	public static string GamePrefabsFolderPath = "Prefabs/Game/";
	public static string MapObjectsPrefabsFolderPath = "Prefabs/MapObjects/";
	public static string WeaponsPrefabsFolderPath = "Prefabs/Weapons/";
	public static string BuildingTypeIconsFolderPath = "BuildingTypeIcons/";
	public static string MaterialsFolderPath = "Materials/";

    public static string defMoney_icn_88x88_SpriteName = "money_icon_88x88";

	public static string logo_TexturePath
	{
		get
		{
			string path = "Logo/PvP/";
			return path + "android/logo";
		}
	}

    public const string weapon_TemplatePregabPath = "Prefabs/Weapons/{0}";
    public const string playerSkin_TemplatePregabPath = "Prefabs/Characters/PlayerSkins/PlayerSkin_{0}";
	public const string fireBorderPregabPath = "Prefabs/MapObjects/Trash/FireBorder";
} 
