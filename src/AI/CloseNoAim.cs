/*
 * Waits one second at a time until movement is disabled at the base, then the inner group repeats
 * Task_TargetToRandomShoot(2f).
 */
using AI.Tasks;
namespace AI
{
    class CloseNoAim : AIController
    {
        protected override ITask init() {
            var t = new TaskGroup();

            t.add(new Task_Wait(1f));

            var t1 = new TaskGroup(new Cond_BaseReached());
            t1.add(new Task_TargetToRandomShoot(2f));
            
            t.add(t1);
            return t;
        }
    }
}
