using UnityEngine;

public static class AudioClipExtension {
	/// <summary>
	/// Plays the clip once through SoundManager; a missing clip plays nothing.
	/// </summary>
	public static void Play(this AudioClip clip) {
		if (clip != null && SoundManager.instance != null) SoundManager.instance.PlaySound(clip);
	}
}
