/*
 * Concrete weapons are built by reflection, each sharing its name with its data type. This base
 * class tracks the reload countdown, eased turret rotation and periodic effects. Callers create a
 * weapon through createWeapon, call update every frame and call tryShoot to fire. Subclasses
 * supply _onInit, _onUpdate and _makeShoot. tryShoot starts the reload countdown and update ends
 * it, raising onReloadStart and onReloadEnd around it.
 */
using GameData;
using GameData.Upgrades;
using System;
using UnityEngine;

namespace Game {
	abstract class Weapon : IBarItem {
		protected abstract void _onInit();
		protected abstract void _onUpdate(float dt);
		protected abstract void _makeShoot();

		protected GameData.WeaponData _data;
		GameData.Upgrades.UpgradedData _upgradedData;
		float _fxTimer = -1;
		ttCore.EnvelopeAngle _angle = new ttCore.EnvelopeAngle();
		bool _disableRotate;
		bool _reloaded;
		float _reloadTimer;
		float _reloadTime;
		protected Color? _bulletColor;
		bool _useDamageMult;
		public Action onReloadStart, onReloadEnd;

		protected WeaponView _view { get; private set; }
		protected GameData.DamageType _weaponType { get { return _data.WeaponType;} }
		protected virtual bool alwaysReloaded { get { return false; } }

		public GameData.LayerType layerType { get { return _data.layerType; } }

		public T getData<T>() where T:GameData.WeaponData { return (T)_data; }

		public virtual void OnSwitchOff() {}

		public GameData.Upgrades.UpgradedData getUpgradedData() { return _upgradedData; }
		public float damageMult { get { return _useDamageMult ? GameWorld.S.modifiers.damageMult : 1; } }
		public float fireRateMult { get { return _useDamageMult ? GameWorld.S.modifiers.fireRateMult : 1; } }

		public Vector3 getPosition() { return _view.transform.position; }

		public static Weapon createWeapon(WeaponView view, GameData.WeaponData data, GameData.Upgrades.UpgradedData changedData, bool playerTurret) {
			// The concrete class must live in namespace Game and carry the data type's name, e.g.
			// data of type X creates Game.X.
			var className = "Game." + data.GetType().Name;
			try
			{
				var classType = System.Type.GetType(className);
				var weapon = System.Activator.CreateInstance(classType) as Weapon;
				weapon.init(view, data, changedData, playerTurret);
				return weapon;
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
				// A missing class or one not deriving from Weapon fails inside the try, and is
				// logged and rethrown with the class name.
				throw new System.Exception("Cannot create weapon class '" + className + "'", e);
			}
		}

		void init(WeaponView view, GameData.WeaponData data, GameData.Upgrades.UpgradedData changedData, bool playerTurret) {

			// Global damage and fire-rate modifiers and the upgraded bullet color apply only to
			// player turrets.
			_useDamageMult = playerTurret;
			if (playerTurret) {
				_bulletColor = changedData.bulletColor;
			}
			_view = view;
			_data = data;
			_upgradedData = changedData;
			_disableRotate = false;
			// fireRate counts shots per minute: 120 gives a 0.5 s reload, and zero or less means
			// no reload delay.
			_reloadTime = _upgradedData.fireRate > 0 ? (60f / _upgradedData.fireRate) : 0;
			_reloadTimer = 0;
			_reloaded = true;
			_view.init();
			// The subclass hook runs last, after view, data and reload state are set.
			_onInit();
		}
	
		/// <summary>
		/// Weapons that are always reloaded report 1 for both time and timer.
		/// </summary>
		public float getReloadTime() { return alwaysReloaded ? 1 : _reloadTime; }
		public float getReloadTimer() { return alwaysReloaded ? 1 : _reloadTimer; }
		public bool canShoot() { return alwaysReloaded ? true : _reloaded; }

		public void update(float dt) {

			if (_reloadTimer > 0 && _reloadTime > 0 && !alwaysReloaded) {
				// The countdown is scaled by fireRateMult, so a multiplier of 2 finishes a 0.5 s
				// reload in 0.25 s.
				_reloadTimer -= dt * fireRateMult;
				if (_reloadTimer <= 0) {
					_reloadTimer = 0;
					_reloaded = true;
					if (onReloadEnd != null)
						onReloadEnd();
				}
			}

			if (canRotate) {
				_angle.timePass(dt);
				if (_angle.isChanging() || _angle.justFinished())
					_updateRotation();
			}


			_onUpdate(dt);

			// _fxTimer starts at -1, so the first update with a positive period plays the effect
			// at once.
			if (_data.playFXPeriodSec > 0) {
				_fxTimer -= dt;
				if (_fxTimer <= 0) {
					_fxTimer = _data.playFXPeriodSec;
					_playFX();
				}
			}
		}

		protected virtual void _playFX() { }
		protected virtual void _playSound() { AudioClipExtension.Play(SoundDB.sound.getSound(_data.shotSound)); }

		void _updateRotation() {
			_view.transform.localRotation = Quaternion.AngleAxis(_angle.getDeg(), Vector3.up);
		}

		public bool canRotate { get { return !_disableRotate && _view.canRotate; } }
		public void targetTo(Vector3 position, bool instant) {
			if (!canRotate)
				return;

			var toTarget = (position - _view.transform.position).toX0Z().normalized;
			setDir(toTarget, instant);
		}
		public void setDir(float angleDegLocal, bool instant) {
			if (!canRotate)
				return;
			// Instant turns pass 0 as the speed and apply the rotation immediately; otherwise the
			// envelope moves at turnSpeed and update applies it.
			_angle.setDeg(angleDegLocal, instant ? 0 : _data.turnSpeed);
			if (instant)
				_updateRotation();
		}

		///Direction in x0z global space
		public void setDir(Vector3 dirX0Zglobal, bool instant) {
			if (!canRotate)
				return;
			var dirInMyX0Z = _view.transform.InverseTransformDirection(dirX0Zglobal);
			var angleDegLocal = dirInMyX0Z.dirToAngleDegX0Z();
			// The direction is measured against the view's current facing, so adding the current
			// angle gives the new local target angle.
			setDir(angleDegLocal + _angle.getDeg(), instant);
		}

		public bool isRotating() { return _angle.isChanging(); }
		public void beginShoot() { _view.beginShoot(); }
		public void endShoot() { _view.endShoot(); }
		public bool tryShoot() {
			if (!alwaysReloaded) {
				if (!_reloaded)
					return false;

				// With no reload time the weapon stays reloaded and fires on every call.
				if (_reloadTime > 0) {
					_reloaded = false;
					_reloadTimer = _reloadTime;
					if (onReloadStart != null)
						onReloadStart();
				}
			}

					
			_makeShoot();
			// A positive playSoundPeriodSec leaves the shot sound to other code; otherwise each
			// shot plays it.
			if (_data.playSoundPeriodSec <= 0)
				_playSound();
			
			return true;
		}

		/// <summary>
		/// Remaining fraction of the reload: 1 right after a shot, falling to 0 when ready.
		/// </summary>
		public float getBarProgress() { return _reloadTime > 0 ? _reloadTimer / _reloadTime : 0; }
		public Vector3 getBarPosition() { return _view.transform.position; }
	}
}
