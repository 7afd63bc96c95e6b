/*
 * Loops Task_WaitCanShoot followed by a two-second Task_Shoot.
 */
using AI.Tasks;
namespace AI
{
    class LinearMove : AIController
    {
        protected override ITask init() {
            var t = new TaskGroup();
            t.add(new Task_WaitCanShoot());
            t.add(new Task_Shoot(2f));
            return t;
        }
    }
}
