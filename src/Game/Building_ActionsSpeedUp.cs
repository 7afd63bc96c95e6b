/*
 * While built, sets the action cooldown from the upgraded duration and the silver reward
 * multiplier from the upgraded amount; removal resets them to 0 and 1.
 */
using UnityEngine;

namespace Game {
    class Building_ActionsSpeedUp : Building {
        protected override void _onInit() {
            var upgradedData = getUpgradedData();
            var mod = GameWorld.S.modifiers;
            mod.actionCooldown = upgradedData.duration;
            mod.mulSilverReward = upgradedData.amount;
        }

        protected override void _onUpdate(float dt) {
        }

        protected override void _onBeforeKill() {
            var mod = GameWorld.S.modifiers;
            mod.actionCooldown = 0.0f;
            mod.mulSilverReward = 1.0f;
        }
    }
}
