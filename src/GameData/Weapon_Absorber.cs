/*
 * Absorber weapon settings: getData reports damage, fire rate and bullet type, and maps
 * slowSpeedDiv to slowSpeed and restoreSpeed_amount to amount, so upgrades to those fields act on
 * these values. Ray distance, with a default of 0.5, slow duration, beam width and restore time
 * are read directly from public fields.
 */
using UnityEngine;
using GameData.Upgrades;

namespace GameData
{
    public class Weapon_Absorber : WeaponData
    {
        int fireRate;

        int damage;

        float slowSpeedDiv;

        public float rayDistance = 0.5f;
        public float slowDuration;

        public float beamwidth;

        public float restoreSpeed_time;
        float restoreSpeed_amount;

        string bulletType = string.Empty;

        public override UpgradedData getData()
        {
            return new UpgradedData()
            {
                damage = damage,
                fireRate = fireRate,
                bullet = bulletType,
                slowSpeed = slowSpeedDiv,
                amount = restoreSpeed_amount
            };
        }
    }
}
