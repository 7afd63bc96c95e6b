/*
 * While built, sets turret shield hit points and shield size from the upgraded data and signals
 * the change with true. On removal it zeroes both and signals false.
 */
using UnityEngine;

namespace Game
{
    class Building_ShieldGenerator : Building
    {
        protected override void _onInit() {
            var upgradedData = getUpgradedData();

            var mod = GameWorld.S.modifiers;
            mod.turretShieldHp = upgradedData.shieldHp;
            mod.turretShieldSize = upgradedData.amount;
            mod.doShieldChanged(true);
        }

        protected override void _onUpdate(float dt) {
        }
        
        protected override void _onBeforeKill() {
            var mod = GameWorld.S.modifiers;
            mod.turretShieldHp = 0;
            mod.turretShieldSize = 0.0f;
            mod.doShieldChanged(false);
        }
    }
}
