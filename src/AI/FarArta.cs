/*
 * Advances to the point 0.85 across the moving area and stops, then stays for good in an
 * unconditioned inner group that aims at the base, waits and shoots.
 */
using UnityEngine;
using AI.Tasks;
namespace AI {

    class FarArta : AIController
    {
        protected override ITask init() {
            var t = new TaskGroup();
            t.add(new Task_ForwardToX(0.85f));
            t.add(new Task_Stop());

            var t1 = new TaskGroup();
            t1.add(new Task_TargetToBase());
            t1.add(new Task_WaitCanShoot());
            t1.add(new Task_Shoot(2f));
            t.add(t1);

            return t;
        }
    }
}
