/*
 * Advances to the middle of the moving area and stops, then repeats forever: aim at the base, wait
 * until a shot is possible, fire for two seconds.
 */
using AI.Tasks;
namespace AI
{
    class MedStopAim : AIController
    {
        protected override ITask init() {
            var t = new TaskGroup();

            t.add(new Task_ForwardToX(0.5f));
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
