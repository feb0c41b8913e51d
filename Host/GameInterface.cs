using System.Collections.Generic;
using UnityEngine;
using static Host.Designer;

namespace Host
{
	/// <summary>The Game scene's interface: the UI root with GameUIManager and every group, label and button its fields name.</summary>
	public static class GameInterface
	{
		public static void Build(Light light)
		{
			var root = Node<UIRoot>("UI Root").transform;
			var uiCamera = Node<Camera>("UICamera", root);
			uiCamera.orthographic = true;
			uiCamera.orthographicSize = 1f;
			var ui = Node<GameUIManager>("GameUI", root);
			var t = ui.transform;

			ui.Set("lights", new List<Light> { light })
				.Set("moneyUICounter", Label("Coins", t, "0").gameObject.AddComponent<UICounter>())
				.Set("confettiParticleSystem", Node<ParticleSystem>("Confetti", t))
				.Set("popupMessagePrefab", Template("PopupMessage", t))
				.Set("webSoundStateIconUISprite", Sprite("WebSoundIcon", t, "icon_sound_2"));
			Blood(ui, t);
			Lobby(ui, t);
			Settings(ui, t);
			FreeGift(ui, t);
			Top(ui, t);
			Lottery(ui, t);
			Game(ui, t);
			WinLose(ui, t);
		}

		static GameObject Group(string name, Transform parent)
		{
			var go = Node(name, parent);
			go.SetActive(false);
			return go;
		}

		static GameObject Template(string name, Transform parent)
		{
			var go = Node(name, parent);
			Label("Label", go.transform);
			go.SetActive(false);
			return go;
		}

		static UILabel Title(UIButton button) => button.GetComponentInChildren<UILabel>(true);

		static void Blood(GameUIManager ui, Transform t)
		{
			var blood = Node("Blood", t);
			var group = Node<BloodPartMovableGroupUIController>("BloodParts", blood.transform);
			group.Set("bloodPartUISprites", new List<UISprite> { Sprite("BloodPart1", group.transform, "1"), Sprite("BloodPart2", group.transform, "2") });
			var part = blood.AddComponent<BloodPartUIController>();
			part.Set("movableGroupUIController", group);
			var settings = new BloodFXSettings();
			settings.bloodFXRangesData.Add(new BloodFXRetractableSettings { minHealthPercents = 0, maxHealthPercents = 50, retractableMovableGroupFactor = 80 });
			settings.bloodFXRangesData.Add(new BloodFXRetractableSettings { minHealthPercents = 50, maxHealthPercents = 100, retractableMovableGroupFactor = 40 });
			ui.Set("bloodPartUIControllers", new List<BloodPartUIController> { part }).Set("bloodFXSettings", settings);
		}

		static void Lobby(GameUIManager ui, Transform t)
		{
			var lobby = Group("Lobby", t);
			var l = lobby.transform;
			Button("PlayButton", l, ui, "OnPlayButtonClicked");
			Button("ShopButton", l, ui, "OnShopButtonClicked");
			Button("TopButton", l, ui, "OnTOPButtonClicked");
			ui.Set("lobbyGroupGameObject", lobby)
				.Set("lobbyGroupAppNamePart1UILabel", Label("AppName1", l))
				.Set("lobbyGroupAppNamePart2UILabel", Label("AppName2", l))
				.Set("butSettingsMainLobbyTransform", Button("SettingsButton", l, ui, "OnSettingsButtonClicked").transform)
				.Set("butSettingsFacebook", Button("LobbyFacebookButton", l, ui, "OnFacebookClick").transform);
		}

		static void Settings(GameUIManager ui, Transform t)
		{
			var settings = Group("Settings", t);
			var grid = Node<UIGridExt>("SettingsGrid", settings.transform);
			var g = grid.transform;
			var sound = Button("SoundButton", g, ui, "OnSoundButtonClick");
			var saveBattery = Button("SaveBatteryButton", g, ui, "OnSaveBatteryClick");
			var facebook = Button("FacebookButton", g, ui, "OnFacebookClick");
			var restore = Button("RestorePurchasesButton", g, ui, "OnRestorePurchasesClick");
			var back = Button("SettingsBackButton", settings.transform, ui, "OnSettingsBackButtonClicked");
			ui.Set("settingsGroupGameObject", settings)
				.Set("settingsGrid", grid)
				.Set("settingsGroupSoundStateUILabel", Title(sound))
				.Set("settingsGroupSoundStateIconUISprite", Sprite("SoundIcon", sound.transform, "icon_sound_2"))
				.Set("settingsGroupSaveBatteryUIButton", saveBattery)
				.Set("settingsGroupSaveBatteryUISprite", saveBattery.GetComponent<UISprite>())
				.Set("settingsGroupSaveBatteryPressedColor", new Color(0.5f, 0.5f, 0.5f, 1f))
				.Set("settingsGroupFacebookTitleUILabel", Title(facebook))
				.Set("settingsGroupFacebookIconUILabel", Label("FacebookIcon", facebook.transform))
				.Set("settingsGroupRestorePurchasesUIButton", restore)
				.Set("settingsGroupRestorePurchasesTitleUILabel", Title(restore))
				.Set("settingsGroupBackBtnTitleUILabel", Title(back));
		}

		static void FreeGift(GameUIManager ui, Transform t)
		{
			var gift = Group("FreeGift", t);
			var f = gift.transform;
			var moneyGroup = Node("GiftCoins", f);
			ui.Set("freeGiftGroupGameObject", gift)
				.Set("freeGiftGroupPresentInUILabel", Label("PresentIn", f))
				.Set("freeGiftGroupTimerUILabel", Label("GiftTimer", f))
				.Set("freeGiftGroupBackUIButton", Button("FreeGiftBackButton", f, ui, "OnFreeGiftBackButtonClicked"))
				.Set("freeGiftGroupRewardUIButton", Button("RewardButton", f, ui, "OnRewardBtnClick"))
				.Set("freeGiftGroupRewardShadowUISprite", Sprite("RewardShadow", f, "shadow"))
				.Set("freeGiftGroupRewardImageGroupTransform", Sprite("RewardBox", f, "box").transform)
				.Set("freeGiftGroupWhiteScreenUISprite", Sprite("WhiteScreen", f, "white"))
				.Set("freeGiftGroupMoneyCounsGroupTransform", moneyGroup.transform)
				.Set("freeGiftGroupMoneyCounsUILabel", Label("GiftCoinsCount", moneyGroup.transform));
		}

		static void Top(GameUIManager ui, Transform t)
		{
			var top = Group("Top", t);
			var scroll = Node<UIPanel>("TopScrollView", top.transform).gameObject.AddComponent<UIScrollView>();
			var grid = Node<UIGridExt>("TopGrid", scroll.transform);
			grid.cellHeight = 60f;
			grid.arrangement = UIGrid.Arrangement.Vertical;
			Button("TopBackButton", top.transform, ui, "OnTOPBackBtnClicked");
			ui.Set("topGroupGameObject", top)
				.Set("topGroupTitleUILabel", Label("TopTitle", top.transform))
				.Set("topGroupPlayersDataUIGridExt", grid)
				.Set("topGroupPlayersDataUIScrollView", scroll)
				.Set("topCellPrefab", Engine.BuildAsset(TopCell));
		}

		static GameObject TopCell()
		{
			var cell = Node<TopPlayerDataCellUIController>("TopCell");
			foreach (var field in new[] { "rank", "userName", "score" })
				cell.Set(field + "UILabel", Label(field, cell.transform));
			cell.Set("localPlayerHighlightGameObject", Label("You", cell.transform, "you").gameObject)
				.Set("topPlayerIconGameObject", Sprite("TopIcon", cell.transform, "crown").gameObject);
			return cell.gameObject;
		}

		static void Lottery(GameUIManager ui, Transform t)
		{
			var lottery = Group("Lottery", t);
			var l = lottery.transform;
			var door = Node<Animator>("LotteryDoor", l);
			door.gameObject.AddComponent<LotteryDoorAnimatorEventListener>();
			var doorCollider = door.gameObject.AddComponent<BoxCollider>();
			var doorClick = door.gameObject.AddComponent<UIButtonMessage>();
			doorClick.target = ui.gameObject;
			doorClick.functionName = "OnLotteryBuyBtnClicked";
			door.runtimeAnimatorController = new RuntimeAnimatorController();
			door.runtimeAnimatorController.AddEvent("IdleAction", 1f, "OnLotteryDoorKnock");
			door.runtimeAnimatorController.AddEvent("Open", 0.5f, "OnLotteryDoorParticleSystem");
			door.runtimeAnimatorController.AddEvent("Open", 1.5f, "OnLotteryDoorOpenFinish");
			var scroll = Node<UIPanel>("LotterySkinScrollView", l).gameObject.AddComponent<UIScrollView>();
			// Play takes the won skin (the back handler confirms it), then starts a round.
			var play = Button("LotteryPlayButton", l, ui, "OnLotteryBackBtnClicked");
			play.onClick.Add(new EventDelegate(ui, "OnPlayButtonClicked"));
			ui.Set("lotteryGroupGameObject", lottery)
				.Set("lotteryGroupNewUILabel", Label("NewSkin", l))
				.Set("lotteryGroupTryAgainUILabel", Label("TryAgain", l))
				.Set("lotteryGroupBackUIButton", Button("LotteryBackButton", l, ui, "OnLotteryBackBtnClicked"))
				.Set("lotteryGroupBuyUIButton", Button("LotteryBuyButton", l, ui, "OnLotteryBuyBtnClicked"))
				.Set("lotteryGroupPlayUIButton", play)
				.Set("lotteryGroupDoorBuyCollider", doorCollider)
				.Set("lotteryGroupSkinNameUILabel", Label("LotterySkinName", l))
				.Set("lotteryGroupDoorAnimator", door)
				.Set("lotteryGroupSkinParentTransform", Node("LotterySkin", scroll.transform).transform)
				.Set("lotteryNewSkinUIScrollView", scroll);
		}

		static void Game(GameUIManager ui, Transform t)
		{
			var game = Group("Game", t);
			var g = game.transform;
			var moveStick = Node<UIJoystick>("MoveJoystick", g, -400f, -200f);
			var aimStick = Node<UIJoystick>("AimJoystick", g, 400f, -200f);
			foreach (var stick in new[] { moveStick, aimStick }) stick.gameObject.AddComponent<BoxCollider>().size = new Vector3(200f, 200f, 1f);
			Button("PauseButton", g, ui, "OnPauseButtonClicked");
			var pause = Group("PauseGroup", g);
			Button("UnpauseButton", pause.transform, ui, "OnUnpauseButtonClicked");
			Button("PauseToLobbyButton", pause.transform, ui, "OnToLobbyButtonClicked");
			var countDown = Group("CountDown", g);
			var eated = Group("Eaten", g);
			var tutorialEnd = Node<UIButtonMessage>("TutorialEndButton", g);
			tutorialEnd.gameObject.AddComponent<BoxCollider>();
			tutorialEnd.target = ui.gameObject;
			tutorialEnd.functionName = "CloseTutorial";
			var bonusMoney = Template("BonusMoney", g);
			var tutorialMove = Node("TutorialMove", g);
			var tutorialShoot = Node("TutorialShoot", g);
			ui.Set("gameGroupGameObject", game)
				.Set("gameGroupScoreUICounter", Label("Score", g, "0").gameObject.AddComponent<UICounter>())
				.Set("bonusMoneyPrefab", bonusMoney)
				.Set("bonusMoneyUILabel", bonusMoney.GetComponentInChildren<UILabel>(true))
				.Set("gameGroupRepositionUIJoystick", moveStick)
				.Set("gameGroupRotationUIJoystick", aimStick)
				.Set("webFireJoystickTransfrom", Node("WebFireJoystick", g).transform)
				.Set("gameGroupPauseGroupGameObject", pause)
				.Set("gameGroupPauseCountDownGroupGameObject", countDown)
				.Set("gameGroupPauseCountDownUILabel", Label("CountDownNumber", countDown.transform))
				.Set("gameGroupPauseCountDownColors", new List<Color> { Color.green, Color.yellow, Color.red })
				.Set("gameGroupEatedGroupGameObject", eated)
				.Set("gameGroupEatedUILabel", Label("EatenMessage", eated.transform))
				.Set("tutorialMoveGroup", tutorialMove.transform)
				.Set("tutorialMoveUILabel", Label("TutorialMoveHint", tutorialMove.transform))
				.Set("tutorialShootGroup", tutorialShoot.transform)
				.Set("tutorialShootUILabel", Label("TutorialShootHint", tutorialShoot.transform))
				.Set("tutorialEndButton", tutorialEnd);
		}

		static void WinLose(GameUIManager ui, Transform t)
		{
			var results = Group("Results", t);
			var r = results.transform;
			Button("ToLobbyButton", r, ui, "OnToLobbyButtonClicked");
			Button("ResultsTopButton", r, ui, "OnTOPButtonClicked");
			Button("ResultsShopButton", r, ui, "OnShopButtonClicked");
			var winNewSkin = Button("WinNewSkinButton", r, ui, "OnWinNewSkinButtonClicked");
			var earnCash = Button("EarnCashButton", r, ui, "OnEarnCashButtonClicked");
			var freeGift = Button("FreeGiftButton", r, ui, "OnFreeGiftButtonClicked");
			var cashToGo = Node("CashToGo", r);
			var giftTimer = Node("FreeGiftTimer", r);
			var earned = Node("EarnedCash", r);
			var shareGif = Node("ShareGif", r);
			ui.Set("winLoseGroupGameObject", results)
				.Set("winLoseGroupScoreUILabel", Label("ResultScore", r))
				.Set("winLoseGroupTopScoreTextUILabel", Label("TopScoreTitle", r))
				.Set("winLoseGroupTopScoreCountUILabel", Label("TopScore", r))
				.Set("winLoseGroupShareThisGIFUILabel", Label("ShareThisGif", shareGif.transform))
				.Set("butShareTransform", Button("ShareButton", shareGif.transform, ui, "OnShareButtonClicked").transform)
				.Set("butSettingsWinLooseTransform", Button("ResultsSettingsButton", r, ui, "OnSettingsButtonClicked").transform)
				.Set("butSoundTransform", Button("ResultsSoundButton", r, ui, "OnSoundButtonClick").transform)
				.Set("winLoseGroupWinNewSkinUIButton", winNewSkin)
				.Set("winLoseGroupWinNewSkinBtnTitleUILabel", Title(winNewSkin))
				.Set("winLoseGroupRateUsUIButton", Button("RateUsButton", r, ui, "OnRateusButtonClicked"))
				.Set("winLoseGroupEarnCashUIButton", earnCash)
				.Set("winLoseGroupEarnCashBtnTitleUILabel", Title(earnCash))
				.Set("winLoseGroupCashToGoGameObject", cashToGo)
				.Set("winLoseGroupCashToGoBtnTitleUILabel", Label("CashToGoTitle", cashToGo.transform))
				.Set("winLoseGroupFreeGiftUIButton", freeGift)
				.Set("winLoseGroupFreeGiftTweenColor", freeGift.gameObject.AddComponent<TweenColor>())
				.Set("winLoseGroupFreeGiftBtnTitleUILabel", Title(freeGift))
				.Set("winLoseGroupFreeGiftTimerTransform", giftTimer.transform)
				.Set("winLoseGroupFreeGiftTimerUILabel", Label("FreeGiftTimerText", giftTimer.transform))
				.Set("winLoseGroupEarnedCashGameObject", earned)
				.Set("winLoseGroupEarnedCash", Label("EarnedCashText", earned.transform))
				.Set("winLoseShareGifGroupGameObject", shareGif)
				.Set("winLoseShareGifTexture", Node<UniGif.UniGifImage>("GifImage", shareGif.transform))
				.Set("winLoseshareGifShadowTransform", Node("GifShadow", shareGif.transform).transform);
		}
	}
}
