using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds and music, muted by the main menu toggles and paused while an ad shows.
/// Holds what plays: the music theme, the looped sounds, the last one-shot sound.
/// </summary>
public class SoundManager : MonoBehaviour {
	public static SoundManager instance;

	public bool muteSound { get; set; }
	public bool muteMusic { get; set; }
	public bool paused { get; private set; }
	public AudioClip music { get; private set; }
	public AudioClip lastSound { get; private set; }
	public List<AudioClip> looped { get; } = new List<AudioClip>();

	void Awake() { instance = this; }

	// The toggles' saved state, read once GlobalPrefabs exists.
	void Start() {
		if (GlobalPrefabs.S != null) {
			muteSound = !GlobalPrefabs.S.soundEnabled;
			muteMusic = !GlobalPrefabs.S.musicEnabled;
		}
	}

	void OnDestroy() { if (instance == this) instance = null; }

	public void PlaySound(AudioClip clip) {
		if (clip != null && !muteSound && !paused) lastSound = clip;
	}

	public void PlayMusic(AudioClip clip) { music = clip; }

	public void PlaySoundLooped(AudioClip clip) {
		if (clip != null && !looped.Contains(clip)) looped.Add(clip);
	}

	public void stopPlayingSound(AudioClip clip) { looped.Remove(clip); }

	public void SetAudioPause(bool pause) { paused = pause; }
}
