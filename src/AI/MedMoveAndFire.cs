/*
 * Advances to the middle of the moving area, stops, aims at the base and fires for two seconds,
 * then faces 180 degrees, advances to 0.25, stops, and stays in random fire.
 */
using UnityEngine;
using AI.Tasks;
namespace AI {
    class MedMoveAndFire : AIController
    {
        protected override ITask init() {
            var t = new TaskGroup();

            t.add(new Task_ForwardToX(0.5f));
            t.add(new Task_Stop());
            t.add(new Task_TargetToBase());
            t.add(new Task_WaitCanShoot());
            t.add(new Task_Shoot(2f));
            t.add(new Task_SetMoveDir(180f));
            t.add(new Task_ForwardToX(0.25f));
            t.add(new Task_Stop());

            var t2 = new TaskGroup();
            t2.add(new Task_TargetToRandomShoot(2f));
            t.add(t2);

            return t;
        }
    }
}
