using System;
using UnityEngine;

namespace Game {
    /// <summary>
    /// Stuns enemies in the area, with a shorter stun for those that resist EMP.
    /// </summary>
    class AreaAbility_Stun : IAreaAbilityApplier {

        public void beforeApply(TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData p) {
            var abilityData = (GameData.AbilityStunData)data;
            SoundDB.sound.getSound(abilityData.useSound).Play();
        }

        public void applyToEnemy(TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData p, Enemy obj) {
            GameData.ResistData[] resistList = obj.data.resistance;
            int resistCount = resistList.Length;
            // Enemies without an EMP resistance get the full duration.
            float percent = 1.0f;
            for (int i = 0; i < resistCount; i++) {
                GameData.ResistData rt = resistList[i];
                if (rt.resistance == GameData.DamageType.EMP) {
                    // Resistance is in percent: 30 gives 0.7 of the duration, and 100 or more
                    // gives zero instead of a negative stun.
                    percent = Math.Max(0.0f, 1.0f - rt.percent * 0.01f);
                    break;
                }
            }

            obj.applyStun(p.duration * percent);
        }

        public void afterApply(TargetPointer pointer, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData p) {
            if (GlobalPrefabs.S.stunFX.stunExplosionFX != null) {
                GameWorld.S.spawnExplosion(GlobalPrefabs.S.stunFX.stunExplosionFX, pointer.transform.position, p.radius);
            }
        }
    }
}
