/*
 * Aims the owner at a random point, but only if it is not already targeting. The point lies on the
 * line x = targetBaseX at a random z within the world bounds. process returns true straight away,
 * so the task acts only once, in start.
 */
using UnityEngine;

namespace AI.Tasks
{
    class Task_TargetToRandom : ITask
    {
        public Task_TargetToRandom()
        {
        }

        public void start( IAIObject owner )
        {
            if ( owner.isTargeting() == false )
            {
                // new target:
                Bounds size = GameWorld.S.worldSize;
                var pos = new Vector3( GameWorld.S.targetBaseX, 0, ttExtensions.randomFloat(size.min.z, size.max.z) );
                owner.targetToPos(pos);
            }
        }


        public void stop( IAIObject owner )
        {
        }


        public bool process( float dt, IAIObject owner )
        {
            return true;
        }
    }
}
