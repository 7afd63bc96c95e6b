/*
 * Fires a salvo of ud.count rockets per trigger. _makeShoot arms the counter and fires the first
 * rocket, and each later rocket is fired from _onUpdate once the delay timer runs out. After the
 * last rocket the timer is parked at -1 and the view is restarted.
 */
using System;
using UnityEngine;

namespace Game
{
	class Weapon_Rocket : Weapon
	{
		private GameObject _bulletPrefab;
		private int _rocketCount;
		private int _rocketsCharged = 0;
		private float _delayTimer = 0;
		
		protected override void _onInit()
		{
			var ud = getUpgradedData();
			
			_rocketCount = ud.count;
			
			// create bullet prefab
			_bulletPrefab = ttExtensions.loadPrefab("bullet/" + ud.bullet);
		}

		protected override void _onUpdate(float dt)
		{
			if (_delayTimer > 0)
			{
				_delayTimer -= dt;
				if (_delayTimer <= 0)
				{
					_shoot();
				}
			}
		}

		protected override void _makeShoot()
		{
			_rocketsCharged = _rocketCount;
			_shoot();
		}

		void _shoot()
		{
			var data = getData<GameData.Weapon_Rocket>();
			var ud = getUpgradedData();

			var bulletDelay = data.rocketDelay;
			var dispAngle = data.dispersionAngle;
			var splashRadius = data.splashRadius;

			_rocketsCharged--;
			Transform firePos = _view.nextShootPosition;

			if (_rocketsCharged == 0)
			{
				_delayTimer = -1f;
				_view.restart();
			}
			else
			{
				_delayTimer = bulletDelay;
			}

			var obj = GameWorld.S.pool.lockObj(_bulletPrefab);
			GameWorld.S.bullets.addChildResetPRS(obj);
			obj.transform.position = firePos.position;

			if (!data.isGuidedRocket)
			{
				// Unguided rockets fan out by shot id: odd ids turn by -dispAngle times half the
				// id rounded down, and even ids turn the other way. So id 3 turns by -dispAngle
				// and id 4 by +2·dispAngle.
				if (Math.IEEERemainder(_view.currentShootID, 2) != 0)
				{
					obj.transform.rotation = firePos.rotation * Quaternion.AngleAxis(-dispAngle * Mathf.Floor(_view.currentShootID / 2), Vector3.up);
				}
				else {
					obj.transform.rotation = firePos.rotation * Quaternion.AngleAxis(dispAngle * Mathf.Floor(_view.currentShootID / 2), Vector3.up);
				}
			}
			obj.SetActive(true);
			obj.setVisible(true);

			var bullet = obj.GetComponent<Bullet>();

			if (_bulletColor != null)
				bullet.setColor(_bulletColor.Value);

			// Splash radius and the guided flag come from the weapon data. Guided rockets skip the
			// dispersion and get no rotation set here.
			bullet.fireBullet (_weaponType, data.bulletSpeed, (int)(damageMult * ud.damage), false, 0f, splashRadius, _view.hitFxPrefab, _view.hitScale, data.isGuidedRocket, layerType);
			_view.makeShoot();
		}	
	}
}
