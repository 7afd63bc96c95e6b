using System;
using UnityEngine;

/// <summary>
/// The game's sound clips: the named ones, and sounds (found by clip name, null when absent).
/// </summary>
public class SoundDB : MonoBehaviour {
	public static SoundDB sound;

	public AudioClip tesla_ric;
	public AudioClip mines_field_01;
	public AudioClip overpower_on_01;
	public AudioClip finalExplosion;
	public AudioClip[] sounds;

	void Awake() { sound = this; }
	void OnDestroy() { if (sound == this) sound = null; }

	public AudioClip getSound(string name) {
		return sounds == null ? null : Array.Find(sounds, c => c != null && c.name == name);
	}
}
