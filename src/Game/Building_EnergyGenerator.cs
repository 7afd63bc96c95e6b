/*
 * While built, adds energy and sets energy restore from the world modifiers, then raises the
 * energy-changed event with true. On removal it zeroes those values and raises the event with
 * false.
 */
using UnityEngine;

namespace Game
{
    class Building_EnergyGenerator : Building
    {
        protected override void _onInit() {
            var buildingData = getData<GameData.Building_EnergyGenerator>();
            var upgradedData = getUpgradedData();

            var mod = GameWorld.S.modifiers;
            mod.energyAdd = upgradedData.energy;
            // Restore speed comes from the base building data, not from the upgrades.
            mod.energyRestoreSpeed = buildingData.restoreSpeed_time;
            mod.energyRestoreAmount = upgradedData.amount;
            mod.doEnergyChanged(true);
        }

        protected override void _onUpdate(float dt) {

        }

        protected override void _onBeforeKill() {
            var mod = GameWorld.S.modifiers;
            mod.energyAdd = 0;
            mod.energyRestoreSpeed = 0.0f;
            mod.energyRestoreAmount = 0.0f;
            mod.doEnergyChanged(false);
        }
    }
}
