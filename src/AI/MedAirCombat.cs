/*
 * Runs a single never-ending wander-and-shoot task, and overrides onBaseReached with nothing so
 * the unit keeps moving past enemyStopX.
 */
using AI.Tasks;
namespace AI
{
    class MedAirCombat : AIController
    {
        protected override ITask init() {
            var t = new TaskGroup();

            t.add(new Task_MoveToRandomAndShoot(2.5f, 20f, 1f, 2f));

            return t;
        }
        protected override void onBaseReached() {
        }
    }
}
