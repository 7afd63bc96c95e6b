/*
 * One looping sequence: halt, aim at the base, shoot for two seconds, then face 180 degrees,
 * return to full speed and wait two seconds before repeating.
 */
using AI.Tasks;
namespace AI
{
    class LinearAimMove : AIController
    {
        protected override ITask init() {
            var t = new TaskGroup();
            
            t.add(new Task_WaitCanShoot());
            t.add(new Task_Stop());
            t.add(new Task_TargetToBase());
            t.add(new Task_Wait(1f));
            t.add(new Task_Shoot(2f));

            t.add(new Task_Wait(1f));
            t.add(new Task_SetMoveDir(180f));
            t.add(new Task_SetSpeed(1f));
            t.add(new Task_Wait(2f));

            return t;
        }
    }
}
