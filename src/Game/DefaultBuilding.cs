/*
 * Building logic with empty hooks, for buildings that need no behaviour.
 */
using UnityEngine;

namespace Game
{
    class DefaultBuilding : Building
    {
        protected override void _onInit() {
        }

        protected override void _onUpdate(float dt) {
        }

        protected override void _onBeforeKill() {
        }
    }
}
