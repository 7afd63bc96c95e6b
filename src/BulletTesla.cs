/*
 * A chain-lightning bullet. It flies like any BulletBase until it touches a visible enemy, damages
 * it, and disarms and hides itself. After that, every _deltaTime seconds it jumps to a random
 * visible enemy it has not hit yet and draws a line from the previous hit to that enemy. It stops
 * when it has hit as many enemies as the damage table has entries, or when no candidate remains.
 * It then hides the line and kills itself. The line object is created once per bullet and reused
 * across pooled firings.
 */
using UnityEngine;
using System.Collections.Generic;

class BulletTesla : BulletBase {
	#pragma warning disable 0649
	LineRenderer	_lr;
	LineTracker		_lTracker;
	float _deltaTime;
	Vector3 _lastHitPos;
	#pragma warning restore 0649

	/// <summary>
	/// Enemies already hit in the current chain, cleared on every fire so a reused bullet starts
	/// over.
	/// </summary>
	readonly List<Enemy> _damagedEnemies = new List<Enemy>(5);
	/// <summary>
	/// A scratch list of visible, not-yet-hit enemies, rebuilt before each hop.
	/// </summary>
	readonly List<Enemy> _undamagedEnemies = new List<Enemy>(20);
	float _timer;
	int[] _damageTablePercent;
	int _curTarget;
	int _maxTargets;
	
	override protected void _onAwake() {
		var originResource = (GameObject)Resources.Load("bullet/tesla_lightning");
		var go = GameObject.Instantiate( originResource );
		if (go != null) {
			// The line is parented under the game world, so it stays put while the bullet moves or
			// hides.
			GameWorld.S.gameObject.addChildResetPRS(go);
			this._lr = go.GetComponent<LineRenderer>();
			this._lTracker = go.GetComponent<LineTracker>();
			go.SetActive(false);
		}
	}
	
	void OnDestroy() {
		// The line object lives under the game world, not under the bullet.
		if (this._lr != null) Destroy(this._lr.gameObject);
	}

	override protected void _onUpdate(float dt) {
		// This applies only after the first hit. _onTriggerEnter disarms the bullet and sets the
		// timer, while fireBullet resets the timer to zero.
		if (!_isActive && this._timer > 0) {
			this._timer -= dt;
			if (_timer <= 0) {
				var enemies = GameWorld.S.enemyList;
				this._undamagedEnemies.Clear();
				for(int k=0; k<enemies.Count; k++) {
					var enemy = enemies[k];
					if (this._damagedEnemies.Contains(enemy)) continue;
					if (enemy.IsRenderVisible())
						this._undamagedEnemies.Add(enemy);
				}
				// For example, a three-entry table gives one hit on contact and at most two hops.
				if (this._curTarget < this._maxTargets && this._undamagedEnemies.Count > 0) {
					this._shootRndTarget();
				} else {
					this._endShoot();
				}
			}
		}
	}
	
	public void fireBullet(GameData.DamageType weaponType, float speed, int curDamage, int[] damageTablePercent, float deltaTime, GameObject hitFxPrefab, float hitScale) {
		this._damageTablePercent = damageTablePercent;
		// The length of the damage table sets how many enemies the chain can hit.
		_maxTargets = damageTablePercent.Length;
		this._deltaTime = deltaTime;
		this._curTarget = 0;
		this._timer = 0;
		this._damagedEnemies.Clear();
		this._fireBullet(weaponType, speed, curDamage, hitFxPrefab, hitScale);
	}
	
	void _endShoot() {
		this._lr.gameObject.SetActive(false);
		if (this._lTracker != null) {
			this._lTracker.startObject = null;
			this._lTracker.endObject = null;
		}
		this.kill();
	}
	override protected void _onTriggerEnter(Collider c) {
		var enemy = c.gameObject.GetComponent<Enemy>();
		if (enemy != null) {
			if (!enemy.IsRenderVisible()) return;
			_damageTarget( enemy );
			// spawn hit effect
			if (_hitFxPrefab != null) {
				var pos = (gameObject.transform.position + c.transform.position) * 0.5f;
				GameWorld.S.spawnExplosion(_hitFxPrefab, pos, _hitScale);
			}
			
			// Unlocking here only hides and disarms the bullet. It stays enabled, so Update keeps
			// ticking the hop timer.
			this.onBeforeUnlock();
			this._lastHitPos = c.transform.position;
			// Line endpoints are kept at a height of at least 1.
			if (this._lastHitPos.y < 1) this._lastHitPos.y = 1;
			if (this._lTracker != null)
				this._lTracker.endObject = c.gameObject;
			this._timer = _deltaTime;
		}
	}
		
	public override void onBeforeLock() {
		this._isActive = false;
		this._hitFxPrefab = null;
		this.setVisible(true, true);
		if (this._light != null) this._light.enabled = true;
	}
	
	public override void onBeforeUnlock() {
		this._isActive = false;
		this._hitFxPrefab = null;
		this.setVisible(false, true);
		if (this._light != null) this._light.enabled = false;
	}
	
	void _drawLine(Vector3 nextPos) {
		this._lr.SetPosition(0, this._lastHitPos);
		// Each segment starts at the previous hit and ends at the new target, which then becomes
		// the start of the next segment.
		this._lastHitPos = nextPos;
		if (this._lTracker != null) {
			this._lTracker.startObject = this._lTracker.endObject;
		}
		if (this._lastHitPos.y < 1) this._lastHitPos.y = 1;
		this._lr.SetPosition(1, this._lastHitPos);
	}
	
	void _shootRndTarget() {
		var next = this._undamagedEnemies.randomItem (); 
		// _curTarget is 1 only on the first hop, so the line is shown once and then stays visible
		// until _endShoot.
		if (this._curTarget == 1) {
			this._lr.gameObject.SetActive (true);
		}
		
		this._drawLine(next.transform.position);
		if (_lTracker != null) this._lTracker.endObject = next.gameObject;
		
		SoundDB.sound.tesla_ric.Play ();
		this._damageTarget (next);
		this._timer = this._deltaTime;
	}
	
	void _damageTarget(Enemy enemy) {
		// For example, a table of {100, 60, 30} with 50 damage gives 50, 30 and 15.
		var damage = this._damageTablePercent[this._curTarget] * this._curDamage / 100;
		enemy.damageable.onDamage (damage, this._weaponType);
		this._damagedEnemies.Add (enemy);
		this._curTarget++;
	}
}
