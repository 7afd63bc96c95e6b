using UnityEngine;

/// <summary>
/// A music theme; Play makes it the music SoundManager plays.
/// </summary>
public class MusicTheme : MonoBehaviour {
	public AudioClip music;

	public void Play() { SoundManager.instance.PlayMusic(music); }
}
