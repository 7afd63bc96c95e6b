/*
 * Advances to 0.75 of the moving area, turns toward X 0.25 at a random Z, advances there while
 * shooting at random, stops, then fires at random indefinitely.
 */
using UnityEngine;
using AI.Tasks;
namespace AI {
    
    class MedFastManeuver : AIController
    {
        protected override ITask init() {
            var t = new TaskGroup();

            t.add(new Task_ForwardToX(0.75f));
            t.add(new Task_SetMoveDirToPos(0.25f));
            t.add(new Task_ForwardToX(0.25f, new Task_TargetToRandomShoot(2f)));
            t.add(new Task_Stop());

            var t2 = new TaskGroup();
            t2.add(new Task_TargetToRandomShoot(2f));
            t.add(t2);

            return t;
        }
    }
}
