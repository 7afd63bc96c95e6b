/*
 * Serializable bundle of prefab references for an area explosion and crater.
 */
using UnityEngine;

[System.Serializable]
public class Ability_AOE_FX {

	public GameObject			aoeExplosionFX;
	public ExplosionCrater		aoeExplosionCraterPrefab;

}
