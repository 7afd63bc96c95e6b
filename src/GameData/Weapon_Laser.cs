/*
 * Laser weapon settings: getData uses maxDamage as damage and carries denominator in
 * fireAcceleration, so an UpgradeFireAcceleration changes that value, while minDamage stays
 * outside the upgrade data.
 */
using UnityEngine;
using GameData.Upgrades;

namespace GameData
{
    public class Weapon_Laser : WeaponData
    {
        int fireRate;
        public int minDamage;
        int maxDamage;
        public int denominator;
        string bulletType = string.Empty;

        public override UpgradedData getData()
        {
            return new UpgradedData()
            {
                damage = maxDamage,
                fireRate = fireRate,
                bullet = bulletType,
                fireAcceleration = denominator,
            };
        }
    }
}
