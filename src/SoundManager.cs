using UnityEngine;

/// <summary>
/// Plays the game's sounds and music, muted by the main menu toggles and paused while an ad shows.
/// SoundDB holds no clips, so it keeps only the mute and pause state.
/// </summary>
public class SoundManager : MonoBehaviour {
	public static SoundManager instance;

	public bool muteSound { get; set; }
	public bool muteMusic { get; set; }
	public bool paused { get; private set; }

	void Awake() { instance = this; }

	// The toggles' saved state, read once GlobalPrefabs exists.
	void Start() {
		if (GlobalPrefabs.S != null) {
			muteSound = !GlobalPrefabs.S.soundEnabled;
			muteMusic = !GlobalPrefabs.S.musicEnabled;
		}
	}

	void OnDestroy() { if (instance == this) instance = null; }

	public void PlaySound(AudioClip clip) { }

	public void PlayMusic(AudioClip clip) { }

	public void PlaySoundLooped(AudioClip clip) { }

	public void stopPlayingSound(AudioClip clip) { }

	public void SetAudioPause(bool pause) { paused = pause; }
}
