using UnityEngine;

namespace GameData
{
	/// <summary>
	/// Spawn points of one formation, read from the children of its pattern prefab.
	/// </summary>
	public class SpawnPattern
	{
		public Vector3[] positions;
		public Bounds bounds;
	}
}
