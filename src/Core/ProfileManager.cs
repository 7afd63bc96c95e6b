/*
 * Holds the three save slots in memory, tracks which one is current, and loads, creates, replaces,
 * selects and deletes them. The constructor first points FileSystem at Unity's persistent path,
 * then at Android local storage if one is reported. It then copies any external-storage save into
 * a slot that has no local file. load allocates the slot array, so the slot methods depend on it
 * having run. Unpack turns a raw buffer into a Profile without touching the slots; setNew can then
 * install it.
 */
using System;
using System.IO;
using ttCore;
using ttSerialize;
using GameData;
using UnityEngine;

namespace Core
{
	public class ProfileManager
	{
		public const int NUM_PROFILES = 3;

		/// <summary>
		/// One entry per slot; null means the slot holds no profile.
		/// </summary>
		Profile[] _profiles;

		/// <summary>
		/// Set from _profiles by select and swapped by setNew; delete does not clear it.
		/// </summary>
		Profile _current;

		public ProfileManager ()
		{
			Debug.Log ("Application.persistentDataPath : " + Application.persistentDataPath);
			// Set before InitAndroidProfiles so that an empty local storage dir leaves this path
			// in place.
			FileSystem.persistentDataPath = Application.persistentDataPath;

			InitAndroidProfiles ();
		}

		void InitAndroidProfiles ()
		{
			string localStorageDir = AndroidTool.GetLocalStorageDir ();
			if (!string.IsNullOrEmpty (localStorageDir)) {
				Debug.Log ("Setting persistent path as local");
				FileSystem.persistentDataPath = localStorageDir;
			}

			string externalStorageDir = AndroidTool.GetExternalStorageDir ();

			Debug.Log (string.Format ("localPath='{0}' externalPath='{1}'", localStorageDir, externalStorageDir));

			// Without an external dir there is nothing to migrate.
			if (string.IsNullOrEmpty (externalStorageDir)) {
				Debug.Log ("External path is empty. Skipping");
				return;
			}

			Debug.Log ("Trying copy external profiles...");

			for (int i = 0; i < NUM_PROFILES; i++) {
				string profileFileName = Profile.GetProfileName (i);
				string externalProfilePath = externalStorageDir + "/" + profileFileName;
				string localProfilePath = FileSystem.makeFullPath (profileFileName);

				// An existing local save takes priority, and the external file for that slot is
				// left untouched.
				if (File.Exists (localProfilePath)) {
					// Skip
					continue;
				}

				string migratedProfilePath = localProfilePath + ".local";
				string migratedExProfilePath = localProfilePath + ".external";

				bool externalExists = File.Exists (externalProfilePath);
				// migratedExists is only logged and does not affect whether a copy happens.
				bool migratedExists = File.Exists (migratedProfilePath) || File.Exists (migratedExProfilePath);

				if (externalExists) {
					Debug.Log ("External save exists. Trying to copy into local storage");
					// The external file is copied to the slot and to a '.external' backup before
					// it is deleted. If any step throws, the error is logged and later steps are
					// skipped; for example, a failed backup copy leaves the external file in
					// place.
					try {
						Debug.Log ("Copy profile: " + externalProfilePath + " to: " + localProfilePath);
						File.Copy (externalProfilePath, localProfilePath);
						File.Copy (externalProfilePath, migratedExProfilePath);
						File.Delete (externalProfilePath);
					} catch (Exception e) {
						Debug.LogError (e.Message);
					}

				} else {
					Debug.Log ("External save does not exist or already migrated. Skipping, exists=" + externalExists + " migrated=" + migratedExists);
				}
			}
		}

		/// <summary>
		/// Returns null for a null or empty buffer, when UnpackToMemoryStream yields null, or when
		/// reading throws. The slot's file name is passed to the reader along with the stream.
		/// </summary>
		public static Profile Unpack (byte[] buffer, int profileIndex)
		{
			if (buffer == null || buffer.Length == 0) {
				return null;
			}

			ObjectReader reader = new ObjectReader (false);
			reader.register (new Serializer_Reference ());
			string profileFileName = Profile.makeFileName (profileIndex);

			Profile p = null;
			try {
				using (MemoryStream ms = Profile.UnpackToMemoryStream (buffer)) {
					if (ms != null) {
						p = (Profile)reader.read (ms, profileFileName);
					} else {
						Debug.Log ("Profile #" + profileIndex + ": cannot unpack");
					}
				}
			} catch (Exception e) {
				Debug.LogError ("Cannot load cloud Profile # " + profileIndex + " : " + e.Message);
			}
			return p;
		}

		/// <summary>
		/// Replaces the whole slot array, so profiles created or set earlier are dropped; _current
		/// is not reset.
		/// </summary>
		public void load ()
		{
			_profiles = new Profile[NUM_PROFILES];

			ObjectReader reader = new ObjectReader (false);
			reader.register (new Serializer_Reference ());

			for (int i = 0; i < NUM_PROFILES; ++i) {

				Profile p = null;

				string profileFileName = Profile.makeFileName (i);
				// A null stream means this slot has no saved file.
				using (Stream stream = Profile.OpenReadStream(i)) {
					if (stream != null) {
						try {
							p = (Profile)reader.read (stream, profileFileName);
						} catch (Exception e) {
							Debug.LogError ("Cannot load Profile # " + i + " : " + e.Message);
						}
					} else {	// if (stream != null)
						Debug.Log ("Profile #" + i + ": not exists");
					}
				}	// using (Stream stream = ...

				if (p != null) {
					try {
						// save writes whatever state afterLoad leaves. If either call throws, the
						// slot stays null even though the file was read.
						p.afterLoad ();
						p.save ();

						_profiles [i] = p;

						Debug.Log ("Profile #" + i + ": LOADED");
					} catch (Exception e) {
						Debug.LogError ("Cannot load profile from file '" + profileFileName + "': " + e.Message);
					}
				}
			}
		}

		/// <summary>
		/// There is no bounds check, so an id outside 0 to 2 throws.
		/// </summary>
		public Profile get (int id)
		{
			return _profiles [id];
		}

		public Profile getCurrent ()
		{
			return _current;
		}

        public bool IsRealMoneySpended()
        {
            // Empty slots are skipped; the first slot that reports real-money spending returns
            // true.
            for(int i = 0; i < _profiles.Length; i++)
            {
                var p = _profiles[i];
                if (p != null && p.hasSpentRealMoney())
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Overwrites slot id with a new profile and saves it. Any exception is logged and null is
		/// returned, but if save threw, the slot already holds the new profile.
		/// </summary>
		public Profile create (int id)
		{
			try{
				Profile p = new Profile (id);

				p.createNew ();					
				
				_profiles [id] = p;
				p.save ();
				Debug.Log ("Profile #" + id + ": CREATED");
				return p;
			}catch(Exception e){
				Debug.LogError ("Profile #" + id + ": CREATE ERROR: " + e.Message);
				return null;
			}
		}

		public bool setNew (Profile p, int id)
		{
			if (p == null) {
				return false;
			}

			// When the slot and _current are both null, this comparison is true, so p also becomes
			// current.
			bool isSelected = (_current == _profiles [id]);

			_profiles [id] = p;

			if (isSelected) {
				_current = p;
			}

			p.save ();

			return true;
		}	

		/// <summary>
		/// A negative id clears the selection and returns true. An empty slot also leaves _current
		/// null but returns false.
		/// </summary>
		public bool select (int id)
		{
			if (id >= 0) {
				_current = _profiles [id];
				if (_current == null) {

					Debug.LogError ("Profile: no profile selected - profile #" + id + " is NULL!");
					return false;
				}
				Debug.Log ("Profile #" + id + ": SELECTED");
			} else {
				_current = null;
				Debug.Log ("Profile: no profile selected!");
			}
			return true;
		}

		public void unselect ()
		{
			select (-1);
		}

		public bool exists (int id)
		{
			return _profiles [id] != null;
		}



		public void delete (int id)
		{
			// Removes the slot and its file; a selected profile stays in _current after deletion.
			if (_profiles [id] != null) {
				_profiles [id] = null;
				string profileFileName = Profile.makeFileName (id);
				Debug.Log ("Profile #" + id + ": DELETING");
				FileSystem.deleteFile (profileFileName);
			}
		}

        public void saveCurrent()
        {
            // Does nothing when no profile is selected.
            if (_current != null)
            {
                _current.save();
            }
        }
	}
}
