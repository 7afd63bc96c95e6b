/*
 * Fires a fan of parallel beams from the view's fire position, re-aims them each frame while a
 * mouse button or touch is held, and collects every enemy they touch. Each shot damages, slows and
 * tints the collected enemies and spawns a drain effect on each of them. While at least one enemy
 * is held, the world's energy-restore modifiers are switched on, and they are switched off when
 * the list empties. The beam renderers are created once in _onInit and afterwards only shown or
 * hidden, with a looped sound following their visibility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	class Weapon_Absorber : Weapon
	{
		List<Enemy> _targets = new List<Enemy>(5);
		LineRenderer[] _lr;
		Vector3[] _startPosShift;
		GameObject _laserPrefab;
		Transform _firePos;
		bool _isShooting;
		float _slowDuration;
		bool _regenerate;
		GameObject _drainEffect;
		Material _mat;
		bool loopSound;

		protected override void _onInit()
		{
			GameData.Weapon_Absorber data = getData<GameData.Weapon_Absorber>();
			_slowDuration = data.slowDuration;
			float beamwidth = data.beamwidth;
			var rayDistance = data.rayDistance;

			// Splits the beam width into equal gaps no wider than rayDistance and puts one ray on
			// each gap edge: width 10 with rayDistance 3 gives 3 gaps, rounded up to 4 gaps of
			// 2.5, so 5 rays.
			int number = (int)(beamwidth / rayDistance);
			if (beamwidth % rayDistance > 0)
				number += 1;
			rayDistance = beamwidth / number;
			number += 1;

			_lr = new LineRenderer[number];

			var ud = getUpgradedData();
			_laserPrefab = Resources.Load("bullet/" + ud.bullet) as GameObject;
			_drainEffect = Resources.Load("bullet/energy_drain_effect") as GameObject;
			_mat = Resources.Load("bullet/Materials/icing") as Material;
			_startPosShift = new Vector3[number];
			var dist = -beamwidth / 2;
			for (int i = 0; i < number; i++)
			{
				var obj = UnityEngine.GameObject.Instantiate(_laserPrefab);
				GameWorld.S.gameObject.addChildResetPRS(obj);
				_lr[i] = obj.GetComponent<LineRenderer>();
				obj.SetActive(false);
				// Rays run from -width/2 to +width/2 along z, and the x shift bends them into a
				// parabola: with width 10 the outer rays sit at 12.5 - 3 = 9.5 and the centre ray
				// at -3.
				_startPosShift[i] = new Vector3(Mathf.Abs((dist * dist) / 2) - 3, 0, dist);
				dist += rayDistance;
			}
		}

		public override void OnSwitchOff()
		{
			ShootingOff();
		}

		void ShootingOff()
		{
			_isShooting = false;
			_activateLaser(false);
		}

		void SetLoopSound(bool play)
		{
			// The loopSound flag keeps the looped sound from being started twice, or stopped when
			// it is not playing.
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

		protected override void _onUpdate(float dt)
		{
			// Targets are rebuilt from scratch on every update, so an enemy stays held only while
			// a beam still touches it.
			if (_targets.Count > 0)
				_targets.Clear();
			
			if (_isShooting)
			{
				if (Input.GetMouseButton(0) || Input.touchCount > 0)
				{
					_setTargets();
				}
				else
				{
					ShootingOff();
				}
			}

			// Both blocks act only on a change, switching restore on when targets appear and off
			// when they are gone, rather than every frame.
			if (!_regenerate)
			{
				if (_targets.Count > 0)
					_regenerate = true;
				
				if (_regenerate)
					_setEnergyRestore(true);
			}

			if (_regenerate)
			{
				if (_targets.Count == 0)
					_regenerate = false;
				
				if (!_regenerate)
					_setEnergyRestore(false);
			}
		}

		protected override void _makeShoot()
		{
			if (!_isShooting)
			{
				_firePos = _view.nextShootPosition;
				_view.makeShoot();
				_activateLaser(true);
				// Targets are gathered at once so that the first shot already has enemies to hit.
				_setTargets();
		
				_isShooting = true;
			}

			_shoot();
		}

		void _setEnergyRestore(bool restore)
		{
			var md = GameWorld.S.modifiers;
			md.energyRestoreAmountA = restore ? getUpgradedData().amount : 0 ;
			md.energyRestoreSpeedA = restore ? getData<GameData.Weapon_Absorber>().restoreSpeed_time : 0 ;
			md.doEnergyChanged(false);
		}

		void _shoot()
		{
			if (_targets.Count > 0)
			{
				var ud = getUpgradedData();
				var damage = (int)(ud.damage * damageMult);
				for (var i = 0; i < _targets.Count; i++)
				{
					var enemy = _targets[i];

					enemy.damageable.onDamage(damage, _weaponType);
					if (enemy.applySlow(_slowDuration, ud.slowSpeed))
					{
						enemy.SetSecondMaterial(_mat);
					}

					var obj = UnityEngine.GameObject.Instantiate(_drainEffect);
					enemy.gameObject.addChildResetPRS(obj);
				}
			}
		}

		void _drawLine(int index, Vector3 hitPos)
		{
			_lr[index].SetPosition(0, _firePos.position + _startPosShift[index]);
			_lr[index].SetPosition(1, hitPos);
		}

		void _activateLaser(bool active)
		{
			for (int i = 0; i < _lr.Length; i++)
			{
				_lr[i].gameObject.SetActive(active);
			}
			SetLoopSound(active);
		}

		void _setTargets()
		{
			var forward = _firePos.rotation * Vector3.right;

			for (int i = 0; i < _startPosShift.Length; i++)
			{
				var position = _firePos.position + _startPosShift[i];
				var ray = new Ray(position, -forward);

				float dist;
				GameWorld.S.activeSize.IntersectRay(ray, out dist);

				// A zero distance skips this beam, which keeps its previous end points. From
				// inside the bounds the backward ray gives a negative distance: its absolute value
				// caps the forward raycast, and GetPoint with the negative value gives the point
				// ahead.
				if (dist != 0)
				{
					RaycastHit hit;
					Vector3 hitPos;
					if (Physics.Raycast(position, forward, out hit, Math.Abs(dist)))
					{
						hitPos = hit.point;

						var enemy = hit.transform.GetComponent<Enemy>();
						// Neighbouring beams can hit the same enemy, and Contains keeps it in the
						// list once so it is damaged once per shot.
						if (enemy != null && !_targets.Contains(enemy))
						{
							_targets.Add(enemy);
						}
					} 
					else
					{
						hitPos = ray.GetPoint(dist);
					}

					_drawLine(i, hitPos);
				}
			}
		}
	}
}
