/*
 * Defines the task contract and the concrete tasks that steer, move, aim and fire an IAIObject. A
 * TaskGroup calls start, then process every frame until it returns true, then stop, and moves on
 * to its next task; a task that never returns true holds its group in place for good. Most tasks
 * send a request to the owner in start and poll owner state (moving, rotating, targeting, move
 * enabled) in process to decide when they are done. Positions are given as fractions of
 * GameWorld.S.enemyMovingArea and become world coordinates as fraction times size plus min.
 */
using UnityEngine;

namespace AI
{
    /// <summary>
    /// A task can be started again after stop, as TaskGroup does when it wraps around, so start has
    /// to reset any per-run state.
    /// </summary>
    interface ITask
    {
        void start(IAIObject owner);
        void stop(IAIObject owner);
        bool process(float dt, IAIObject owner);    // finished?
    }

    namespace Tasks {
        /// <summary>
        /// Returns true once movement is disabled, which AIController.onBaseReached does when the
        /// owner passes enemyStopX and canMoveToBase is false; as a TaskGroup condition it keeps
        /// the group from running until then.
        /// </summary>
        class Cond_BaseReached : ICondition
        {
            public bool check(float dt, IAIObject owner) {
                return !owner.isMoveEnabled();
            }
        }

        /// <summary>
        /// Finishes as soon as the owner's movement is enabled, so it holds its group until then.
        /// </summary>
        class Task_CanMove : ITask
        {
            public void start(IAIObject owner) {}
            public void stop(IAIObject owner) {}
            public bool process(float dt, IAIObject owner) {
                return owner.isMoveEnabled();
            }
        }

        /// <summary>
        /// Drives the owner toward smaller X until it reaches the point at fraction _k across the
        /// moving area, optionally running a shooting task alongside.
        /// </summary>
        class Task_ForwardToX : ITask
        {
            private ITask _shootTask;
            private float _k;
            private float _positionX;
            
            public Task_ForwardToX(float k) {
                _k = k;
            }

            public Task_ForwardToX(float k, ITask shootTask) {
                _k = k;
                _shootTask = shootTask;
            }

            public void start(IAIObject owner) {
                // Example: with area min.x -10 and size.x 20, k 0.75 gives a target X of 5. Speed
                // is only set while the owner is still beyond that X; otherwise process finishes
                // on its first call.
                var b = GameWorld.S.enemyMovingArea;
                _positionX = _k * b.size.x + b.min.x;
                var x = owner.getX();
                if (x > _positionX) owner.setSpeed(1f, false);
                if (_shootTask != null) _shootTask.start(owner);
            }

            public void stop(IAIObject owner) {
                if (_shootTask != null) _shootTask.stop(owner);
            }

            public bool process(float dt, IAIObject owner) {
                // Ending when the owner has stopped or lost movement, as after the base is
                // reached, keeps the group from stalling here.
                if (!owner.isMoving() || !owner.isMoveEnabled()) return true;   // end moving
                // The shooting task is restarted each time it finishes, so it repeats for the
                // whole move.
                if (_shootTask != null && _shootTask.process(dt, owner)) {        // end shooting
                    _shootTask.stop(owner);
                    _shootTask.start(owner);
                }
                var x = owner.getX();
                return x <= _positionX;
            }
        }

        /// <summary>
        /// A TaskGroup that starts empty and keeps wandering between random points in the moving
        /// area; after _delayTime seconds it adds its Task_TargetAndHold, which the base group then
        /// runs every frame. It never reports finished.
        /// </summary>
        class Task_MoveToRandomAndShoot : TaskGroup
        {
            private float _delayTime;
            private float _delayTimer;
            private float _moveTimer;
            private Vector3 _newPos;
            Task_TargetAndHold _task;

            public Task_MoveToRandomAndShoot(float delayTime, float shootTime, float holdTimeMin, float holdTimeMax) {
                _delayTime = delayTime;
                _task = new Task_TargetAndHold(shootTime, holdTimeMin, holdTimeMax);
            }

            public override void start(IAIObject owner) {
                base.start(owner);
                _moveToNewPoint(owner);
                _delayTimer = _delayTime;
            }

            public override void stop(IAIObject owner) {
                base.stop(owner);
                // Removing the aim task undoes the add made in process, so a later start waits the
                // full delay again instead of adding a second copy to the list.
                remove(_task);
            }

            public override bool process(float dt, IAIObject owner) {
                // _delayTimer is set to -1 once the task is added, so this block runs only once
                // per start.
                if (_delayTimer >= 0f) {
                    _delayTimer -= dt;
                    if (_delayTimer <= 0f) {
                        _delayTimer = -1f;
                        add(_task);
                    }
                }

                _moveTimer -= dt;
                // A new random point is picked when the move timer runs out; the direction below
                // is recomputed every frame from the current position, ignoring height.
                if (_moveTimer < 0f) _moveToNewPoint(owner);
                var p = owner.getPosition();
                owner.setMoveDir(new Vector3(_newPos.x - p.x, 0f, _newPos.z - p.z), false);

                // Until the aim task is added the group is empty and returns at once; its result
                // is ignored either way.
                base.process(dt, owner);
                return false;
            }

            private void _moveToNewPoint(IAIObject owner) {
                // Re-arms the move timer from 1f.randomFloat(5f) and places the destination by
                // scaling 0f.randomFloat(1f) by the area size on X and Z and offsetting by the
                // area minimum.
                _moveTimer = 1f.randomFloat(5f);
                var b = GameWorld.S.enemyMovingArea;
                _newPos = new Vector3(
                    0f.randomFloat(1f) * b.size.x + b.min.x,
                    0f,
                    0f.randomFloat(1f) * b.size.z + b.min.z
                );
            }
        }

        /// <summary>
        /// Mirror of Task_ForwardToX: backs the owner toward larger X at speed -1 until it reaches
        /// fraction _k of the moving area, optionally shooting on the way.
        /// </summary>
        class Task_RetreatToX : ITask
        {
            private ITask _shootTask;
            private float _k;
            private float _positionX;

            public Task_RetreatToX(float k) {
                _k = k;
            }

            public Task_RetreatToX(float k, ITask shootTask) {
                _k = k;
                _shootTask = shootTask;
            }

            public void start(IAIObject owner) {
                var b = GameWorld.S.enemyMovingArea;
                _positionX = _k * b.size.x + b.min.x;
                var x = owner.getX();
                if (x < _positionX) owner.setSpeed(-1f, false);
                if (_shootTask != null) _shootTask.start(owner);
            }

            public void stop(IAIObject owner) {
                if (_shootTask != null) _shootTask.stop(owner);
            }

            /// <summary>
            /// As in the forward task, it ends when movement stops or is disabled; otherwise it
            /// finishes once X is at or past the target.
            /// </summary>
            public bool process(float dt, IAIObject owner) {
                if (!owner.isMoving() || !owner.isMoveEnabled()) return true;   // end moving
                if (_shootTask != null && _shootTask.process(dt, owner)) {        // end shooting
                    _shootTask.stop(owner);
                    _shootTask.start(owner);
                }
                var x = owner.getX();
                return x >= _positionX;
            }
        }

        /// <summary>
        /// Turns the owner to a fixed heading in degrees and resets the aim to zero, finishing when
        /// both the turn and the aim have settled; stop repeats both calls with the flag set to
        /// true.
        /// </summary>
        class Task_SetMoveDir : ITask
        {
            private float _angleDeg;

            public Task_SetMoveDir(float angleDeg) {
                _angleDeg = angleDeg;
            }

            public void start(IAIObject owner) {
                owner.setMoveDir(_angleDeg, false);
                owner.targetToZero(false);
            }

            public void stop(IAIObject owner) {
                owner.setMoveDir(_angleDeg, true);
                owner.targetToZero(true);
            }

            public bool process(float dt, IAIObject owner) {
                return !owner.isRotating() && !owner.isTargeting();
            }
        }

        /// <summary>
        /// Turns the owner toward a point given as fractions of the moving area, or away from it
        /// when _retreat is set. A negative _posZ, the default, makes start draw a new random Z
        /// fraction each time.
        /// </summary>
        class Task_SetMoveDirToPos : ITask
        {
            private float _posX;
            private float _posZ = -1f;
            private bool _retreat = false;
            private Vector3 _dir = Vector3.zero;
            private bool _targeting = true;
            private bool _targetingWait = true;

            public Task_SetMoveDirToPos(float posX) {
                _posX = posX;
            }

            public Task_SetMoveDirToPos(float posX, bool retreat) {
                _posX = posX;
                _retreat = retreat;
            }

            public Task_SetMoveDirToPos(float posX, float posZ) {
                _posX = posX;
                _posZ = posZ;
            }

            public Task_SetMoveDirToPos noTargeting() {
                _targeting = false;
                return this;
            }

            public Task_SetMoveDirToPos noWaitTargeting() {
                _targetingWait = false;
                return this;
            }

            public void start(IAIObject owner) {
                var b = GameWorld.S.enemyMovingArea;
                // Example: posX 0.25 with area min.x -10 and size.x 20 gives world X -5.
                var posX = _posX * b.size.x + b.min.x;
                var posZ = _posZ < 0f ? 0f.randomFloat(1f) : _posZ;
                posZ = posZ * b.size.z + b.min.z;

                var p = owner.getPosition();
                // The retreat vector is reversed so the owner faces away from the point, as
                // MedRetreatFire uses before backing up toward it.
                if (_retreat)
                    _dir = new Vector3(p.x - posX, 0f, p.z - posZ);
                else
                    _dir = new Vector3(posX - p.x, 0f, posZ - p.z);
                owner.setMoveDir(_dir, false);
                if (_targeting) owner.targetToZero(false);
            }

            public void stop(IAIObject owner) {
                // _dir is still zero if start never ran, or if the owner stood exactly on the
                // point; no direction is re-sent then.
                if (_dir != Vector3.zero) owner.setMoveDir(_dir, true);
                if (_targeting) owner.targetToZero(true);
            }

            public bool process(float dt, IAIObject owner) {
                // With noWaitTargeting or noTargeting the task finishes once the turn ends,
                // without waiting for the aim to reach zero.
                if (_targetingWait && _targeting) return !owner.isRotating() && (!_targeting || !owner.isTargeting());
                return !owner.isRotating();
            }
        }

        /// <summary>
        /// Sets the speed multiplier and finishes once the owner reports a matching multiplier, or
        /// at once if movement is disabled, so it cannot hang after the base is reached.
        /// </summary>
        class Task_SetSpeed : ITask
        {
            private float _speedK;

            public Task_SetSpeed(float speedK) {
                _speedK = speedK;
            }

            public void start(IAIObject owner) {
                owner.setSpeed(_speedK, false);
            }

            public void stop(IAIObject owner) {
                owner.setSpeed(_speedK, true);
            }

            public bool process(float dt, IAIObject owner) {
                return Mathf.Approximately(owner.getSpeedK(), _speedK) || !owner.isMoveEnabled();
            }
        }

        /// <summary>
        /// Fires for _shootTime seconds: start opens fire, process calls tryShoot and counts down
        /// each frame, stop closes fire. The timer resets in start, so every restart shoots for the
        /// full time.
        /// </summary>
        class Task_Shoot : ITask
        {
            private float _shootTime;
            private float _shootTimer;

            public Task_Shoot(float shootTime) {
                _shootTime = shootTime;
            }

            public void start(IAIObject owner) {
                _shootTimer = _shootTime;
                owner.beginShoot();
            }

            public void stop(IAIObject owner) {
                owner.endShoot();
            }

            public bool process(float dt, IAIObject owner) {
                owner.tryShoot();
                _shootTimer -= dt;
                return _shootTimer <= 0f;
            }
        }

        /// <summary>
        /// Brings the speed to zero and finishes when the owner reports it is no longer moving or
        /// cannot move.
        /// </summary>
        class Task_Stop : ITask
        {
            public Task_Stop() {}

            public void start(IAIObject owner) {
                owner.setSpeed(0f, false);
            }

            public void stop(IAIObject owner) {
                owner.setSpeed(0f, true);
            }

            public bool process(float dt, IAIObject owner) {
                return !owner.isMoving() || !owner.isMoveEnabled();
            }
        }

        /// <summary>
        /// Never finishes: each frame it aims at _targetPoint and tries to shoot, and after each
        /// random hold period picks a new point on the line X = targetBaseX with a random Z within
        /// the world bounds.
        /// </summary>
        class Task_TargetAndHold : ITask
        {
            private float _shootTime;
            private float _shootTimer;
            private float _holdTimeMin, _holdTimeMax;
            private float _holdTimer;
            private Vector3 _targetPoint;

            public Task_TargetAndHold(float shootTime, float holdTimeMin, float holdTimeMax) {
                _shootTime = shootTime;
                _holdTimeMin = holdTimeMin;
                _holdTimeMax = holdTimeMax;
            }

            public void start(IAIObject owner) {
                _shootTimer = _shootTime;
                _nextTarget(owner);
            }

            public void stop(IAIObject owner) {
                owner.endShoot();
            }

            public bool process(float dt, IAIObject owner) {
                _holdTimer -= dt;
                if (_holdTimer <= 0f) _nextTarget(owner);
                owner.beginShoot();
                owner.targetToPos(_targetPoint, false);
                owner.tryShoot();
                _shootTimer -= dt;
                return false;
            }

            private void _nextTarget(IAIObject owner) {
                // Firing is ended before the aim point changes; process opens it again on its next
                // pass.
                owner.endShoot();
                _holdTimer = _holdTimeMin.randomFloat(_holdTimeMax);
                var worldSize = GameWorld.S.worldSize;
                _targetPoint = new Vector3(
                    GameWorld.S.targetBaseX,
                    0f,
                    worldSize.min.z.randomFloat(worldSize.max.z)
                );
            }
        }

        /// <summary>
        /// Aims once at a random alive building of the player base and finishes when the owner has
        /// stopped rotating and aiming; with no buildings left it aims at the world's minimum X on
        /// the owner's own Z line.
        /// </summary>
        class Task_TargetToBase : ITask
        {

            public Task_TargetToBase() { }

            public void start(IAIObject owner) {
                var targetPoint = _selectTarget(owner);
                owner.targetToPos(targetPoint, false);
            }

            public void stop(IAIObject owner) {
            }

            public bool process(float dt, IAIObject owner) {
                return !owner.isRotating() && !owner.isTargeting();
            }

            private Vector3 _selectTarget(IAIObject owner) {
                var buildings = PlayerBase.S.aliveBuildings;
                if (buildings.Count > 0) {
                    return buildings.randomItem().transform.position;
                } else {
                    return new Vector3(GameWorld.S.worldSize.min.x, 0f, owner.getZ());
                }
            }
        }
    }

}
