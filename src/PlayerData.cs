/*
 * Keeps the persistent player profile and the skin catalogue. PlayerData is a lazily created
 * singleton. Instance finds or creates the component, loads skin definitions from XML resources
 * when it creates it, and restores coins, top score, selected skin and owned skins from
 * PlayerPrefsManager. It also marks the object DontDestroyOnLoad during play and applies saved
 * audio volumes. Changes to coins, score and skins are written back through SavePlayerData and
 * announced through delegate fields. SkinPlayerData parses one skin element, and GetRandomSkinId
 * picks an active skin weighted by rarity.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Starting values used by SetupPlayerData when no saved key exists yet.
/// </summary>
[Serializable]
public class InitPlayerData {
	public int topScore = 0;
	public int coins = GameConstants.initPlayerDataCoins;
	public int skinId = 1;
}

public class SkinPlayerData {
	public int id = -1;
	public int prefabId = -1;
	public string name = "undefined";
	public bool isDefault = false;
	public bool isFree = false;
	public string iOSInAppPurchaseId = string.Empty;
	public int rarity = 0; // 0 - cant be random, between 1 and 100 - drop chance of spawning during random procedures
	public bool active;

	/// <summary>
	/// Missing attributes take defaults, and prefabId falls back to id. int.Parse and bool.Parse
	/// throw on malformed values. False is returned only for a null node.
	/// </summary>
	public bool FillDataFromXml(XmlElement node) {
		if(node == null) {
			Debug.LogError("ERROR: PlayerDataL: SkinPlayerData: node is null");
			return false;
		}

		string idString = node.GetAttribute("id");
		id = !string.IsNullOrEmpty(idString) ? int.Parse(idString) : -1;

		string prefabIdString = node.GetAttribute("prefabId");
		prefabId = !string.IsNullOrEmpty(prefabIdString) ? int.Parse(prefabIdString) : id;

		string isDefaultString = node.GetAttribute("isDefault");
		isDefault = !string.IsNullOrEmpty(isDefaultString) ? bool.Parse(isDefaultString) : false;

		string isFreeString = node.GetAttribute("isFree");
		isFree = !string.IsNullOrEmpty(isFreeString) ? bool.Parse(isFreeString) : false;		

		// XmlElement.GetAttribute returns an empty string for an absent attribute, and
		// IOSInAppPurchasesIds skips such entries.
		iOSInAppPurchaseId = node.GetAttribute("iOSInAppPurchaseId");

		string rarityString = node.GetAttribute("rarity");
		rarity = !string.IsNullOrEmpty(rarityString) ? int.Parse(rarityString) : 0;
		string activeString = node.GetAttribute("active");
		active = !string.IsNullOrEmpty(activeString) ? bool.Parse(activeString) : false;

		return true;
	}

	/// <summary>
	/// AddPlayerSkin in PlayerCharacterController loads the skin from this Resources path.
	/// </summary>
	public string GetPrefabPath() {
		return string.Format("Prefabs/Characters/PlayerSkins/PlayerSkin_{0}", prefabId);
	}
}

public class PlayerData : MonoBehaviour {
	#region Constant
	public const string PLAYERPREFS_COINS_KEY = "coins";
	public const string PLAYERPREFS_TOPSCORE_KEY = "topScore";
	public const string PLAYERPREFS_SKINID_KEY = "skinId";
    
    
    /// <summary>
    /// Marker key: once present, InitPlayerSettings reads saved volumes instead of writing
    /// defaults.
    /// </summary>
    public const string PLAYERPREFS_INITPLAYERSETTINGS_KEY = "InitPlayerSettings";
	public const string PLAYERPREFS_MUSICVOLUME_KEY = "MusicVolume";
	public const string PLAYERPREFS_SFXVOLUME_KEY = "SfxVolume";
	public const string PLAYERPREFS_OWNEDSKINSIDS_KEY = "OwnedSkinsIds";

	public const string DEFAULT_GAMEOBJECT_NAME = "_PlayerData";
	#endregion

	#region Delegates
	public delegate void OnCoinsUpdated(int coins, int addedCoins);
	public OnCoinsUpdated onCoinsUpdatedDelegates;
	public delegate void OnPlayerSkinChanged(int skinId);
	public OnPlayerSkinChanged onPlayerSkinChangedDelegates;
	public delegate void OnNewSkinAdded(int newSkinId);
	public OnNewSkinAdded onNewSkinAddedDelegates;
	#endregion

	#region Variables
	/// <summary>
	/// Kept only in memory; SavePlayerData does not store it.
	/// </summary>
	private int _countPlayedGames;
    public InitPlayerData initPlayerData = new InitPlayerData();

    private int coins = -1;
	private int topScore = -1;
	private int skinId = -1;
	private List<int> ownedSkinsIds;
	private Dictionary<int, SkinPlayerData> allSkinsIds;
	private List<string> iOSInAppPurchasesIds;

	#endregion

	public int CountPlayedGames
    {
        get
        {
            return _countPlayedGames;
        }
        set
        {
            _countPlayedGames = value;
        }
    }
	/// <summary>
	/// The clamp keeps coins non-negative: AddCoins(-500) on 300 coins leaves 0.
	/// </summary>
	public int Coins {
		get { return coins; }
		private set {
			coins = value;
			coins = Mathf.Clamp(coins, 0, Int32.MaxValue);
		}
	}
	public int TopScore {
		get { return topScore; }
		private set {
			topScore = value;
			topScore = Mathf.Clamp(topScore, 0, Int32.MaxValue);
		}
	}
	/// <summary>
	/// Stored as given, with no check against AllSkinsIds.
	/// </summary>
	public int SkinId {
		get { return skinId; }
		private set {
			skinId = value;
		}
	}
	public List<int> OwnedSkinsIds {
		get {
			if(ownedSkinsIds == null) {
				ownedSkinsIds = new List<int>();
			}
			return ownedSkinsIds;
		}
		private set {
			ownedSkinsIds = value;
		}
	}
	public Dictionary<int, SkinPlayerData> AllSkinsIds {
		get {
			if(allSkinsIds == null) {
				allSkinsIds = new Dictionary<int, SkinPlayerData>();
			}
			return allSkinsIds;
		}
		private set {
			allSkinsIds = value;
		}
	}

	/// <summary>
	/// Builds a new dictionary of active skins on every read, so reading it inside a loop rebuilds
	/// it each pass.
	/// </summary>
	public Dictionary<int, SkinPlayerData> AllActiveSkinsIds {
		get {
			Dictionary<int, SkinPlayerData> dictNew = new Dictionary<int, SkinPlayerData>();
			if(AllSkinsIds != null && AllSkinsIds.Count > 0) {
				dictNew = new Dictionary<int, SkinPlayerData>();
				foreach(var pair in AllSkinsIds) {
					if(pair.Value.active) {
						dictNew[pair.Key] = pair.Value;
					}
				}
			}
			return dictNew;
		}
		private set {
			allSkinsIds = value;
		}
	}

	/// <summary>
	/// Built once on first read from the catalogue as it is then. Skins loaded later are not
	/// included.
	/// </summary>
	public List<string> IOSInAppPurchasesIds {
		get {
			if(iOSInAppPurchasesIds == null) {
				iOSInAppPurchasesIds = new List<string>();
				foreach(var pair in AllSkinsIds) {
					if(!string.IsNullOrEmpty(pair.Value.iOSInAppPurchaseId)) {
						iOSInAppPurchasesIds.Add(pair.Value.iOSInAppPurchaseId);
					}
				}
			}
			return iOSInAppPurchasesIds;
		}
		private set {
			iOSInAppPurchasesIds = value;
		}
	}

	#region Singleton stuff
	private PlayerData() {}
	private static PlayerData instance = null;
	/// <summary>
	/// The XML catalogue loads only when this getter creates the component. A scene instance found
	/// by FindObjectOfType skips that step, but profile data and audio settings load in both cases.
	/// </summary>
	public static PlayerData Instance {
		get {
			if(instance == null) {
				instance = GameObject.FindObjectOfType<PlayerData>();
				if(instance == null) {
					GameObject go = new GameObject(DEFAULT_GAMEOBJECT_NAME);
					instance = go.AddComponent<PlayerData>();
					instance.LoadAllSkinsFromXml();
				}
				instance.SetupPlayerData();
				if (Application.isPlaying)
					DontDestroyOnLoad(instance.gameObject);
                instance.InitPlayerSettings();
			}

			return instance;
		}
	}
	#endregion
	#region Data load/save
	/// <summary>
	/// On first run, volumes default to 1.0 and are saved together with the marker key.
	/// </summary>
	public void InitPlayerSettings() {
		if(PlayerPrefsManager.HasKey(PLAYERPREFS_INITPLAYERSETTINGS_KEY)) {
			AudioManager.MusicVolume = PlayerPrefsManager.GetFloat(PLAYERPREFS_MUSICVOLUME_KEY);
			AudioManager.SfxVolume = PlayerPrefsManager.GetFloat(PLAYERPREFS_SFXVOLUME_KEY);
		} else {
			AudioManager.MusicVolume = 1.0f;
			AudioManager.SfxVolume = 1.0f;
			PlayerPrefsManager.SetFloat(PLAYERPREFS_MUSICVOLUME_KEY, AudioManager.MusicVolume);
			PlayerPrefsManager.SetFloat(PLAYERPREFS_SFXVOLUME_KEY, AudioManager.SfxVolume);
			PlayerPrefsManager.SetInt(PLAYERPREFS_INITPLAYERSETTINGS_KEY, 1);			
			PlayerPrefsManager.Save();
		}
	}

	public void SavePlayerSettings() {
		PlayerPrefsManager.SetFloat(PLAYERPREFS_MUSICVOLUME_KEY, AudioManager.MusicVolume);
		PlayerPrefsManager.SetFloat(PLAYERPREFS_SFXVOLUME_KEY, AudioManager.SfxVolume);
		PlayerPrefsManager.Save();
	}

	/// <summary>
	/// Without a saved owned-skins key, the player owns only the initial skin.
	/// </summary>
	private void SetupPlayerData() {
		Coins = PlayerPrefsManager.HasKey(PLAYERPREFS_COINS_KEY) ? PlayerPrefsManager.GetInt(PLAYERPREFS_COINS_KEY) : initPlayerData.coins;

		TopScore = PlayerPrefsManager.HasKey(PLAYERPREFS_TOPSCORE_KEY) ? PlayerPrefsManager.GetInt(PLAYERPREFS_TOPSCORE_KEY) : initPlayerData.topScore;

		SkinId = PlayerPrefsManager.HasKey(PLAYERPREFS_SKINID_KEY) ? PlayerPrefsManager.GetInt(PLAYERPREFS_SKINID_KEY) : initPlayerData.skinId;

        OwnedSkinsIds = PlayerPrefsManager.HasKey(PLAYERPREFS_OWNEDSKINSIDS_KEY) ? new List<int>(StringTools.StringToIntArray(PlayerPrefsManager.GetString(PLAYERPREFS_OWNEDSKINSIDS_KEY))) : new List<int>() { initPlayerData.skinId };
	}

	/// <summary>
	/// Every saved field is written together. The owned list is stored as one string through
	/// StringTools.
	/// </summary>
	private void SavePlayerData() {
		PlayerPrefsManager.SetInt(PLAYERPREFS_COINS_KEY, Coins);
		PlayerPrefsManager.SetInt(PLAYERPREFS_TOPSCORE_KEY, TopScore);
		PlayerPrefsManager.SetInt(PLAYERPREFS_SKINID_KEY, SkinId);
		PlayerPrefsManager.SetString(PLAYERPREFS_OWNEDSKINSIDS_KEY, StringTools.IntArrayToString(OwnedSkinsIds.ToArray()));
		PlayerPrefsManager.Save();
	}
	#endregion

	#region Coins
	/// <summary>
	/// Subscribers receive the clamped total and the requested change.
	/// </summary>
	public void AddCoins(int coins) {
		Coins += coins;
		SavePlayerData();

		if(onCoinsUpdatedDelegates != null) {
			onCoinsUpdatedDelegates(Coins, coins);
		}
	}
	#endregion

	#region TopScore
	/// <summary>
	/// Overwrites the stored score with no comparison against the current value.
	/// </summary>
	public void SetTopScore(int topScore) {
		TopScore = topScore;
		SavePlayerData();
	}
	#endregion

	#region SkinID
	public void ConfirmSkinId(int skinId) {
		SkinId = skinId;
		SavePlayerData();		
		if(onPlayerSkinChangedDelegates != null) {
			onPlayerSkinChangedDelegates(skinId);
		}
	}

	/// <summary>
	/// Only a skin not yet owned is saved, and a per-skin "wasGameNewSkin" flag is set for it.
	/// </summary>
	public void AddNewSkinId(int newSkinId) {
		if(!OwnedSkinsIds.Contains(newSkinId)) {
			OwnedSkinsIds.Add(newSkinId);
			SavePlayerData();
			PlayerPrefsManager.SetInt(string.Format("wasGameNewSkin{0}", newSkinId), 1);
		}
		if(onNewSkinAddedDelegates != null) {
			onNewSkinAddedDelegates(newSkinId); // dispatch always
		}
	}

	/// <summary>
	/// Returns the key of the first match in dictionary order, or -1 when none matches.
	/// </summary>
	public int GetSkinIdByiOSInAppPurchaseId(string iOSInAppPurchaseId) {
		foreach(var pair in AllSkinsIds) {
			if(pair.Value.iOSInAppPurchaseId == iOSInAppPurchaseId) {
				return pair.Key;
			}
		}
		return -1;
	}

	/// <summary>
	/// Each distinct positive rarity adds once to the total and forms a band on a sorted cumulative
	/// scale. With rarities 10 and 30, a roll of 5 lands in band 10, 25 lands in band 30 (10+30
	/// &gt; 25), and 40 or more falls through to idDefault. idDefault is the first active skin with
	/// positive rarity met, or 1 when there is none.
	/// </summary>
	public int GetRandomSkinId() {
		int allRarity = 0;
		List<int> raritys = new List<int>();
		Dictionary<int, List<SkinPlayerData>> skinsByRarity = new Dictionary<int, List<SkinPlayerData>>();
		int idDefault = 1;
		foreach(var skin in AllActiveSkinsIds.Values) {
			if(skin.rarity > 0) {
				if(!raritys.Contains(skin.rarity)) {
					raritys.Add(skin.rarity);
					allRarity += skin.rarity;
				}

				if(!skinsByRarity.ContainsKey(skin.rarity) || skinsByRarity[skin.rarity] == null) {
					skinsByRarity[skin.rarity] = new List<SkinPlayerData>();
				}
				skinsByRarity[skin.rarity].Add(skin);
				if(raritys.Count == 1 && skinsByRarity[skin.rarity].Count == 1) { // the first rarity skin
					idDefault = skin.id;
				}
			}
		}
		float onePercent = allRarity / 100f;

		// sort 
		raritys.Sort((x, y) => { return x.CompareTo(y); });

		int percentChance = UnityEngine.Random.Range(0, GameConstants.maxPercentForRandomRande);
		int currRarity = 0;
		foreach(var rarity in raritys) {
			List<SkinPlayerData> skinsThisRarity = skinsByRarity[rarity];
			if(rarity + currRarity > percentChance) {
				int randomIndex = 1; // to get first in case of not find any other
				int tries = 3;
				do {
					randomIndex = UnityEngine.Random.Range(0, skinsThisRarity.Count);
					tries--;
				} while(!Instance.AllActiveSkinsIds.ContainsKey(randomIndex) && tries > 0);

				return skinsThisRarity[randomIndex].id;
			}
			currRarity += rarity;
		}
		
		// return default
		return idDefault;
	}
	#endregion

	#region non editable data files
	/// <summary>
	/// Makes two passes: skin data from "XML/playerSkins", then localized names chosen by
	/// LangPrefix. Both use elements &gt; skins &gt; child elements. A missing data file leaves the
	/// catalogue empty, and a missing names file keeps "undefined" names. Later entries with the
	/// same id overwrite earlier ones. XmlResolver is set to null so no external resources are
	/// resolved.
	/// </summary>
	private void LoadAllSkinsFromXml() {
		AllSkinsIds = new Dictionary<int, SkinPlayerData>();

		// read any possible changes
		TextAsset textAsset = ResourcesManager.Load("XML/playerSkins") as TextAsset;
		if(textAsset == null) {
			Debug.LogError("ERROR: PlayerData: can't load playerSkins xml from resources");
			return;
		}
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(textAsset.text);
		if(xmlDoc == null) {
			Debug.LogError("ERROR: PlayerData: can't read playerSkins xml");
			return;
		}

		XmlNode elements = FindChildNode(xmlDoc, "elements");
		XmlNode skinNodesRoot = FindChildNode(elements, "skins");

		if(skinNodesRoot != null) {
			foreach(var childNodeObj in skinNodesRoot.ChildNodes) {
				XmlElement childNode = childNodeObj as XmlElement;
				if(childNode != null) {
					SkinPlayerData skinData = new SkinPlayerData();
					if(skinData.FillDataFromXml(childNode)) {
						AllSkinsIds[skinData.id] = skinData;
					}
				}
			}
		}

		// second xml with names on different langs
		textAsset = ResourcesManager.Load("XML/playerSkinsNames_" + PlayerPrefsManager.LangPrefix()) as TextAsset;
		if(textAsset == null) {
			Debug.LogError("ERROR: PlayerData: can't load playerSkins xml from resources");
			return;
		}
		xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(textAsset.text);
		if(xmlDoc == null) {
			Debug.LogError("ERROR: PlayerData: can't read playerSkinsNames xml");
			return;
		}

		elements = FindChildNode(xmlDoc, "elements");
		skinNodesRoot = FindChildNode(elements, "skins");

		if(skinNodesRoot != null) {
			foreach(var childNodeObj in skinNodesRoot.ChildNodes) {
				XmlElement childNode = childNodeObj as XmlElement;
				if(childNode != null) {
					string idString = childNode.GetAttribute("id");
					// Names for ids not in the catalogue are ignored.
					int id = !string.IsNullOrEmpty(idString) ? int.Parse(idString) : -1;

					string name = childNode.GetAttribute("name"); // no names in data xml, only here
					if(AllSkinsIds.ContainsKey(id)) {
						AllSkinsIds[id].name = name;
					}
				} else {
					Debug.LogError("ERROR: PlayerDataL: SkinPlayerData: node is null");
				}
			}
		}
	}

	/// <summary>
	/// Searches direct children only and returns the first whose name matches exactly,
	/// case-sensitively.
	/// </summary>
	static XmlNode FindChildNode(XmlNode parent, string name) {
		for(XmlNode childNode = parent.FirstChild; childNode != null; childNode = childNode.NextSibling) {
			if(childNode.Name.Equals(name)) {
				return childNode;
			}
		}

		return null;
	}
	#endregion
}
