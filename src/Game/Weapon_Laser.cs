/*
 * Keeps one continuous beam alive while a mouse button or touch stays held after a shot, re-aiming
 * it and dealing damage on every update. The damage rate starts at minDamage, grows by
 * fireAcceleration per second and is capped at the upgraded damage times damageMult. Switching
 * targets or releasing input drops it back to minDamage. Fractional damage is gathered between
 * frames, and only whole points are dealt.
 */
using UnityEngine;

namespace Game
{
	class Weapon_Laser : Weapon
	{
		LineRenderer _lr;
		Transform _firePos;
		GameObject _laserPrefab;
		Vector3 _hitPoint = Vector3.zero;
		bool _isShooting;
		Enemy _target;
		int _minDamage;
		int _maxDamage;
		float _curDamage;
		/// <summary>
		/// Holds the fraction left over between frames; _damageForTarget ties that fraction to the
		/// enemy it was gathered on.
		/// </summary>
		float _gatheredDamage;
		Enemy _damageForTarget;
		int _damageAcceleration;
		bool loopSound;

		protected override bool alwaysReloaded { get { return true; } }

		protected override void _onInit()
		{
			GameData.Weapon_Laser data = getData<GameData.Weapon_Laser>();
			var ud = getUpgradedData();

			_minDamage = data.minDamage;
			_maxDamage = ud.damage;
			_damageAcceleration = ud.fireAcceleration;

			_curDamage = _minDamage;

			_laserPrefab = Resources.Load ("bullet/" + ud.bullet) as GameObject;

			var obj = UnityEngine.GameObject.Instantiate(_laserPrefab);
			GameWorld.S.gameObject.addChildResetPRS(obj);
			_lr = obj.GetComponent<LineRenderer>();
			obj.SetActive(false);
		}

		public override void OnSwitchOff()
		{
			ShootingOff();
		}

		void ShootingOff()
		{
			_isShooting = false;
			// Passing Vector3.zero also clears _hitPoint, which _playFX treats as no hit.
			_drawLaser(Vector3.zero, false);
			_curDamage = _minDamage;
			_damageForTarget = null;
			_gatheredDamage = 0f;
		}

		protected override void _onUpdate(float dt)
		{
			if (_isShooting)
			{
				if (Input.GetMouseButton(0) || Input.touchCount > 0)
				{
					_drawLaser(_setTarget());
					_makeDamage(dt);
				}
				else
				{
					ShootingOff();
				}
			}
		}

		protected override void _makeShoot()
		{
			if (!_isShooting)
			{
				_firePos = _view.nextShootPosition;
				_view.makeShoot();
				_drawLaser(_setTarget(), true);
				_isShooting = true;
				_damageForTarget = null;
			}
		}

		void _makeDamage(float dt)
		{
			if (_target == null)
				return;
			
			var maxDamage = (int)(_maxDamage * damageMult);
			_curDamage += _damageAcceleration * dt;
			_curDamage = Mathf.Min(_curDamage, maxDamage);

			if (_target != _damageForTarget)
			{
				_damageForTarget = _target;
				_gatheredDamage = 0f;
			}
			// Example: at 10 damage per second and dt 0.05, each frame adds 0.5. The check is
			// strictly greater than 1, so the third frame reaches 1.5, deals 1 and keeps 0.5.
			_gatheredDamage += _curDamage * dt;

			if (_gatheredDamage > 1f)
			{
				int delta = Mathf.FloorToInt(_gatheredDamage);
				_gatheredDamage -= delta;
				_target.damageable.onDamage(delta, _weaponType);
			}
		}

		protected override void _playFX()
		{
			if (_view.hitFxPrefab != null && _hitPoint != Vector3.zero)
			{
				GameWorld.S.spawnExplosion (_view.hitFxPrefab, _hitPoint, _view.hitScale);
			}
		}

		void _drawLaser(Vector3 hitPoint, bool? draw = null)
		{
			// A null draw only moves the beam ends. True or false also shows or hides the beam and
			// its looped sound, and false returns before the ends are set.
			if (draw != null)
			{
				_lr.gameObject.SetActive((bool)draw);
				SetLoopSound ((bool)draw);
			}
			_hitPoint = hitPoint;

			if (draw != null && !(bool)draw)
			{
				return;			
			}

			_lr.SetPosition(0, _firePos.position);
			_lr.SetPosition(1, hitPoint);
		}

		void SetLoopSound(bool play)
		{
			if (play)
			{
				if (!loopSound)
				{
					SoundManager.instance.PlaySoundLooped(SoundDB.sound.getSound(_data.shotSound));
					loopSound = true;
				}
			}
			else
			{
				if (loopSound)
				{
					SoundManager.instance.stopPlayingSound(SoundDB.sound.getSound(_data.shotSound));
					loopSound = false;
				}
			}
		}

		Vector3 _setTarget()
		{
			RaycastHit hit;
			var forward = _firePos.rotation * Vector3.right;
			var firePos = _firePos.position;
			// The ray origin is lowered by one unit on y.
			firePos.y--;
			var mask = Core.GameConstants.maskEnemy;
			var ray = new Ray(firePos, forward);
			// Only the enemy layer is tested, trigger colliders count, and the range is 1024.
			if (Physics.Raycast(ray, out hit, 1024, mask, QueryTriggerInteraction.Collide))
			{
				var enemy = hit.transform.GetComponent<Enemy>();
				if (enemy != null)
				{
					// Hitting a different enemy resets the ramp to minDamage.
					if (_target != enemy)
					{
						_curDamage = _minDamage;
					}
					_target = enemy;

					return hit.point;
				}
				// A collider on the enemy layer without an Enemy ends the beam at the activeSize
				// bounds and clears the target. From inside the bounds the distance is negative, so
				// the backward ray gives the point ahead.
				ray = new Ray(firePos, -forward);
				float dist;
				GameWorld.S.activeSize.IntersectRay(ray, out dist);
				_target = null;
				return ray.GetPoint(dist);
			}
			else
			{
				// With nothing hit, the beam ends where the forward line leaves the activeSize
				// bounds, found with the backward ray as in the branch above.
				ray = new Ray(firePos, -forward);

				float dist;
				GameWorld.S.activeSize.IntersectRay(ray, out dist);
				_target = null;
				return ray.GetPoint(dist);
			}
		}
	}
}
