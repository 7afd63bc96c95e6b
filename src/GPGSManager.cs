/*
 * Wraps Google Play Games sign-in, achievement progress and per-profile cloud saves. Achievement
 * increments are summed per id in memory and sent to the platform only when flushed while signed
 * in. Authenticate configures and activates the platform, and records in PlayerPrefs whether the
 * next unforced attempt should be skipped. On success it maps data-defined achievement names to
 * ids read from GPGSIds, then creates one cloud profile per slot. Until then, the profile methods
 * report false or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GameData.Achievments;
using System.Reflection;

public class GPGSManager
{
	public event Action<bool> onAuthenticationEnded;

	public Action<int> OnCloudProfileStatusChanged;

	/// <summary>
	/// Steps queued but not yet sent, keyed by achievement id; for example,
	/// IncrementAchievement("a", 2) then ("a", 3) leaves 5 under "a".
	/// </summary>
	private Dictionary<string, int> mPendingIncrements = new Dictionary<string, int>();
	private bool mAuthenticating;

	public void IncrementAchievement(string achId, int steps)
	{
		if (mPendingIncrements.ContainsKey(achId))
		{
			steps += mPendingIncrements[achId];
		}

		mPendingIncrements[achId] = steps;
	}

	public void FlushAchievements()
	{
		if (Authenticated)
		{
			// Send results are ignored, so every queued entry is dropped whether or not its
			// increment succeeds.
			foreach (string achId in mPendingIncrements.Keys)
			{
				PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
				platform.IncrementAchievement(achId, mPendingIncrements[achId], success =>
				{
				});
			}
			// Cleared after the loop rather than per key, because removing entries while
			// enumerating the dictionary would throw.
			mPendingIncrements.Clear();
		}
	}

	public void FlushAchievement(string achId)
	{
		int increment;
		// When signed out, the entry stays queued for a later flush.
		if (Authenticated && mPendingIncrements.TryGetValue(achId, out increment))
		{
			PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
			platform.IncrementAchievement(achId, increment, success =>
			{
			});


			mPendingIncrements.Remove(achId);
		}
	}

	const string GPGS_SKIP_CONNECT = "GpgsSkipConnect";

	public void Authenticate(bool forceConnection)
	{
		if (Authenticated || mAuthenticating)
		{
			LogWarning("Ignoring repeated call to Authenticate().");
			return;
		}
		
		// A nonzero value means the previous unforced attempt failed, so this launch does not try
		// again unless forceConnection is set.
		bool skip = (PlayerPrefs.GetInt(GPGS_SKIP_CONNECT, 0) != 0);
		if (forceConnection)
		{
			skip = false;
		}

		if (skip)
		{
			Debug.Log("GPGS connection skipped");

			// Listeners still receive a false result when the attempt is skipped.
			if (onAuthenticationEnded != null)
				onAuthenticationEnded(false);
			return;
		}


		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesClientConfiguration config = new
			PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.Activate();

		// Authenticate
		mAuthenticating = true;

		// mAuthenticating stays true until this callback runs, which makes repeated Authenticate
		// calls return early.
		Social.localUser.Authenticate(success =>
		{
			// Only an unforced failure stores the skip flag; any forced attempt stores 0, even if
			// it fails.
			bool skipNext = !success;
			if (forceConnection)
			{
				skipNext = false;
			}

			PlayerPrefs.SetInt(GPGS_SKIP_CONNECT, skipNext ? 1 : 0);
			Debug.Log("GPGS connect result: " + success + " ForceFlag: " + forceConnection + " NextSkip: " + skipNext);

			mAuthenticating = false;

			if (success)
			{
				#region Id mapping
				PlayGamesPlatform platform = (PlayGamesPlatform) Social.Active;

				Type googleIdsType = typeof(GPGSIds);
				IEnumerable<AchievmentData> achievements = GameData.Data.get<AchievmentData>(GameData.DataType.Achievment);

				foreach (AchievmentData achievementData in achievements)
				{
					if (achievementData.condition != null && achievementData.condition.levels != null)
					{
						foreach (ConditionLevel condLevel in achievementData.condition.levels)
						{
							if (!string.IsNullOrEmpty(condLevel.googleId))
							{
								// googleId must name a public static string field of GPGSIds. That
								// field's value is registered so the name can be used as the
								// achievement id.
								FieldInfo googleIdField = googleIdsType.GetField(condLevel.googleId);
								if (googleIdField == null)
								{
									LogWarning("Can't find field \"" + condLevel.googleId + "\" in GPGSIds class.");
									continue;
								}

								string googleId = googleIdField.GetValue(null) as string;
								if (!string.IsNullOrEmpty(googleId))
								{
									platform.AddIdMapping(condLevel.googleId, googleId);
								}
							}
						}
					}
				}
				#endregion Id mapping

				Log("Login successful!");
				InitProfileClouds();
			}

			else
			{
				LogWarning("Failed to sign in with Google Play Games.");
			}

			if (onAuthenticationEnded != null)
				onAuthenticationEnded(success);
		});
	}

	public bool Authenticating { get { return mAuthenticating; } }

	/// <summary>
	/// Reads the platform's local user on each call, so it does not depend on mAuthenticating.
	/// </summary>
	public bool Authenticated { get { return Social.Active.localUser.authenticated; } }

	public void SignOut()
	{
		((PlayGamesPlatform)Social.Active).SignOut();
	}

	public void ShowAchievementsUI()
	{
		if (Authenticated)
		{
			Social.ShowAchievementsUI();
		}
	}

	private void Log(string message)
	{
		Debug.Log("GPGSManager: " + message);
	}

	private void LogWarning(string message)
	{
		Debug.LogWarning("GPGSManager: " + message);
	}

	private void LogError(string message)
	{
		Debug.LogError("GPGSManager: " + message);
	}

	/// <summary>
	/// Slots stay null until InitProfileClouds runs after a successful sign-in.
	/// </summary>
	GPCloudProfile[] profiles = new GPCloudProfile[Core.ProfileManager.NUM_PROFILES];

	private void InitProfileClouds()
	{
		// Every successful sign-in replaces all slots with fresh profiles.
		for (int i = 0; i < profiles.Length; ++i)
		{
			GPCloudProfile profile = new GPCloudProfile();
			profiles[i] = profile;
			profile.Init(i);
		}
	}

	public bool IsProfileCloudConnected(int profileIndex)
	{
		// profileIndex must be within 0 to NUM_PROFILES - 1; only a null slot is handled here.
		if (profiles[profileIndex] == null)
			return false;

		return profiles[profileIndex].IsConnectedToCloud();
	}

	public bool IsProfileCloudExist(int profileIndex)
	{
		if (profiles[profileIndex] == null)
			return false;

		return profiles[profileIndex].IsCloudSaveExist();
	}

	public bool LoadProfileFromCloud(int profileIndex, Action<bool> resultCallback)
	{
		GPCloudProfile profile = profiles[profileIndex];
		if (profile == null)
		{
			// The callback runs immediately with false, before this method returns false.
			resultCallback(false);
			return false;
		}

		profile.LoadProfile(resultCallback);
		return true;
	}

	public bool SaveProfileToCloud(int profileIndex, Action<bool> resultCallback)
	{
		GPCloudProfile profile = profiles[profileIndex];
		if (profile == null)
		{
			resultCallback(false);
			return false;
		}

		profile.SaveProfile(resultCallback);
		return true;
	}

	public Core.Profile GetCloudProfile(int profileIndex)
	{
		GPCloudProfile profile = profiles[profileIndex];
		if (profile == null)
		{
			return null;
		}

		return profile.GetCloudProfile();
	}
}
