// Stands in for Unity's Social API: a local leaderboard that keeps each signed-in user's best score.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		string leaderboardID { get; }
		long value { get; }
		string userID { get; }
		int rank { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>The one user of this machine; id and name can be set before signing in.</summary>
		public class LocalUser : ILocalUser
		{
			public string userName { get; set; } = "Player";
			public string id { get; set; } = "local";
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("Social: signed in " + id);
				if (callback != null) callback(true);
			}
		}

		class Profile : IUserProfile
		{
			public string userName { get; set; }
			public string id { get; set; }
		}

		class Score : IScore
		{
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public string userID { get; set; }
			public int rank { get; set; }
		}

		static LocalUser user = new LocalUser();
		// Leaderboard id -> user id -> best score; user id -> profile of each user who reported.
		static Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
		static Dictionary<string, Profile> profiles = new Dictionary<string, Profile>();

		public static ILocalUser localUser { get { return user; } }

		/// <summary>Keeps the score if it beats the signed-in user's best on that board; fails when nobody is signed in.</summary>
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated)
			{
				Dictionary<string, long> scores;
				if (!boards.TryGetValue(board, out scores))
					boards[board] = scores = new Dictionary<string, long>();
				long best;
				if (!scores.TryGetValue(user.id, out best) || score > best)
					scores[user.id] = score;
				profiles[user.id] = new Profile { id = user.id, userName = user.userName };
			}
			if (callback != null) callback(user.authenticated);
		}

		/// <summary>The board's best scores, highest first, ranked from 1.</summary>
		public static void LoadScores(string board, Action<IScore[]> callback)
		{
			Dictionary<string, long> scores;
			IScore[] result = new IScore[0];
			if (user.authenticated && boards.TryGetValue(board, out scores))
				result = scores.OrderByDescending(s => s.Value).Select((s, i) => (IScore)new Score { leaderboardID = board, userID = s.Key, value = s.Value, rank = i + 1 }).ToArray();
			callback(result);
		}

		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback(userIDs.Where(profiles.ContainsKey).Select(id => (IUserProfile)profiles[id]).ToArray());
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social: ShowLeaderboardUI");
		}

		internal static void Reset()
		{
			user = new LocalUser();
			boards.Clear();
			profiles.Clear();
		}
	}
}
