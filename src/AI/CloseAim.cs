/*
 * Waits one second at a time until movement is disabled at the base, then stays in the inner group
 * aiming at the base and shooting for two seconds.
 */
using AI.Tasks;
namespace AI
{
    class CloseAim : AIController
    {
        protected override ITask init() {
            var t = new TaskGroup();
            t.add(new Task_Wait(1f));

            var t1 = new TaskGroup(new Cond_BaseReached());
            t1.add(new Task_TargetToBase());
            t1.add(new Task_WaitCanShoot());
            t1.add(new Task_Shoot(2f));

            t.add(t1);
            return t;
        }
    }
}
