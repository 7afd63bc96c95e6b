/*
 * Shoots without pause for shootTime seconds. Whenever the owner stops targeting, it picks a fresh
 * random aim point on the x = targetBaseX line within the world's z bounds.
 */
using UnityEngine;

namespace AI.Tasks
{
    class Task_TargetToRandomShoot:ITask
    {
        private float _shootTime;
        private float _shootTimer;

        public Task_TargetToRandomShoot( float shootTime )
        {
            _shootTime = shootTime;
        }

        public void start( IAIObject owner )
        {
            owner.beginShoot();
            _shootTimer = _shootTime;
        }


        public void stop( IAIObject owner )
        {
            owner.endShoot();
        }


        public bool process( float dt, IAIObject owner )
        {
            // A new point is chosen only after the previous aim has ended, so the aim wanders
            // across the field while firing continues.
            if ( owner.isTargeting() == false )
            {
                // new target:
                Bounds size = GameWorld.S.worldSize;
                var pos = new Vector3( GameWorld.S.targetBaseX, 0, ttExtensions.randomFloat(size.min.z, size.max.z) );
                owner.targetToPos(pos);
            }

            owner.tryShoot();

            // The task ends on the first frame on which the accumulated dt reaches shootTime.
            _shootTimer -= dt;
            return _shootTimer <= 0;
        }
    }
}
