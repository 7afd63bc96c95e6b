/*
 * Ties one profile slot to a Google Play Games saved game, with every result arriving through
 * callbacks. Init names the save after the slot and opens it. A successful open stores its
 * metadata in currentGame, and the bytes are then read and unpacked into cloudProfile. SaveProfile
 * packs the local profile and commits it, which triggers a fresh open and read. LoadProfile reads
 * and unpacks, reporting only success.
 */
using System;
using Core;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

public class GPCloudProfile {
	protected bool userSignedIn;
	protected string profileName;
	protected int profileIndex;
	protected ISavedGameMetadata currentGame;
	protected Core.Profile cloudProfile;

	public GPCloudProfile() {
	}

	public Profile GetCloudProfile() {
		return cloudProfile;
	}

	/// <summary>
	/// Returns false only when the saved-game client is unavailable; otherwise true as soon as the
	/// open is requested.
	/// </summary>
	public bool Init(int profileIndex) {
		if(PlayGamesPlatform.Instance.SavedGame == null) {
			return false;
		}

		userSignedIn 		= true;
		// Slot 2 opens the save named Profile2.
		profileName 		= "Profile" + profileIndex;
		this.profileIndex	= profileIndex;
		
		OpenAndLoadFromCloud();

		return true;
	}
	
	void OpenAndLoadFromCloud() {
		Action<byte[]>	readBinaryCallback = (profileData) => {
			// A failed read arrives here as null, so the status event below is skipped in that
			// case.
			if(profileData == null || profileData.Length == 0) {
				Debug.LogError("CLOUD: empty profile: " + profileIndex);
				cloudProfile = null;
				return;
			}
			
			cloudProfile = ProfileManager.Unpack(profileData, profileIndex);
			if(cloudProfile == null) {
				Debug.LogError("CLOUD: error unpacking profile: " + profileIndex);
			}

			if(GameManager.S.gpgsManager.OnCloudProfileStatusChanged != null) {
				GameManager.S.gpgsManager.OnCloudProfileStatusChanged.Invoke(profileIndex);
			}
		};
		
		// On a failed open, currentGame keeps its earlier value, so the read below uses that
		// metadata or reports null.
		Action<SavedGameRequestStatus, ISavedGameMetadata> callback = (status, game) => {
			Debug.Log(string.Format("CLOUD: open profile: '{0}' result: {1} data: {2}", profileName, status.ToString(), (game != null ? game.ToString() : "null")));
			
			if(status == SavedGameRequestStatus.Success) {
				currentGame = game;
			}

			ReadFromCloud(readBinaryCallback);	
		};
		
		OpenFromCloud(profileName, callback);
	}	

	public	bool	IsConnectedToCloud() { return userSignedIn && currentGame != null; }
	/// <summary>
	/// True only when an opened save exists and its data unpacked into a profile.
	/// </summary>
	public	bool	IsCloudSaveExist() { return IsConnectedToCloud() && currentGame.IsOpen && cloudProfile != null; }

	void OpenFromCloud(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
		// When not signed in, nothing is requested and the callback never runs.
		if(userSignedIn) {
			ISavedGameClient	savedGameClient = PlayGamesPlatform.Instance.SavedGame;

			savedGameClient.OpenWithAutomaticConflictResolution(filename,
			                                                    GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
			                                                    ConflictResolutionStrategy.UseOriginal,
			                                                    callback);
		}
	}

	void WriteToCloud(byte[] profileData, Action<bool> resultCallback) {
		if(currentGame == null) {
			resultCallback.Invoke(false);
			return;
		}

		Action<SavedGameRequestStatus, ISavedGameMetadata> callback = (status, game) => {
			Debug.Log(string.Format("CLOUD: write profile: '{0}' result: {1}", profileName, status.ToString()));

			// Reopened and reread only once the commit has completed.
			OpenAndLoadFromCloud();
			// The result is reported at once, before the reopen and reread finish.
			resultCallback.Invoke(status == SavedGameRequestStatus.Success);
		};
		
		// The description stamps the slot name with the local time of the commit.
		SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
			.WithUpdatedDescription(profileName + " saved at: " + DateTime.Now)
				.Build();

		ISavedGameClient		savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		savedGameClient.CommitUpdate(currentGame, update, profileData, callback);
	}
	
	void ReadFromCloud(Action<byte[]> onReadedProfile) {
		if(currentGame == null) {
			onReadedProfile.Invoke(null);
			return;
		}
		
		Action<SavedGameRequestStatus, byte[]> callback = (status, data) => {
			Debug.Log(string.Format("CLOUD: read profile: '{0}' result: {1} data: {2}", profileName, status.ToString(), (data != null ? data.Length.ToString() : "null")));
			
			// A failed status, null data and an empty array are all passed on as null.
			if(status == SavedGameRequestStatus.Success && data != null && data.Length > 0) {
				onReadedProfile.Invoke(data);
			} else {
				onReadedProfile.Invoke(null);
			}		
		};

		PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(currentGame, callback);
	}

	public void SaveProfile(Action<bool> resultCallback) {
		if(!IsConnectedToCloud()) {
			resultCallback(false);
			return;
		}
		
		// Packs the local profile at this slot; a null blob ends with false and nothing is
		// written.
		Profile cur = GameManager.S.profiles.get(profileIndex);
		
		byte[] profileBlob = cur.Pack();
		if(profileBlob == null) {
			resultCallback(false);
			return;
		}
		
		WriteToCloud(profileBlob, resultCallback);
	}
	
	public void LoadProfile(Action<bool> resultCallback) {
		Action<byte[]>	readBinaryCallback = (profileData) => {
			if(profileData == null) {
				resultCallback.Invoke(false);
				return;
			}

			Debug.Log("CLOUD: Unpacking Profile blob size: " + profileData.Length);
			
			// The unpacked profile is not stored in cloudProfile; only whether unpacking succeeded
			// is reported.
			Profile cur = ProfileManager.Unpack(profileData, profileIndex);
			
			resultCallback(cur != null);
		};
		
		ReadFromCloud(readBinaryCallback);
	}
}
