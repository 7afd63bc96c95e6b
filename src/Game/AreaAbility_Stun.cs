/*
 * Stuns every enemy in the area for the upgraded duration, shortened by that enemy's EMP
 * resistance. The sound plays before the enemies are handled, and the stun explosion effect, if
 * set, is spawned after.
 */
using System;
using UnityEngine;

namespace Game {
    class AreaAbility_Stun : IAreaAbilityApplier {

        public void beforeApply(TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData uData) {
            var abilityData = (GameData.AbilityStunData)data;
            SoundDB.sound.getSound(abilityData.useSound).Play();
        }

        public void applyToEnemy(TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData uData, Enemy enemy) {
            GameData.ResistData[] resistList = enemy.data.resistance;
            int resistCount = resistList.Length;
            float durationFactor = 1.0f;
            // Only the first EMP entry counts. A percent of 30 gives factor 0.7; 100 or more gives
            // 0, and the clamp keeps it from going negative.
            for (int i = 0; i < resistCount; i++) {
                GameData.ResistData rt = resistList[i];
                if (rt.resistance == GameData.DamageType.EMP) {
                    durationFactor = Math.Max(0.0f, 1.0f - rt.percent * 0.01f);
                    break;
                }
            }

            enemy.applyStun(uData.duration * durationFactor);
        }

        public void afterApply(TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData uData) {
            if (GlobalPrefabs.S.stunFX.stunExplosionFX != null) {
                GameWorld.S.spawnExplosion(GlobalPrefabs.S.stunFX.stunExplosionFX, pointer.transform.position, uData.radius);
            }
        }
    }
}
