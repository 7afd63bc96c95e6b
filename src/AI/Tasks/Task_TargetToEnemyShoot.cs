/*
 * Picks a random enemy, aims at it for a set delay, then shoots for a set time. The enemy is drawn
 * from those on the owner's weapon layer, or from all enemies when the layer is Any. start resets
 * the shoot timer and picks the target. process reports the task as finished when the target is
 * missing or dead, or when the shooting time runs out. stop always ends shooting.
 */
using GameData;
using System.Collections.Generic;
using UnityEngine;

namespace AI.Tasks
{
    class Task_TargetToEnemyShoot:ITask
    {
        private float _targetTime;
        private float _targetTimer;

        private float _shootTime;
        private float _shootTimer;

        /// <summary>
        /// Reused buffer for the layer-filtered candidates; it is cleared on each selection, so no
        /// new list is built per retarget.
        /// </summary>
        private List<Enemy> _enemyListTmp = new List<Enemy>(10);

        private Enemy _target;

        public Task_TargetToEnemyShoot( float targetTime, float shootTime )
        {
            _targetTime = targetTime;
            _shootTime = shootTime;
        }

        public void start( IAIObject owner )
        {
            _shootTimer = _shootTime;
            _nextTarget( owner );
        }


        public void stop( IAIObject owner )
        {
            owner.endShoot();
        }


        public bool process( float dt, IAIObject owner )
        {
            // A null target means no enemy matched the layer, so the task ends at once instead of
            // aiming at nothing.
            if ( _target == null || _target.isAlive() == false )
            {
                return true;
            }

            // Re-aims at the target's current position on every frame, so a moving enemy is
            // tracked through both phases.
            owner.targetToPos( _target.transform.position );
            if ( _targetTimer > 0 )
            {
                _targetTimer -= dt;
            }

            // Shooting starts once the delay has elapsed, or earlier if the owner stops reporting
            // that it is targeting. Zeroing the target timer keeps later frames in the shooting
            // phase. Example: targetTime 1 and shootTime 2 give about 1s of aiming and then 2s of
            // shooting.
            if ( _targetTimer <= 0 || owner.isTargeting() == false )
            {
                owner.beginShoot();
                owner.tryShoot();
                _shootTimer -= dt;
                _targetTimer = 0;
                return _shootTimer <= 0;
            }
            return false;
        }


        private void _nextTarget( IAIObject owner )
        {
            // Stops any ongoing fire before the target changes.
            owner.endShoot();
            GameData.LayerType layer = owner.getWeaponLayer();
            var listEn = GameWorld.S.enemyList;

            if ( layer == GameData.LayerType.Any )
            {
                if ( listEn.Count > 0 )
                {
                    _target = listEn.randomItem();
                }
                else
                {
                    _target = null;
                }
            }
            else
            {
                _enemyListTmp.Clear();
                for ( int i = 0; i < listEn.Count; i++ )
                {
                    var en = listEn[i];
                    if ( en.data.layerType == layer )
                    {
                        _enemyListTmp.Add( en );
                    }
                }

                if ( _enemyListTmp.Count > 0 )
                {
                    _target = _enemyListTmp.randomItem();
                }
                else
                {
                    _target = null;
                }
            }

            // The aiming delay restarts for each newly chosen target.
            _targetTimer = _targetTime;
        }
    }
}
