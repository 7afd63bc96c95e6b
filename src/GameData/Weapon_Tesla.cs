/*
 * Tesla weapon settings: getData passes damageTablePercent by reference, null when the data gives
 * none, and an UpgradeDamageTable level replaces that array on the returned data.
 */
using UnityEngine;
using GameData.Upgrades;

namespace GameData
{
    public class Weapon_Tesla : WeaponData
    {
        int fireRate;
        int[] damageTablePercent = null;
        int damage;
        public float deltaTime;
        string bulletType = string.Empty;

        public override UpgradedData getData()
        {
            return new UpgradedData()
            {
                damageTablePercent = damageTablePercent,
                fireRate = fireRate,
                damage = damage,
                bullet = bulletType,
            };
        }
    }
}
