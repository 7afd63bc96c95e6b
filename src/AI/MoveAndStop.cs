/*
 * Same sequence as LinearAimMove: wait for a shot, halt, aim at the base, fire two seconds, then
 * turn to 180 degrees, resume full speed and wait two seconds.
 */
using AI.Tasks;
namespace AI
{
    class MoveAndStop : AIController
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
