// Stand-in for Google Play Games saved games: each saved game is the file gpgs_saves/<name> in the data folder; callbacks run on the next frame, as the service answers later.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy { UseOriginal = 1 }

	/// <summary>
	/// Only Success exists here, and every callback in this stub gets it. The Google Play Games
	/// plugin also reports failures, such as a timeout or a lost authentication.
	/// </summary>
	public enum SavedGameRequestStatus { Success = 1 }

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
	}

	public struct SavedGameMetadataUpdate
	{
		internal string description;

		public class Builder
		{
			string description;
			public Builder WithUpdatedDescription(string description) { this.description = description; return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { description = description }; }
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi.SavedGame;

	// One device, one copy: there is never a conflict to resolve, so the strategy is accepted as given.
	class FileSavedGameClient : ISavedGameClient
	{
		public static string Folder { get { return Path.Combine(Application.persistentDataPath, "gpgs_saves"); } }


		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			Directory.CreateDirectory(Folder);
			Metadata m = new Metadata { name = filename, path = Path.Combine(Folder, filename) };
			EngineHost.NextFrame(() => callback(SavedGameRequestStatus.Success, m));
		}

		// A saved game never written reads as no bytes.
		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			string path = ((Metadata)metadata).path;
			byte[] data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
			EngineHost.NextFrame(() => completedCallback(SavedGameRequestStatus.Success, data));
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			Metadata m = (Metadata)metadata;
			File.WriteAllBytes(m.path, updatedBinaryData);
			if (updateForMetadata.description != null) m.description = updateForMetadata.description;
			EngineHost.NextFrame(() => callback(SavedGameRequestStatus.Success, m));
		}

		class Metadata : ISavedGameMetadata
		{
			public string name, path, description;
			public bool IsOpen { get { return true; } }
			public override string ToString() { return name + (description != null ? " (" + description + ")" : ""); }
		}
	}
}
