/*
 * Fires one pooled tesla bullet per shot, places it at the view's next fire position, then
 * reparents it under the bullets container through transform.parent. Its damage is the upgraded
 * damage times damageMult, passed along with the upgraded damage-table percent and the data's
 * deltaTime.
 */
using UnityEngine;

namespace Game
{
	class Weapon_Tesla : Game.Weapon
	{
		GameObject _bulletPrefab;
		
		protected override void _onInit()
		{
			var ud = getUpgradedData();

			// create bullet prefab
			_bulletPrefab = ttExtensions.loadPrefab("bullet/" + ud.bullet);
		}

		protected override void _onUpdate(float dt)
		{
		}

		protected override void _makeShoot()
		{
			// Spawn Bullet
			var obj = GameWorld.S.pool.lockObj(_bulletPrefab);
			var firePos = _view.nextShootPosition;
			obj.transform.position = firePos.position;
			obj.transform.rotation = firePos.rotation;
			obj.setVisible(true);
			obj.transform.parent = GameWorld.S.bullets.transform;

			var data = getData<GameData.Weapon_Tesla>();
			var ud = getUpgradedData();
			BulletTesla bullet = obj.GetComponent<BulletTesla>();
			bullet.fireBullet(_weaponType, data.bulletSpeed, (int)(damageMult * ud.damage), ud.damageTablePercent, data.deltaTime, _view.hitFxPrefab, _view.hitScale);
			_view.makeShoot();
		}
	}
}
