/*
 * Whole-scene tests driven through the host. StartGame and StartGameInLobby load the game, and Run
 * plays script commands such as click, move, aim, frames and seconds. Screen() gives the visible
 * labels as "path: text" lines, which the tests search. Between the two StartGame calls in the
 * first test, the tutorial's end and the coins carry over.
 */
using UnityEngine;
using Xunit;

public class GameSceneTests : HostTestBase
{
	[Fact]
	public void FirstStartShowsTheTutorialAndTheNextOneTheLobbyWithSavedCoins()
	{
		// On a first start, the tutorial hints are shown and the player already exists.
		StartGame();
		string screen = Screen();
		Assert.Contains("TutorialMoveHint: Drag to move", screen);
		Assert.Contains("TutorialShootHint: Drag to shoot", screen);
		Assert.NotNull(Player);

		// Ending the tutorial goes straight into the game state, not the lobby.
		Run("click TutorialEndButton", "frames 2");
		Assert.Equal(EGameState.game, BaseGameLogic.Instance.State);
		PlayerData.Instance.AddCoins(25);

		// The second start opens the lobby in the prepare state and shows the 25 coins added
		// before.
		StartGame();
		screen = Screen();
		Assert.Equal(EGameState.prepare, BaseGameLogic.Instance.State);
		Assert.Contains("Lobby/AppName1: ZOMBIE", screen);
		Assert.Contains("GameUI/Coins: 25", screen);
		Assert.DoesNotContain("TutorialMoveHint", screen);
	}

	[Fact]
	public void PlaySpawnsThePlayerWhoMovesAndAimsWhileTheBorderAdvances()
	{
		StartGameInLobby();
		Run("click PlayButton", "frames 3");
		Assert.Equal(EGameState.game, BaseGameLogic.Instance.State);
		string skin = PlayerData.Instance.AllSkinsIds[PlayerData.Instance.SkinId].GetPrefabPath();
		// StartsWith allows a suffix after the prefab's last path segment, such as Unity's
		// "(Clone)".
		Assert.StartsWith(skin.Substring(skin.LastIndexOf('/') + 1), Player.GetComponentInChildren<PlayerSkinController>().name);
		Assert.Equal(EWeaponType.Pistol, Player.PlayerCharacterData.CurrWeaponController.EWeaponType);
		Vector3 start = Player.transform.position;
		Assert.Equal(50f, start.z, 1);
		float border = FireBorderController.Instance.transform.position.z;

		// Moving right for one second is followed by aiming right.
		Run("move 1 0", "seconds 1", "release move", "aim 1 0", "frames 5");
		Vector3 moved = Player.transform.position;
		// A range is checked, not an exact distance, for one second of movement along x.
		Assert.InRange(moved.x - start.x, 3f, 5.5f);
		Assert.Equal(start.z, moved.z, 1);
		Assert.True(Camera.main.WorldToViewportPoint(moved).x < 1f);
		// Facing +x in Unity is a yaw of 90 degrees.
		Assert.Equal(90f, Player.transform.eulerAngles.y, 0);
		// The fire border has moved forward by more than 0.9 while the player acted.
		Assert.True(FireBorderController.Instance.transform.position.z > border + 0.9f);
	}

	[Fact]
	public void PauseStopsTheRoundAndTheCountdownResumesItOnRealTime()
	{
		StartGameInLobby();
		Run("click PlayButton", "frames 3", "click PauseButton", "frames 2");
		Assert.Equal(EGameState.pause, BaseGameLogic.Instance.State);
		Assert.True(Find("PauseGroup").activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
		Vector3 before = Player.transform.position;
		// With timeScale at 0, move input does not shift the player.
		Run("move 1 0", "seconds 1");
		Assert.Equal(before, Player.transform.position);

		Run("release move", "click UnpauseButton", "frames 2");
		// Unpausing starts a countdown from 3 instead of resuming at once.
		Assert.Contains("CountDownNumber: 3", Screen());
		// Just over 3 seconds pass, and the round resumes even though timeScale was 0 during the
		// countdown.
		Run("seconds 3.2");
		Assert.Equal(EGameState.game, BaseGameLogic.Instance.State);
		Assert.Equal(1f, Time.timeScale);

		// An application pause also puts the round into the pause state.
		Run("app-pause", "frames 2");
		Assert.Equal(EGameState.pause, BaseGameLogic.Instance.State);
	}

	[Fact]
	public void DeathShowsTheEatenMessageThenResultsAndKeepsTheTopScore()
	{
		StartGameInLobby();
		GameCenterManager.Init(true);
		Run("click PlayButton", "frames 3");
		Player.AddScore(40);
		// Damage of 1000 kills the player at once.
		Player.TakeDamage(1000);
		Run("frames 3");
		Assert.Equal(EGameState.endGame, BaseGameLogic.Instance.State);
		// The eaten message is up after 4.1 seconds, and the results follow about 2 seconds later.
		Run("seconds 4.1");
		Assert.True(Find("Eaten").activeInHierarchy);
		Run("seconds 2");
		string screen = Screen();
		Assert.Contains("Results/ResultScore: 40", screen);
		Assert.Contains("Results/TopScoreTitle: Top score", screen);
		Assert.Contains("Results/TopScore: 40", screen);
		Assert.Equal(40, PlayerData.Instance.TopScore);
		Assert.Equal(1, PlayerData.Instance.CountPlayedGames);
		long reported = 0;
		// The score must also have been sent to the leaderboard; the callback sets reported before
		// the next line.
		Social.LoadScores(GameCenterManager.LeaderboardId, scores => reported = scores[0].value);
		Assert.Equal(40, reported);

		Run("click ToLobbyButton", "frames 3");
		Assert.Equal(EGameState.prepare, BaseGameLogic.Instance.State);
		Assert.True(Find("Lobby").activeInHierarchy);
	}
}
