using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

/// <summary>
/// The platform's leaderboard through Unity's Social API: signs the local user in, reports the
/// score and loads the ranked scores and their users' profiles. Each call ends with its completed
/// or its error event.
/// </summary>
public static class GameCenterManager
{
	public delegate void OnGameCenterEvent();

	public const string LeaderboardId = "top_score";

	public static OnGameCenterEvent onGameCenterAuthenticateCompleted;
	public static OnGameCenterEvent onGameCenterAuthenticateError;
	public static OnGameCenterEvent onGameCenterReportScoreCompleted;
	public static OnGameCenterEvent onGameCenterReportScoreError;
	public static OnGameCenterEvent onGameCenterScoresLoaded;
	public static OnGameCenterEvent onGameCenterScoresLoadError;
	public static OnGameCenterEvent onGameCenterUsersLoaded;
	public static OnGameCenterEvent onGameCenterUsersLoadError;

	private static List<IScore> leaderBoard = new List<IScore>();
	private static List<IUserProfile> users = new List<IUserProfile>();

	/// <summary>
	/// The last loaded scores, best first.
	/// </summary>
	public static List<IScore> LeaderBoard
	{
		get
		{
			return leaderBoard;
		}
	}

	public static bool IsInited
	{
		get
		{
			return Social.localUser.authenticated;
		}
	}

	/// <summary>
	/// Init(true) signs the local user in.
	/// </summary>
	public static void Init(bool authenticate)
	{
		if (authenticate)
		{
			Social.localUser.Authenticate(success => Fire(success ? onGameCenterAuthenticateCompleted : onGameCenterAuthenticateError));
		}
	}

	public static void ReportScore(long score)
	{
		Social.ReportScore(score, LeaderboardId, success => Fire(success ? onGameCenterReportScoreCompleted : onGameCenterReportScoreError));
	}

	/// <summary>
	/// Fails while nobody is signed in.
	/// </summary>
	public static void LoadScores()
	{
		Social.LoadScores(LeaderboardId, scores =>
		{
			if (scores != null && IsInited)
			{
				leaderBoard = new List<IScore>(scores);
				Fire(onGameCenterScoresLoaded);
			}
			else
			{
				Fire(onGameCenterScoresLoadError);
			}
		});
	}

	/// <summary>
	/// Loads the profiles of the users on the loaded leaderboard.
	/// </summary>
	public static void LoadUsers()
	{
		Social.LoadUsers(leaderBoard.ConvertAll(score => score.userID).ToArray(), profiles =>
		{
			if (profiles != null)
			{
				users = new List<IUserProfile>(profiles);
				Fire(onGameCenterUsersLoaded);
			}
			else
			{
				Fire(onGameCenterUsersLoadError);
			}
		});
	}

	public static IScore GetScoreData(string userId)
	{
		return leaderBoard.Find(score => score.userID == userId);
	}

	public static IUserProfile GetUserData(string userId)
	{
		return users.Find(user => user.id == userId);
	}

	private static void Fire(OnGameCenterEvent gameCenterEvent)
	{
		if (gameCenterEvent != null)
		{
			gameCenterEvent();
		}
	}
}
