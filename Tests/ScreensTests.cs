/*
 * Plays the game's screens through HostTestBase's typed commands and checks the printed screen,
 * the game state and the saved prefs. Results prepares the saved gift state and coins, then plays
 * a round until the player dies and the results screen shows. WaitForRequest keeps frames running
 * while the internet check finishes on another thread. Hidden reaches objects under the UI root
 * even when they are inactive, which Find skips.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AppodealAds.Unity.Api;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class ScreensTests : HostTestBase
{
	static EGameState State => BaseGameLogic.Instance.State;
	/// <summary>
	/// Passing true to GetComponentsInChildren includes inactive children. First throws when no
	/// object has that name.
	/// </summary>
	static GameObject Hidden(string name) => UnityEngine.Object.FindObjectOfType<UIRoot>().GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

	/// <summary>A round in the lobby's game with these coins and saved free gift flag and timer, played to the results screen.</summary>
	void Results(int coins, int giftShown, int giftSeconds = 3600, int playedBefore = 0)
	{
		// The prefs are read when a run starts, so they are written between the two starts and
		// before the run that uses them.
		StartGameInLobby();
		PlayerPrefsManager.SetInt("freeGift_seconds_key", giftSeconds);
		PlayerPrefsManager.SetInt(GameUIManager.PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, giftShown);
		// A new run starts the ad service again: its listener is the new run's manager.
		typeof(AdvertiseManager).GetField("isInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		StartGame();
		// Coins and the count of games played are set after the start and before PlayButton, so
		// the round and its results use them.
		PlayerData.Instance.AddCoins(coins);
		PlayerData.Instance.CountPlayedGames = playedBefore;
		Run("click PlayButton", "frames 3");
		// 1000 damage kills the player at once, and 6.1 s later the results screen is up.
		Player.TakeDamage(1000);
		Run("seconds 6.1");
	}

	// Runs frames until the internet check's request has come back (it runs on another thread).
	void WaitForRequest(Func<bool> done)
	{
		// Waits at most 1000 steps of 10 ms and then returns without failing, so the asserts that
		// follow report a timeout.
		for (int waited = 0; !done() && waited < 10000; waited += 10)
		{
			Thread.Sleep(10);
			Run("frames 1");
		}
	}

	[Fact]
	public void SettingsShowsTheStatesTogglesAndSavesSoundAndSaveBatteryAndLogsInToFacebook()
	{
		StartGameInLobby();
		Light light = Find("Directional Light").GetComponent<Light>();
		Assert.Equal(LightShadows.Hard, light.shadows);
		Run("click SettingsButton", "frames 2");
		string screen = Screen();
		Assert.Contains("SoundButton/Label: Sound on", screen);
		Assert.Contains("SaveBatteryButton/Label: Save battery", screen);
		Assert.Contains("FacebookButton/Label: Log in with Facebook", screen);
		Assert.Contains("[SettingsBackButton]", screen);

		// One click each turns sound off, turns save battery on and logs in to Facebook.
		Run("click SoundButton", "click SaveBatteryButton", "click FacebookButton", "frames 2");
		screen = Screen();
		Assert.Contains("SoundButton/Label: Sound off", screen);
		Assert.Equal("icon_sound_3", Find("SoundIcon").GetComponent<UISprite>().spriteName);
		Assert.Equal(0f, AudioManager.SfxVolume);
		Assert.Equal(LightShadows.None, light.shadows);
		// Save battery removes shadows, sets masterTextureLimit to 2 and swaps the fire border to
		// its WeakDevices child.
		Assert.Equal(2, QualitySettings.masterTextureLimit);
		Assert.True(FireBorderController.Instance.transform.Find("WeakDevices").gameObject.activeSelf);
		Assert.False(FireBorderController.Instance.transform.Find("HighPerformanceDevices").gameObject.activeSelf);
		Assert.True(FB.IsLoggedIn);
		Assert.Contains("FacebookButton/Label: Log out of Facebook", screen);

		Run("click SettingsBackButton", "frames 2");
		Assert.Equal(EGameState.prepare, State);
		Assert.True(Find("Lobby").activeInHierarchy);

		// The next run starts muted and saving battery; Facebook logs out.
		StartGame();
		Assert.Equal(0f, AudioManager.MusicVolume);
		Assert.Equal(LightShadows.None, Find("Directional Light").GetComponent<Light>().shadows);
		Assert.True(FireBorderController.Instance.transform.Find("WeakDevices").gameObject.activeSelf);
		Run("click SettingsButton", "frames 2", "click FacebookButton", "frames 1");
		Assert.False(FB.IsLoggedIn);
		Assert.Contains("FacebookButton/Label: Log in with Facebook", Screen());
	}

	[Fact]
	public void TheFreeGiftTimerIsSavedOnPauseAndTheGiftPaysAndRestartsIt()
	{
		StartGameInLobby();
		Run("seconds 10", "app-pause");
		int saved = PlayerPrefsManager.GetInt("freeGift_seconds_key");
		// The timer was saved as 3600, and after 10 s paused it reads 3590, give or take a second.
		Assert.InRange(saved, 3589, 3591);
		var scheduled = AndroidJavaClass.calls.Where(c => c.methodName == "SetNotification").ToList();
		Assert.True(scheduled.Count > 2, "the gift reminders and the return reminders");
		Run("app-resume", "frames 1");
		// Resuming cancels exactly the ids scheduled on pause, in the same order.
		Assert.Equal(scheduled.Select(c => c.args[0]), AndroidJavaClass.calls.Where(c => c.methodName == "CancelNotification").Select(c => c.args[0]));

		// The next run comes when the saved time has passed: the gift screen shows the reward.
		PlayerPrefsManager.SetString("freeGift_date_key", StringTools.GetStringFromDate(DateTime.Now.AddSeconds(-saved)));
		StartGame();
		Run("seconds 1");
		Assert.Equal(EGameState.freeGift, State);
		// The gift screen has no back button until the reward is taken.
		Assert.DoesNotContain("[FreeGiftBackButton]", Screen());
		Run("click RewardButton", "seconds 0.5");
		// Half a second into the reward animation the box is enlarged and no coins are paid yet. A
		// second later the box is hidden and the coins have arrived.
		Assert.InRange(Find("RewardBox").transform.localScale.x, 1.1f, 1.4f);
		Assert.Equal(0, PlayerData.Instance.Coins);
		Run("seconds 1");
		Assert.False(Hidden("RewardBox").activeSelf);
		Assert.Equal(GameConstants.freeRewardCoinsCount, PlayerData.Instance.Coins);
		Assert.Contains("GiftCoins/GiftCoinsCount: +" + GameConstants.freeRewardCoinsCount, Screen());
		Run("app-pause", "app-resume");
		// After the first gift, the timer restarts at firstSecondsForFreeGift.
		Assert.InRange(PlayerPrefsManager.GetInt("freeGift_seconds_key"), GameConstants.firstSecondsForFreeGift - 1, GameConstants.firstSecondsForFreeGift);

		Run("click FreeGiftBackButton", "frames 2");
		Assert.Equal(EGameState.prepare, State);
		// The later gifts come after the longer wait.
		PlayerPrefsManager.SetString("freeGift_date_key", StringTools.GetStringFromDate(DateTime.Now.AddSeconds(-GameConstants.firstSecondsForFreeGift)));
		// The second gift leaves the timer at secondsForFreeGift.
		Run("app-resume", "seconds 1", "click RewardButton", "seconds 1.5", "app-pause");
		Assert.Equal(2 * GameConstants.freeRewardCoinsCount, PlayerData.Instance.Coins);
		Assert.InRange(PlayerPrefsManager.GetInt("freeGift_seconds_key"), GameConstants.secondsForFreeGift - 1, GameConstants.secondsForFreeGift);
	}

	[Theory]
	// Every third game asks to rate the game; the free gift timer waits for players who saw the gift only once.
	[InlineData(2, 0, 1, 3600, "RateUsButton FreeGiftTimer")]
	// A player who never opened the gift screen and can buy the lottery: the lottery and the gift timer, no gift button.
	[InlineData(0, 100, 0, 3600, "WinNewSkinButton FreeGiftTimer")]
	// Short of the price: what is left to go, and a video to earn cash for players who know the gift.
	[InlineData(0, 40, 2, 3600, "CashToGo EarnCashButton")]
	[InlineData(0, 100, 2, 3600, "WinNewSkinButton EarnCashButton")]
	// The gift timer runs out on the results screen: the free gift button takes its place.
	[InlineData(0, 40, 1, 8, "CashToGo FreeGiftButton")]
	public void TheResultsOfferWhatTheCoinsTheGamesAndTheGiftAllow(int playedBefore, int coins, int giftShown, int giftSeconds, string shown)
	{
		Results(coins, giftShown, giftSeconds, playedBefore);
		// In the last case the 8 s timer runs out: 3 frames, then 6.1 s, then 2 s pass after the
		// run starts.
		Run("seconds 2");
		var choices = new[] { "WinNewSkinButton", "RateUsButton", "CashToGo", "FreeGiftTimer", "EarnCashButton", "FreeGiftButton" };
		// Visible names are joined in the order of choices, so each expected string lists them in
		// that order.
		Assert.Equal(shown, string.Join(" ", choices.Where(name => Hidden(name).activeInHierarchy)));
	}

	[Fact]
	public void AfterAGameWithAWonSkinTheResultsAskToRateOnce()
	{
		StartGameInLobby();
		PlayerData.Instance.AddNewSkinId(2);
		PlayerData.Instance.ConfirmSkinId(2);
		Run("click PlayButton", "frames 3");
		Player.TakeDamage(1000);
		Run("seconds 6.1");
		Assert.True(Find("RateUsButton").activeInHierarchy);
		// The round played with the won skin stores 2 under the skin's key.
		Assert.Equal(2, PlayerPrefsManager.GetInt("wasGameNewSkin2"));
	}

	[Fact]
	public void TheLotterySpendsThePriceOpensTheDoorAndPlayTakesTheWonSkin()
	{
		// 250 coins buy one roll priced at 100, which leaves 150.
		Results(coins: 250, giftShown: 2);
		Run("click WinNewSkinButton", "frames 2", "click LotteryBuyButton", "frames 2");
		Assert.Equal(150, PlayerData.Instance.Coins);
		int won = PlayerData.Instance.OwnedSkinsIds.Last();
		Assert.True(PlayerData.Instance.AllSkinsIds[won].rarity > 0);
		Assert.NotNull(Find("LotterySkin").GetComponentInChildren<PlayerSkinController>());
		// Play stays disabled while the roll runs. 1.5 s later the confetti plays and the skin's
		// name shows.
		Assert.Contains("[LotteryPlayButton] (disabled)", Screen());

		Run("seconds 1.5");
		Assert.True(Find("Confetti").GetComponent<ParticleSystem>().isPlaying);
		string screen = Screen();
		Assert.Contains("Lottery/LotterySkinName: " + PlayerData.Instance.AllSkinsIds[won].name, screen);
		Assert.Contains("Lottery/NewSkin: New!", screen);
		Assert.DoesNotContain("[LotteryBuyButton] (disabled)", screen);

		// A skin the player has: try again; what is left no longer buys.
		foreach (int id in PlayerData.Instance.AllSkinsIds.Keys) PlayerData.Instance.AddNewSkinId(id);
		Run("click LotteryBuyButton", "seconds 1.6");
		screen = Screen();
		Assert.Contains("Lottery/TryAgain: Try again", screen);
		Assert.DoesNotContain("NewSkin", screen);
		Assert.Contains("[LotteryBuyButton] (disabled)", screen);
		string last = Find("LotterySkinName").GetComponent<UILabel>().text;

		Run("click LotteryPlayButton", "frames 3");
		// Play equips the skin last shown in the lottery and starts the game.
		Assert.Equal(last, PlayerData.Instance.AllSkinsIds[PlayerData.Instance.SkinId].name);
		Assert.Equal(EGameState.game, State);
	}

	[Fact]
	public void TopNeedsTheInternetThenSignsInAndFillsTheRankedCells()
	{
		StartGameInLobby();
		Run("click TopButton");
		// The default proxy points at a closed port, so the check fails, the alert shows and no
		// sign-in happens.
		WaitForRequest(() => Find("UIMessageAlertView(Clone)") != null);
		Assert.Contains("Content/Title: Oops!", Screen());
		Assert.False(Social.localUser.authenticated);
		Run("click OtherButton", "frames 2");

		TcpListener server = StartLocalServer();
		// The proxy now points at the local server, so the check succeeds and the tap goes on to
		// sign in.
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
		try
		{
			Run("click TopButton");
			WaitForRequest(() => Social.localUser.authenticated);
			Run("frames 2");
			Assert.Equal(EGameState.top, State);
			Assert.Null(Find("UIMessageAlertView(Clone)"));
			Assert.Contains("Top/TopTitle: Ranking", Screen());
			Assert.Contains("TopCell(Clone)/score: 0", Screen());	// signing in reported the top score

			// Signed in, a round's score is reported at its end and the board ranks it.
			Run("click TopBackButton", "frames 2", "click PlayButton", "frames 3");
			Player.AddScore(40);
			Player.TakeDamage(1000);
			Run("seconds 6.1", "click ResultsTopButton");
			WaitForRequest(() => State == EGameState.top);
			Run("frames 2");
		}
		finally { server.Stop(); }
		string screen = Screen();
		Assert.Contains("TopCell(Clone)/rank: 1", screen);
		Assert.Contains("TopCell(Clone)/userName: Player", screen);
		Assert.Contains("TopCell(Clone)/score: 40", screen);
		Assert.Contains("TopCell(Clone)/You: you", screen);

		Run("click TopBackButton", "frames 2");
		Assert.Equal(EGameState.endGame, State);
	}

	[Fact]
	public void EarnCashPaysForAVideoAndWithoutOneTheAlertBringsBackTheGiftTimer()
	{
		Results(coins: 0, giftShown: 2);
		Run("click EarnCashButton", "frames 2");
		Assert.Equal(GameConstants.freeRewardCoinsCount, PlayerData.Instance.Coins);
		Assert.Contains("EarnedCash/EarnedCashText: You earned " + GameConstants.freeRewardCoinsCount, Screen());
		Assert.False(Hidden("EarnCashButton").activeInHierarchy);

		Run("click ToLobbyButton", "frames 3", "click PlayButton", "frames 3");
		Player.TakeDamage(1000);
		Run("seconds 6.1");
		// With no fill there is no video to show. The static flag is restored in finally so that
		// later tests get videos.
		Appodeal.hasFill = false;
		try
		{
			Run("click EarnCashButton", "frames 2");
			Assert.NotNull(Find("UINoAdvertiseAlertView(Clone)"));
			Run("click ConfirmButton", "frames 2");
		}
		finally { Appodeal.hasFill = true; }
		// The failed attempt pays nothing, and the earn button gives way to the gift timer.
		Assert.Equal(GameConstants.freeRewardCoinsCount, PlayerData.Instance.Coins);
		Assert.False(Hidden("EarnCashButton").activeInHierarchy);
		Assert.True(Hidden("FreeGiftTimer").activeInHierarchy);
	}
}
