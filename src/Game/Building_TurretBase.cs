/*
 * Turret building logic that an AI controller drives through the IAIObject members. Init takes the
 * turret view from the pool, parents it under the view's WeaponRef, wraps it in a Weapon and binds
 * a BaseTurretAI controller. Each frame the weapon updates before the controller decides. Movement
 * members do nothing, and the position is read from the view's local transform.
 */
using UnityEngine;
using AI;
using Game;

namespace Game
{
    abstract class Building_TurretBase : Building, AI.IAIObject {

        private ChildTurret _turret;
        private Weapon _weapon;
        private AIController _controller;
        protected override void _onInit() {
            WeaponRef wr = _view.GetComponentInChildren<WeaponRef>();
            var weaponData = getData<GameData.BuildingTurretData>().weapon;

            // Pooled turret views are keyed by "player/" plus the weapon's view name.
            var turretObj = GameWorld.S.pool.lockObj("player/" + weaponData.view);
            _turret = turretObj.GetExistingComponent<ChildTurret>();
            wr.transform.addChildResetPRS(turretObj);
            _weapon = Weapon.createWeapon(_turret, weaponData, weaponData.getData(), false);

            _controller = AIController.create("BaseTurretAI");
            _controller.bind(this);

            // Starts aimed at angle zero, with no turning animation.
            targetToZero(true);
        }

        protected override void _onUpdate(float dt) {
            // Killed earlier in this frame: the view is destroyed only at the frame's end.
            if (_controller == null) return;
            _weapon.update(dt);
            _controller.control(dt);
        }

        /// <summary>
        /// Nulling the controller makes _onUpdate stop for the rest of the frame. _weapon stays
        /// set.
        /// </summary>
        protected override void _onBeforeKill() {
            _turret.kill();
            _turret = null;
            _controller = null;
        }

        #region AI.IAIObject
        public void setSpeed(float speedK, bool instant) {
        }

        public void setMoveDir(float angleDeg, bool instant) {
        }

        public void setMoveDir(Vector3 dir, bool instant) {
        }

        public void targetToPos(Vector3 target, bool instant) {
            _weapon.targetTo(target, instant);
        }

        public void targetToZero(bool instant) {
            _weapon.setDir(0f, instant);
        }

        public void enableMove(bool e) { 
        }

        /// <summary>
        /// The building never turns; only the weapon does, and isTargeting reports that.
        /// </summary>
        public bool isRotating() {
            return false;
        }

        public bool isTargeting() {
            return _weapon.isRotating();
        }

        /// <summary>
        /// Local coordinates, so they are relative to the view's parent.
        /// </summary>
        public float getX() {
            return _view.transform.localPosition.x;
        }

        public float getZ() {
            return _view.transform.localPosition.z;
        }

        public bool isMoveEnabled() {
            return false;
        }

        public bool isMoving() {
            return false;
        }

        public Vector3 getPosition() {
            return _view.transform.localPosition;
        }

        public float getSpeedK() {
            return 0f;
        }

        public bool tryShoot() {
            return _weapon.tryShoot();
        }

        /// <summary>
        /// Returns false rather than throwing if no weapon was created.
        /// </summary>
        public bool canShoot() {
            return _weapon != null && _weapon.canShoot();
        }

        /// <summary>
        /// Always reported alive; the controller is dropped in _onBeforeKill instead.
        /// </summary>
        public bool isAlive() {
            return true;
        }

        public GameData.LayerType getWeaponLayer() {
            return _weapon.layerType;
        }

        public void beginShoot() { }

        public void endShoot() {
        }
        #endregion
    }
}
