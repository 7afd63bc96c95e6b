/*
 * Cannon weapon settings: getData reports damage, fire rate, piercing percent and bullet type, and
 * leaves the other UpgradedData fields at their defaults.
 */
using UnityEngine;
using GameData.Upgrades;

namespace GameData
{
    public class Weapon_Cannon : WeaponData
    {
        int fireRate;
        int damage;

        float piercingPercent;
        string bulletType = string.Empty;

        public override UpgradedData getData()
        {
            return new UpgradedData()
            {
                damage = damage,
                fireRate = fireRate,
                piercingPercent = piercingPercent,
                bullet = bulletType,
            };
        }
    }
}
