/*
 * Holds world layout settings: player X, the player's Z range, enemy spawn X and bounds.
 */
using UnityEngine;

class WorldParams: MonoBehaviour{
	public float playerPositionX = 100;
	public float playerPositionFromZ = -50;
	public float playerPositionToZ = 50;
	public float startingPlayerZ{
		get{
			return (playerPositionFromZ + playerPositionToZ)/2;
		}
	}

	public float clampPlayerZ(float z){
		// Works in either order: from 50 and to -50 clamp 80 to 50.
		var min = Mathf.Min(playerPositionFromZ, playerPositionToZ);
		var max = Mathf.Max(playerPositionFromZ, playerPositionToZ);
		return Mathf.Max(min, Mathf.Min(z, max));
	}

	public float enemySpawnX = 100;
	public Bounds worldSize = new Bounds();
	public Bounds activeSize = new Bounds();
	public Bounds enemyMovingArea = new Bounds();
}
