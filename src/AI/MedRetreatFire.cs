/*
 * Advances to 0.75, then loops an inner group: turn toward 0.25 without waiting for the aim,
 * advance to 0.3, stop and fire at the base; face away from 0.9, back up to it while firing at
 * random, stop and fire at the base again.
 */
using AI.Tasks;
namespace AI
{
    class MedRetreatFire : AIController
    {
        protected override ITask init() {
            var t = new TaskGroup();

            t.add(new Task_ForwardToX(0.75f));

            var t1 = new TaskGroup();
            t1.add(new Task_SetMoveDirToPos(0.25f).noWaitTargeting());
            t1.add(new Task_ForwardToX(0.3f));
            t1.add(new Task_Stop());

            t1.add(new Task_TargetToBase());
            t1.add(new Task_Shoot(2f));
            t1.add(new Task_SetMoveDirToPos(0.9f, true));
            t1.add(new Task_RetreatToX(0.9f, new Task_TargetToRandomShoot(2f)));
            t1.add(new Task_Stop());

            t1.add(new Task_TargetToBase());
            t1.add(new Task_Shoot(2f));
            t.add(t1);
            
            return t;
        }
    }
}
