/*
 * Rocket weapon settings: getData reports rocketCount as count, so an UpgradeCount rewrites it,
 * while delay, dispersion, splash radius and guidance are plain public fields outside the upgrade
 * data.
 */
using UnityEngine;
using GameData.Upgrades;

namespace GameData
{
    public class Weapon_Rocket : WeaponData
    {
        int fireRate;
        int damage;

        public float rocketDelay;
        public float dispersionAngle;
        public float splashRadius;
        int rocketCount;
        public bool isGuidedRocket = false;
        string bulletType = string.Empty;

        public override UpgradedData getData()
        {
            return new UpgradedData()
            {
                damage = damage,
                fireRate = fireRate,
                bullet = bulletType,
                count = rocketCount
            };
        }
    }
}
