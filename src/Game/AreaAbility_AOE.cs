/*
 * Runs an area damage strike through three hooks: a camera shake before, flat upgraded damage to
 * each enemy, then the explosion effect, an optional crater and the ability's sound after.
 */
using UnityEngine;

namespace Game {
    class AreaAbility_AOE : IAreaAbilityApplier {

        public void beforeApply(TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData uData) {
            // The shaker is optional, so the shake is skipped when no instance exists.
            if (EZCameraShake.CameraShaker.Instance != null) {
                EZCameraShake.CameraShaker.Instance.ShakeOnce(2.0f, 14.0f, 1.0f, 0.5f);
            }
        }

        public void applyToEnemy(TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData uData, Enemy enemy) {
            enemy.damageable.onDamage(uData.damage, GameData.DamageType.None);
        }

        public void afterApply(TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData uData) {
            var abilityData = (GameData.AbilityAOEData)data;

            if (GlobalPrefabs.S.aoeFX.aoeExplosionFX != null) {
                GameWorld.S.spawnExplosion(GlobalPrefabs.S.aoeFX.aoeExplosionFX, pointer.transform.position, uData.radius);

                // A crater is spawned only when the explosion effect is set too, and it is 1.5
                // times the blast radius.
                if (GlobalPrefabs.S.aoeFX.aoeExplosionCraterPrefab != null) {
                    GlobalPrefabs.S.aoeFX.aoeExplosionCraterPrefab.spawnCrater(pointer.transform.position, uData.radius*1.5f);
                }
            }

            SoundDB.sound.getSound(abilityData.useSound).Play();
        }
    }
}
