/*
 * Holds the task sequence until the owner reports that it can shoot, checking once per frame.
 */
using UnityEngine;

namespace AI.Tasks
{
    class Task_WaitCanShoot : ITask
    {
        public Task_WaitCanShoot()
        {
        }

        public void start( IAIObject owner )
        {
        }


        public void stop( IAIObject owner )
        {
        }


        public bool process( float dt, IAIObject owner )
        {
            return owner.canShoot();
        }
    }
}
