/*
 * An abstract pooled projectile. Awake caches the transform, its first child as the view, the
 * child mesh renderers and the view's light, then calls the subclass hook. While armed by
 * _fireBullet, Update moves the bullet along its right axis at _speed and kills it once its X0Z
 * position leaves the world's active area. Trigger hits reach the subclass only while armed, but
 * the subclass update runs every frame.
 */
using UnityEngine;

abstract class BulletBase : MonoBehaviour, ttCore.IPoolObject {
	protected GameObject _hitFxPrefab;
	protected float _speed;
	protected int _curDamage;
	protected GameData.DamageType _weaponType;
	protected bool _isActive;
	protected float _hitScale = 1f;
	
	protected GameObject	 _view;
	protected Transform		 _transform;
	protected Light			 _light;
	MeshRenderer[] _renderers;

	abstract protected void _onAwake();
	abstract protected void _onUpdate(float dt);
	abstract protected void _onTriggerEnter(Collider c);
	
	// Use this for initialization
	void Awake () {
		if (!Application.isPlaying) return;
		
		this._transform = this.transform;
		// The bullet prefab must have at least one child, or GetChild(0) throws.
		this._view = this._transform.GetChild (0).gameObject;
		
		this._renderers = this.GetComponentsInChildren<MeshRenderer> ();
		this._light = this._view.GetComponent<Light> ();
		
		this._onAwake ();
	}
	
	// Update is called once per frame
	void Update () {
		float dt = ttCore.GameTime.deltaTime;
		if (this._isActive) {
			Vector3 newPos = _transform.localPosition;
			newPos += _transform.right * this._speed * dt;
			_transform.localPosition = newPos;
			
			if (!GameWorld.S.activeSize.Contains(this._transform.position.toX0Z())) {
				this.kill();
			}
		}
		// This runs even while the bullet is disarmed, which lets subclasses run timers after a
		// hit.
		this._onUpdate(dt);
	}
	
	public void setColor(Color c) {
		Enemy.setMeshColor(this._renderers, c);
	}
	
	void OnTriggerEnter(Collider c) {
		if (!_isActive) return;
		this._onTriggerEnter (c);
	}
	
	protected void _fireBullet(GameData.DamageType weaponType, float speed, int curDamage, GameObject hitFxPrefab, float hitScale) {
		_speed = speed;
		_curDamage = curDamage;
		_weaponType = weaponType;
		_hitFxPrefab = hitFxPrefab;
		this._hitScale = hitScale;
		_isActive = true;
	}
	
	public void kill() {
		// If freePoolObject reports false, the object is destroyed instead of being returned to
		// the pool.
		if (!this.freePoolObject()) Destroy (gameObject);
	}
	
	/// <summary>
	/// Both pool hooks disarm the bullet and clear its hit effect. The lock hook activates the
	/// object, and the unlock hook deactivates it.
	/// </summary>
	public virtual void onBeforeLock() {
		this._isActive = false;
		this._hitFxPrefab = null;
		gameObject.SetActive(true);
	}
	
	public virtual void onBeforeUnlock() {
		this._isActive = false;
		this._hitFxPrefab = null;
		gameObject.SetActive(false);
	}
}
