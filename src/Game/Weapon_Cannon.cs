/*
 * Fires one pooled projectile per shot from the view's next fire position, copying that position
 * and rotation. Damage is the upgraded damage times damageMult, truncated to int. The bullet is
 * marked piercing with the upgraded piercing percent, and an optional colour override is applied
 * before firing.
 */
using UnityEngine;

namespace Game
{
	class Weapon_Cannon : Weapon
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
			var obj = GameWorld.S.pool.lockObj(_bulletPrefab);
			GameWorld.S.bullets.addChildResetPRS(obj);
			var firePos = _view.nextShootPosition;
			obj.transform.position = firePos.position;
			obj.transform.rotation = firePos.rotation;
			obj.setVisible(true);

			var data = getData<GameData.Weapon_Cannon>();
			var ud = getUpgradedData();

			var bullet = obj.GetComponent<Bullet>();

			if (_bulletColor != null)
				bullet.setColor(_bulletColor.Value);

			bullet.fireBullet (_weaponType, data.bulletSpeed, (int)(damageMult * ud.damage), true, ud.piercingPercent, 0, _view.hitFxPrefab, _view.hitScale, false, layerType);
			_view.makeShoot();
		}
	}
}
