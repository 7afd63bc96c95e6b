/*
 * Fires a weapon's shoot points in turn and forwards damage to a DamageableObject found on the
 * weapon or its parents; WeaponRef has no members.
 */
using UnityEngine;

class WeaponRef : MonoBehaviour{
}


class WeaponView : MonoBehaviour, IDamageable{
	public GameObject hitFxPrefab;
	public ShootPointRef[] shootPosition; 
	public float hitScale = 1;
	

	int _nextShootId;
	int _currentShootId;
	
	public virtual bool canRotate{get{return false;}}


	public GameObject getOnDamageFX(){
		return null;
	}

	public Transform nextShootPosition{
		get{
			// Reading this advances the index: with 3 points the reads give 0, 1, 2, 0, and
			// makeShoot fires the point handed out last.
			_currentShootId = _nextShootId;
			var ret = shootPosition[_nextShootId];
			this._nextShootId = (_nextShootId + 1)%shootPosition.Length;
			return ret.transform;
		}
	}
	public int currentShootID{
		get{
			return _currentShootId;
		}
	}


	/// <summary>
	/// Only the next index is reset; currentShootID keeps its value.
	/// </summary>
	public void restart(){
		this._nextShootId = 0;
	}

	public void init(){
		for(int i = 0, cnt = shootPosition.Length; i < cnt; i++){
			// Points then fire only through makeShoot, not on their own loop.
			shootPosition[i].autostart = false;
		}
	}
	
	public void beginShoot(){
		for(int i = 0, cnt = shootPosition.Length; i < cnt; i++){
			shootPosition[i].beginShoot();
		}
	}
	
	public void endShoot(){
		for(int i = 0, cnt = shootPosition.Length; i < cnt; i++){
			shootPosition[i].endShoot();
		}
	}

	public void makeShoot(){
		shootPosition[_currentShootId].makeShoot();
	}
	
	protected virtual void Start () {
	}
	
	public int onDamage(int amount, GameData.DamageType weaponType = GameData.DamageType.None){
		var dmg = this.GetComponentInParent<DamageableObject>();
		if(dmg != null){
			return dmg.onDamage(amount);
		}

		return 0;
	}
}
