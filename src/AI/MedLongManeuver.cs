/*
 * Follows the route of MedFastManeuver without firing on the second advance: to 0.75, turn toward
 * 0.25 at a random Z, advance, stop, then random fire forever.
 */
using AI.Tasks;
namespace AI
{
    class MedLongManeuver : AIController
    {
        protected override ITask init() {
            var t = new TaskGroup();

            t.add(new Task_ForwardToX(0.75f));
            t.add(new Task_SetMoveDirToPos(0.25f));
            t.add(new Task_ForwardToX(0.25f));
            t.add(new Task_Stop());

            var t2 = new TaskGroup();
            t2.add(new Task_TargetToRandomShoot(2f));
            t.add(t2);

            return t;
        }
    }
}
