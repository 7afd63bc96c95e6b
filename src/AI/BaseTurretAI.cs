/*
 * Builds a root group of three tasks that starts over from the first once the last finishes, since
 * an unconditioned TaskGroup wraps around.
 */
using UnityEngine;
using AI.Tasks;

namespace AI
{

    class BaseTurretAI : AIController
    {
        protected override ITask init() {
            var root = new TaskGroup();
            root.add(new Task_WaitCanShoot());
            root.add(new Task_TargetToEnemyShoot(1f, 2f));
            root.add(new Task_Wait(1f));
            return root;
        }
    }
}
