/*
 * Tests for the core services: player preferences scoped to a user, player data, the skins
 * catalogue, localized strings, build settings, resource lookup, the unique ID, events and stat
 * parameters. Many of these services are static singletons, so several tests clear a cached
 * instance by reflection or through a subclass. They then touch the service again so that it is
 * built fresh. Engine.Frame advances one frame wherever a result is only delivered later.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CoreTests : GameTestBase
{
	// Lets a test load GameStrings afresh after other tests loaded other localizations.
	class FreshGameStrings : GameStrings
	{
		/// <summary>
		/// mInstance is not public, so only a subclass can clear it.
		/// </summary>
		public static void Reset() { mInstance = null; }
	}

	[Fact]
	public void PlayerPrefsKeysAreScopedToTheUserAndHasKeyDeleteKeySeeBothForms()
	{
		// Keys set after Init with a user name belong to that user, unless the last argument is
		// false as in the next call.
		PlayerPrefsManager.Init("alice");
		PlayerPrefsManager.SetInt("coins", 5);
		PlayerPrefsManager.SetString("shared", "x", false);
		PlayerPrefsManager.Init("bob");
		// Under bob, alice's scoped coins read as the default 0, while the unscoped string is
		// still visible.
		Assert.Equal(0, PlayerPrefsManager.GetInt("coins"));
		Assert.Equal("x", PlayerPrefsManager.GetString("shared", "", false));
		// HasKey must find the unscoped form and must not find another user's scoped key.
		Assert.True(PlayerPrefsManager.HasKey("shared"));
		Assert.False(PlayerPrefsManager.HasKey("coins"));
		PlayerPrefsManager.Init("alice");
		Assert.Equal(5, PlayerPrefsManager.GetInt("coins"));
		Assert.True(PlayerPrefsManager.HasKey("coins"));

		PlayerPrefsManager.DeleteKey("coins");
		PlayerPrefsManager.DeleteKey("shared");
		Assert.False(PlayerPrefsManager.HasKey("coins"));
		// This checks the raw PlayerPrefs, so the unscoped key itself was removed, not just
		// hidden.
		Assert.False(PlayerPrefs.HasKey("shared"));
		// Calling Init without a user ends the test outside alice's scope.
		PlayerPrefsManager.Init();
	}

	[Fact]
	public void PlayerDataCoinsNeverGoBelowZeroAndTopScoreOutlivesTheInstance()
	{
		PlayerData.Instance.AddCoins(30);
		// 30 - 50 would give -20; the balance is expected to clamp at 0.
		PlayerData.Instance.AddCoins(-50);
		Assert.Equal(0, PlayerData.Instance.Coins);
		PlayerData.Instance.SetTopScore(120);

		// The next Instance access returns a new component that must still read 120, so the top
		// score is kept outside the destroyed object.
		Object.DestroyImmediate(PlayerData.Instance.gameObject);

		Assert.Equal(120, PlayerData.Instance.TopScore);
	}

	[Fact]
	public void SkinsCatalogueComesFromXmlAndTheLotteryPicksOnlyActiveRaritySkins()
	{
		PlayerData data = PlayerData.Instance;
		Assert.Equal(5, data.AllSkinsIds.Count);
		Assert.Equal("Soldier", data.AllSkinsIds[3].name);
		Assert.Equal(3, data.GetSkinIdByiOSInAppPurchaseId("skin_3"));
		// Ids 1 to 4 are active, out of the 5 catalogue entries.
		Assert.Equal(new[] { 1, 2, 3, 4 }, data.AllActiveSkinsIds.Keys.OrderBy(id => id));

		// With 200 draws, each id the lottery can choose is very likely to appear, so the distinct
		// set equals the set of pickable ids.
		int[] picked = Enumerable.Range(0, 200).Select(i => data.GetRandomSkinId()).Distinct().OrderBy(id => id).ToArray();

		// Id 1 is active but never drawn.
		Assert.Equal(new[] { 2, 3, 4 }, picked);
	}

	[Fact]
	public void GameStringsGiveTheEnglishTextAndTheKeyForAMissingOne()
	{
		FreshGameStrings.Reset();
		Assert.Equal("Top score", GameStrings.GetLocalizedString(GameStrings.Game_Top));
		// The localized text holds a format placeholder that string.Format fills.
		Assert.Equal("Free gift in 00:05:00", string.Format(GameStrings.GetLocalizedString(GameStrings.Game_FreeGiftTimer), "00:05:00"));
		// A missing key comes back as the key itself.
		Assert.Equal("No_Such_Key", GameStrings.GetLocalizedString("No_Such_Key"));
	}

	[Fact]
	public void BuildSettingsReadTheVersionAndWriteItBack()
	{
		Assert.Equal("1.0", CustomBuildPipelineSettings.BuildVersion);
		CustomBuildPipelineSettings.BuildVersion = "1.1";
		// Setting the version rewrites the XML text that the settings are saved as.
		Assert.Contains("<version>1.1</version>", CustomBuildPipelineSettings.XmlData);
		// This restores the default so that later tests read 1.0.
		CustomBuildPipelineSettings.BuildVersion = "1.0";

		// Saved with asset bundles disabled, loaded again.
		FieldInfo instance = typeof(CustomBuildPipelineSettings).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static);
		CustomBuildPipelineSettings.IsDisableAssetsBundles = true;
		// The saved XML is registered as the settings resource, which the reload reads.
		Resources.Register(CustomBuildPipelineSettings.settingsFileName, new TextAsset(CustomBuildPipelineSettings.XmlData));
		// Clearing the cached instance makes the next getter load from the registered text.
		instance.SetValue(null, null);
		Assert.True(CustomBuildPipelineSettings.IsDisableAssetsBundles);
		// The instance is cleared again so that later tests do not start with asset bundles
		// disabled.
		instance.SetValue(null, null);
	}

	[Fact]
	public void ResourcesUnderThePlatformFolderComeFirst()
	{
		var asset = new TextAsset("platform");
		Resources.Register("Android/XML/playerSkins", asset);
		// A copy under the Android folder is returned before the plain path.
		Assert.Same(asset, ResourcesManager.Load("XML/playerSkins"));
	}

	[Fact]
	public void UniqueIdIsGeneratedOnceAndKept()
	{
		string id = OSInfo.GetUniqueID();
		// The generated ID is stored under the "ID" preference.
		Assert.Equal(id, PlayerPrefs.GetString("ID"));
		Engine.Frame();
		// A later call returns the stored value instead of generating a new one.
		Assert.Equal(id, OSInfo.GetUniqueID());
	}

	[Fact]
	public void EventsFireOnTheNextFrameOrAtOnce()
	{
		// The static instance is cleared so that the component added next becomes the live
		// manager.
		typeof(EventsManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		new GameObject("events").AddComponent<EventsManager>();
		object received = null;
		EventsManager.AddSimpleDelegate(EGameEvent.OnPlayerDataChanged, desc => received = desc);

		EventsManager.Fire(EGameEvent.OnPlayerDataChanged, "late");
		// Fire only queues the event, and the next frame delivers it.
		Assert.Null(received);
		Engine.Frame();
		Assert.Equal("late", received);

		// FireImmediate calls the delegate before returning.
		EventsManager.FireImmediate(EGameEvent.OnPlayerDataChanged, "now");
		Assert.Equal("now", received);
	}

	[Fact]
	public void ParameterAddsMultipliersOfTheBaseAndSummands()
	{
		Parameter parameter = new Parameter();
		typeof(Parameter).GetField("baseValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(parameter, 100f);
		StatModificatorMultiplier half = new StatModificatorMultiplier(false, -1f, 0.5f);
		StatModificatorMultiplier quarter = new StatModificatorMultiplier(false, -1f, 0.25f);

		parameter.AddModificator(half);
		parameter.AddModificator(half);
		parameter.AddModificator(quarter);
		parameter.AddModificator(new StatModificatorSummand(false, -1f, 5));
		// The half is added twice but counted once: 100 + 100×0.5 + 100×0.25 + 5 = 180.
		Assert.Equal(180f, parameter.Value);

		parameter.RemoveModificator(quarter);
		// Without the quarter: 100 + 50 + 5 = 155.
		Assert.Equal(155f, parameter.Value);
	}
}
