/*
 * canMoveToBase is true, so reaching enemyStopX never halts this unit; its loop aims at the base,
 * waits one second, shoots two seconds and waits two.
 */
using AI.Tasks;
namespace AI
{
    class Dozer : AIController
    {
        public override bool canMoveToBase { get { return true; } }
        protected override ITask init() {
            var t = new TaskGroup();
            t.add(new Task_WaitCanShoot());
            t.add(new Task_TargetToBase());
            t.add(new Task_Wait(1f));
            t.add(new Task_Shoot(2f));
            t.add(new Task_Wait(2f));
            return t;
        }
    }
}
