/*
 * Serializable bundle of mine prefabs and their explosion effect prefabs.
 */
using UnityEngine;

[System.Serializable]
public class Ability_Mines_FX {
	
	public GameObject		mineExplosive;
	public GameObject		mineFreezing;
	public GameObject 		mineExplosionFX;
	public GameObject 		mineExplosionStunFX;
}
