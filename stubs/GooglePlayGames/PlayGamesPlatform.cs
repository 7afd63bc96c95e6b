// Stand-in for Google Play Games (PlayGamesPlatform, client configuration): sign-in succeeds at once (a test may refuse the next one), achievement steps are recorded and the achievements UI prints them.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork = 0 }

	public struct PlayGamesClientConfiguration
	{
		internal bool savedGames;

		public class Builder
		{
			bool savedGames;
			public Builder EnableSavedGames() { savedGames = true; return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { savedGames = savedGames }; }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		// Test hooks: steps sent per achievement (platform id after AddIdMapping), kept across Reset like a server's record;
		// set FailNextSignIn and the next sign-in is refused.
		public static readonly Dictionary<string, int> Achievements = new Dictionary<string, int>();
		public static bool FailNextSignIn;

		static PlayGamesPlatform instance;

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform(new PlayGamesClientConfiguration())); } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(configuration); }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		// A new app launch: no platform instance, nobody signed in. Tests call it between runs in one process.
		public static void Reset()
		{
			instance = null;
			Social.Active = null;
		}

		readonly User user = new User();
		readonly ISavedGameClient savedGames;
		readonly Dictionary<string, string> idMap = new Dictionary<string, string>();

		PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			if (configuration.savedGames) savedGames = new FileSavedGameClient();
		}

		public ILocalUser localUser { get { return user; } }
		public ISavedGameClient SavedGame { get { return savedGames; } }

		public PlayGamesPlatform AddIdMapping(string fromId, string toId)
		{
			idMap[fromId] = toId;
			return this;
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (!user.authenticated)
			{
				if (callback != null) callback(false);
				return;
			}
			string id;
			if (!idMap.TryGetValue(achievementID, out id)) id = achievementID;
			int total;
			Achievements.TryGetValue(id, out total);
			Achievements[id] = total += steps;
			Debug.Log("GPGS: achievement " + id + " +" + steps + " = " + total);
			if (callback != null) callback(true);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("GPGS: achievements UI shown");
			foreach (string id in idMap.Values)
			{
				int steps;
				Achievements.TryGetValue(id, out steps);
				Debug.Log("GPGS: achievement " + id + ": " + steps + " steps");
			}
		}

		public void SignOut()
		{
			user.authenticated = false;
			Debug.Log("GPGS: signed out");
		}

		class User : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				if (FailNextSignIn)
				{
					FailNextSignIn = false;
					Debug.Log("GPGS: sign-in refused");
					callback(false);
					return;
				}
				authenticated = true;
				Debug.Log("GPGS: signed in");
				callback(true);
			}
		}
	}
}
