/*
 * While built, adds base hit points and sets their restore rate in the world modifiers, then
 * signals the change with true. On removal it zeroes them and signals false.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game
{
    class Building_HitPointsGenerator : Building
    {
        protected override void _onInit() {
            var buildingData = getData<GameData.Building_HitPointsGenerator>();
            var upgradedData = getUpgradedData();

            var mod = GameWorld.S.modifiers;
            mod.baseHpAdd = upgradedData.hp;
            // Restore speed comes from the base data; the restored amount and added hit points
            // come from the upgrades.
            mod.baseHpRestoreSpeed = buildingData.restoreSpeed_time;
            mod.baseHpRestoreAmount = upgradedData.amount;
            mod.doBaseHpChanged(true);
        }

        protected override void _onUpdate(float dt) {
        }
        
        /// <summary>
        /// The added hit points and their regeneration go with the building.
        /// </summary>
        protected override void _onBeforeKill() {
            var mod = GameWorld.S.modifiers;
            mod.baseHpAdd = 0;
            mod.baseHpRestoreSpeed = 0.0f;
            mod.baseHpRestoreAmount = 0.0f;
            mod.doBaseHpChanged(false);
        }
    }
}
