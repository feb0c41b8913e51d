// Stands in for the Facebook SDK for Unity (Facebook.Unity): signs a local user in and out, nothing leaves the machine.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsLoggedIn { get; private set; }

		public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse)
		{
			Debug.Log("FB: Init");
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, Action<LoginResult> callback)
		{
			// Ignores the permissions; login always succeeds at once with a random token, where
			// the real dialog can be cancelled.
			IsLoggedIn = true;
			Debug.Log("FB: local user signed in");
			callback(new LoginResult(new AccessToken(Guid.NewGuid().ToString("N"))));
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
			Debug.Log("FB: signed out");
		}
	}

	public class LoginResult
	{
		public readonly bool Cancelled;
		public readonly string Error;
		public readonly AccessToken AccessToken;

		public LoginResult(AccessToken accessToken)
		{
			AccessToken = accessToken;
		}
	}

	public class AccessToken
	{
		public readonly string TokenString;

		public AccessToken(string tokenString)
		{
			TokenString = tokenString;
		}
	}
}
