/*
 * Serializable pair of prefabs for a stun explosion and stunned enemies.
 */
using UnityEngine;

[System.Serializable]
public class Ability_Stun_FX {

	public GameObject			stunExplosionFX;
	public GameObject 			enemyStunFX;
}
