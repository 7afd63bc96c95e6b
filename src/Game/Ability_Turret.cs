/*
 * Plays the power-up sound and passes the ability's damage and fire-rate multipliers, with the
 * upgraded duration, to the world modifiers.
 */
using UnityEngine;

namespace Game {
    class Ability_Turret : IAbilityApplier {

        public void apply(GameData.AbilityData data, GameData.Upgrades.UpgradedData uData) {
            var abilityData = (GameData.AbilityTurretData)data;

            SoundDB.sound.overpower_on_01.Play();

            GameWorld.S.modifiers.setTurretPowerUp(abilityData.damageMultiplier, abilityData.fireRateMultiplier, uData.duration);
        }
    }
}
