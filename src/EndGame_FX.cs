/*
 * Serializable settings for an end-game effect: main and small prefabs, crater, scales, play
 * count, duration.
 */
using UnityEngine;

[System.Serializable]
public class EndGame_FX {

	public GameObject			fxPrefab;
	public GameObject[]			fxSmallPrefabs;
	public ExplosionCrater		craterPrefab;
	public Vector2				fxSmallScale = Vector2.one;
	public float				craterScale = 1.0f;
	public int					playCount = 3;
	public float				totalPlayTime = 3.0f;

}
