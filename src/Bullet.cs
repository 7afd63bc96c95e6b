/*
 * A projectile that flies straight and can home on targets. fireBullet stores the piercing,
 * splash, layer and auto-aim settings, then arms the shared state through BulletBase._fireBullet.
 * Each frame, an auto-aim bullet whose target is gone picks a random one from the first enemies on
 * its layer and turns toward it. On a trigger hit it filters out invalid targets, applies direct,
 * splash or piercing damage, and returns to the pool once no damage is left.
 */
using UnityEngine;
using System.Collections.Generic;

class Bullet : BulletBase {
	bool _piercing = false;
	float _piercingPercent = 0;
	float _splashRadius = 0;
	GameData.LayerType _layer;
	bool _isAutoAim;
	
	[SerializeField]
	Enemy _target;
	Vector3 _desiredDir;

	override protected void _onAwake() {
	}
	
	override protected void _onUpdate(float dt) {
		if (!_isAutoAim) return;
		bool isTargetValid = _target && _target.isAlive();
		if (!isTargetValid) {	// find new item
			_target = null;
			var targets = new List<Enemy>(4);
			var enemies = GameWorld.S.enemyList;
			// The countdown stops the scan after four matching enemies, so only the earliest four
			// in enemyList are candidates.
			int target_limit = Mathf.Min(4, enemies.Count);
			foreach (var it in enemies) {
				if (it.data.layerType != this._layer) continue;
				targets.Add(it);
				if (--target_limit <= 0) break;
			}
			_target = targets.randomItem();
		}
		
		if (_target != null) {
			var worldUp = Vector3.up;
			var desireDir = _target.transform.position - this.transform.position;
			desireDir.y = 0;
			desireDir.Normalize();
			// Using this cross product as the look direction makes transform.right, the axis
			// BulletBase moves along, point straight at the target on the horizontal plane.
			_desiredDir = Vector3.Cross(desireDir, worldUp);
			// The turn is capped at _speed degrees per second, so faster bullets also turn faster.
			transform.rotation = Quaternion.RotateTowards(transform.rotation, 
			                                              Quaternion.LookRotation (_desiredDir, worldUp),
			                                              _speed * dt);
		}
	}
	
	public void fireBullet(GameData.DamageType weaponType, float speed, int curDamage, bool isPiercing, float piercingPercent, float splashRadius, GameObject hitFxPrefab, float hitScale,
		bool isAutoAim = false, GameData.LayerType layer = GameData.LayerType.None) {
		_isAutoAim = isAutoAim;
		_piercing = isPiercing;
		_splashRadius = splashRadius;
		_piercingPercent = piercingPercent;
		_layer = layer;
		this._fireBullet(weaponType, speed, curDamage, hitFxPrefab, hitScale);
	}
	

	override protected void _onTriggerEnter(Collider c) {
		var enemy = c.gameObject.GetComponent<Enemy>();
		if (enemy != null) {
			// Hidden enemies and enemies on another layer are ignored. A DamageType.None bullet
			// only damages objects that are not enemies, and any other bullet only damages
			// enemies.
			if (!enemy.IsRenderVisible()) return;
			if (enemy != null && _layer != GameData.LayerType.None && _layer != enemy.data.layerType) return;
			if (_weaponType == GameData.DamageType.None) return;
		} else if (_weaponType != GameData.DamageType.None) return;
		
		var db = c.gameObject.GetComponentI<IDamageable>();
		// An override effect from the target replaces the bullet's own hit effect and is spawned
		// at the bullet's position, only on direct hits.
		var overrideFx = db != null ? db.getOnDamageFX() : null;
		if (db != null) {
			// spawn hit effect
			if (_hitFxPrefab != null && overrideFx == null) {
				var pos = (gameObject.transform.position + c.transform.position) * 0.5f;
				GameWorld.S.spawnExplosion(_hitFxPrefab, pos, _hitScale);
			}
			
			if (this._splashRadius > 0) {
				// Splash gives full damage to every Enemy collider in the radius, on any layer and
				// including the one hit, then the bullet is spent.
				Collider[] cs = Physics.OverlapSphere(transform.position, _splashRadius);
				for(int i=0; i<cs.Length; i++) {
					var spEnemy = cs[i].GetComponent<Enemy>();
					if (spEnemy != null) {
						spEnemy.damageable.onDamage(_curDamage, _weaponType);
					}
				}
				_curDamage = 0;
			} else {
				int deal = db.onDamage(_curDamage, _weaponType);
				if (overrideFx != null) {
					GameWorld.S.spawnExplosion (overrideFx, this.transform.position, _hitScale);
				}
				if (deal > 0 && this._piercing) {
					// piercing - reduce damage
					this._curDamage = Mathf.CeilToInt(deal + (_curDamage - deal) * this._piercingPercent / 100.0f);
				} else {
					this._curDamage = 0;
				}
			}
			
			if (_curDamage <= 0) {
				this.kill();
			}
		}
	}
}
