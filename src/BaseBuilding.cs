/*
 * A building owned by a PlayerBase that reacts to its DamageableObject's events. Awake subscribes
 * the handlers: hits are refused while the base is invulnerable, damage is zeroed in child mode,
 * and each damage is reported to the base and shows an HP bar. init must run before any hit,
 * because those handlers read playerBase. On death the building tells the base, runs any attached
 * logic, spawns the optional explosion and crater, removes its bar, then either destroys or
 * deactivates itself. Update advances the attached Game.Building with game time.
 */
using UnityEngine;

[RequireComponent(typeof(DamageableObject))]
class BaseBuilding : MonoBehaviour, IBarItem
{
	public GameObject explosionPrefab;
	public ExplosionCrater explosionCraterPrefab;
	public float explosionScale = 1f;
	public float explosionCraterScale = 5f;
	
	private DamageableObject _damageable;
	private Game.Building _building;
	
	public DamageableObject damageable {
		get {
			return this._damageable;
		}
	}
	
	public PlayerBase playerBase { get; private set; }
	
	void Awake() {
		this._damageable = this.GetExistingComponent<DamageableObject>();
		this._damageable.OnLifeEnded += _onLifeEnded;
		// playerBase is only set in init, so a hit arriving before init would throw here.
		this._damageable.OnCanHit += (d => !playerBase.isInvulnerable());
		this._damageable.OnDamage += (d,damage) => {
			playerBase.onBuildingDamage(damage);
			BarManager.S.showHpBar(this);
		};
		this._damageable.ModifyDamage += _damageable_ModifyDamage;
	}
	
	int _damageable_ModifyDamage(int damage)
	{
		return GameManager.battleProfile.IsChildMode ? 0 : damage;
	}
	
	public void init(int hp, int armor, PlayerBase playerBase) {
		this.playerBase = playerBase;
		this._damageable.setupHp(hp, armor);
	}
	
	public void setLogic(Game.Building building) {
		this._building = building;
	}
	
	bool _onLifeEnded(DamageableObject obj) {
		// A building with no logic attached through setLogic counts as a temporary house.
		var isTempHouse = this._building == null;
		// The player base is told the building died before onBeforeKill, so a base HP change made
		// there is shared among the buildings still standing.
		playerBase.onBuildingDead(this, isTempHouse);
        if (this._building != null) this._building.onBeforeKill();
		if (this.explosionPrefab != null){
			this._damageable.spawnExplosion(this.explosionPrefab, explosionScale);
		}
		if (this.explosionCraterPrefab != null) {
			this.explosionCraterPrefab.spawnCrater(transform.position, explosionCraterScale);
		};
		BarManager.S.removeHpBar(this);
		
		// Temporary houses are only deactivated, while buildings with logic have their GameObject
		// destroyed.
		if (!isTempHouse) {
			Destroy(this.gameObject);
		} else {
			this.gameObject.SetActive(false);
		}
		return true;
	}
	
	void Update() {
		if (this._building != null) {
			this._building.update( ttCore.GameTime.deltaTime );
		}
	}

	public float getBarProgress()
	{
		// For example, 30 of 120 HP gives a bar progress of 0.25.
		return this._damageable.curHp / (float)this._damageable.maxHp;
	}

	public Vector3 getBarPosition()
	{
		return transform.position;
	}
	
	void OnTriggerEnter(Collider c) {
		if (c.gameObject.GetComponent<Enemy>() != null) {
			if (this.damageable != null) {
				// Any Enemy entering the trigger passes -1 with DamageType.None to onDamage,
				// whatever that enemy is.
				this.damageable.onDamage(-1, GameData.DamageType.None);
			}
		}
	}
}
