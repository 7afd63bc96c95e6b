/// <summary>
/// On explosion, spawns the effect and deals the set damage, untyped, to each Enemy found on
/// colliders within the radius; setExplosiveMine supplies both values.
/// </summary>
internal class MineExplosive : MineBase
{
	private float _radius;
	private int _damage;

	public void setExplosiveMine(float radius, int damage)
	{
		_radius = radius;
		_damage = damage;
	}

	protected override void explode()
	{
		var cols = UnityEngine.Physics.OverlapSphere(transform.position, _radius);
		GameWorld.S.spawnExplosion(GlobalPrefabs.S.mineFX.mineExplosionFX, transform.position, _radius);
		for (int i = 0; i < cols.Length; i++)
		{
			var enemy = cols[i].GetComponent<Enemy>();
			if (enemy != null)
				enemy.damageable.onDamage (_damage, GameData.DamageType.None);
		}
	}
}
