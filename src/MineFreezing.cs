/// <summary>
/// On explosion, spawns the stun effect and stuns each Enemy found on colliders within the radius
/// for the set duration; setFreezingMine supplies both values.
/// </summary>
internal class MineFreezing : MineBase
{
	private float _radius;
	private float _duration;

	public void setFreezingMine(float radius, float duration)
	{
		_radius = radius;
		_duration = duration;
	}

	protected override void explode()
	{
		var cols = UnityEngine.Physics.OverlapSphere(transform.position, _radius);
		GameWorld.S.spawnExplosion(GlobalPrefabs.S.mineFX.mineExplosionStunFX, transform.position, _radius);
		for (int i = 0; i < cols.Length; i++)
		{
			var enemy = cols[i].GetComponent<Enemy>();
			if (enemy != null)
				enemy.applyStun(_duration);
		}
	}
}
