using UnityEngine;

/// <summary>
/// What a bullet hits: onDamage returns the damage dealt; getOnDamageFX overrides the hit effect (null = default).
/// </summary>
public interface IDamageable {
	GameObject getOnDamageFX();
	int onDamage(int amount, GameData.DamageType weaponType = GameData.DamageType.None);
}
