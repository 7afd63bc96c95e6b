/*
 * Finishes once waitTime seconds of dt have built up since start; it has no effect on the owner.
 */
using UnityEngine;

namespace AI.Tasks
{
    class Task_Wait : ITask
    {
        private float _time;
        private float _timer;

        public Task_Wait( float waitTime )
        {
            _time = waitTime;
        }

        public void start( IAIObject owner )
        {
            _timer = _time;
        }


        public void stop( IAIObject owner )
        {
        }


        public bool process( float dt, IAIObject owner )
        {
            _timer -= dt;
            // Example: waitTime 0.5 at dt 0.2 ends on the third frame, when the timer reaches
            // -0.1.
            return _timer <= 0;
        }
    }
}
