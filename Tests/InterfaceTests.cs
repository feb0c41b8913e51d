using System.Linq;
using UnityEngine;
using Xunit;

public class InterfaceTests : GameTestBase
{
	static Social.LocalUser SignIn(string id, string userName)
	{
		var user = (Social.LocalUser)Social.localUser;
		user.id = id;
		user.userName = userName;
		return user;
	}

	[Fact]
	public void GameCenterReportsTwoUsersScoresAndLoadsThemRanked()
	{
		int authenticated = 0, usersLoaded = 0;
		GameCenterManager.OnGameCenterEvent onAuthenticated = () => authenticated++, onUsersLoaded = () => usersLoaded++;
		GameCenterManager.onGameCenterAuthenticateCompleted += onAuthenticated;
		GameCenterManager.onGameCenterUsersLoaded += onUsersLoaded;

		SignIn("ann", "Ann");
		GameCenterManager.Init(true);
		GameCenterManager.ReportScore(120);
		SignIn("bob", "Bob");
		GameCenterManager.ReportScore(300);
		GameCenterManager.ReportScore(200);
		GameCenterManager.LoadScores();
		GameCenterManager.LoadUsers();

		GameCenterManager.onGameCenterAuthenticateCompleted -= onAuthenticated;
		GameCenterManager.onGameCenterUsersLoaded -= onUsersLoaded;
		Assert.True(GameCenterManager.IsInited);
		Assert.Equal(1, authenticated);
		Assert.Equal(1, usersLoaded);
		Assert.Equal(new[] { ("bob", 300L, 1), ("ann", 120L, 2) }, GameCenterManager.LeaderBoard.Select(s => (s.userID, s.value, s.rank)));
		Assert.Equal("Ann", GameCenterManager.GetUserData("ann").userName);
		Assert.Equal(120, GameCenterManager.GetScoreData("ann").value);
	}

	[Fact]
	public void GameCenterReportAndLoadFailBeforeSignIn()
	{
		int errors = 0;
		GameCenterManager.OnGameCenterEvent onError = () => errors++;
		GameCenterManager.onGameCenterReportScoreError += onError;
		GameCenterManager.onGameCenterScoresLoadError += onError;

		GameCenterManager.ReportScore(50);
		GameCenterManager.LoadScores();

		GameCenterManager.onGameCenterReportScoreError -= onError;
		GameCenterManager.onGameCenterScoresLoadError -= onError;
		Assert.False(GameCenterManager.IsInited);
		Assert.Equal(2, errors);
	}
}
