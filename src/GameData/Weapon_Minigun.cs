/*
 * Minigun weapon settings: getData reports only damage, fire rate and bullet type, and every other
 * field keeps its default.
 */
using UnityEngine;
using GameData.Upgrades;

namespace GameData
{
    public class Weapon_Minigun : WeaponData
    {
        int fireRate;
        int damage;
        string bulletType = string.Empty;

        public override UpgradedData getData()
        {
            return new UpgradedData()
            {
                damage = damage,
                fireRate = fireRate,
                bullet = bulletType,
            };
        }
    }
}
