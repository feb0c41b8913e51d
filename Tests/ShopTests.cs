/*
 * Plays the shop scene from the lobby. It opens the shop, checks that the grid lists every skin,
 * and selects cells by their names. It buys with no store present, so the counter and buttons stay
 * as they were. It then leaves, comes back to equip an owned skin, and checks that the next game's
 * player wears it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ShopTests : HostTestBase
{
	[Fact]
	public void ShopListsEverySkinGrantsFreeOnesSellsNothingWithoutAStoreAndEquipsForTheNextGame()
	{
		StartGameInLobby();
		Run("click ShopButton", "frames 3");
		string screen = Screen();
		Assert.Equal("ShopSkins", SceneManager.GetActiveScene().name);
		Assert.Equal(PlayerData.Instance.AllSkinsIds.Count, Find("SkinsGrid").transform.childCount);
		Assert.Contains("UI Root/SkinName: Survivor", screen);
		Assert.Contains("UI Root/SkinsCounter: 1/5", screen);
		Assert.Contains("[EquipButton]", screen);

		Run("click 4", "frames 2");
		Assert.Contains("UI Root/SkinName: ???", Screen());

		Run("click 2", "frames 2");
		// The manager's handler is called directly. Without a store the purchase grants nothing,
		// and neither buy nor equip shows for that skin.
		Object.FindObjectOfType<ShopSkinsUIManager>().OnBuyButtonClick();
		Run("frames 2");
		screen = Screen();
		Assert.Contains("UI Root/SkinName: Soldier", screen);
		Assert.DoesNotContain("[BuyButton]", screen);
		Assert.DoesNotContain("[EquipButton]", screen);
		Assert.DoesNotContain(3, PlayerData.Instance.OwnedSkinsIds);

		Object.FindObjectOfType<ShopSkinsUIManager>().OnBackButtonClick();
		Run("frames 2");
		Assert.Equal("Game", SceneManager.GetActiveScene().name);

		Run("click ShopButton", "frames 3", "click 1", "frames 2");
		screen = Screen();
		Assert.Contains("UI Root/SkinName: Cop", screen);
		// Between the two visits the owned count rises from 1 to 2, and the newly owned skin can
		// be equipped.
		Assert.Contains("UI Root/SkinsCounter: 2/5", screen);
		Assert.Contains("[EquipButton]", screen);

		Run("click EquipButton", "frames 3", "click PlayButton", "frames 3");
		Assert.Equal(2, PlayerData.Instance.SkinId);
		// The equipped id survives the return to the Game scene and picks the player's skin model.
		Assert.StartsWith("PlayerSkin_2", Player.GetComponentInChildren<PlayerSkinController>().name);
	}
}
