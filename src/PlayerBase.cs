/*
 * Holds the player base's HP and energy, builds its buildings from the battle profile and keeps
 * both pools in step with the world modifiers. Start fills the slots, subscribes to the modifier
 * events, then calls both handlers once so the values start full. Base HP is spread over the alive
 * buildings: building damage lowers curHP here, and timed HP restore heals buildings point by
 * point and revives dead ones. Energy has two independent timed restore channels plus a paid
 * refill, and changes are pushed through onEnergyChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ttCore;

class PlayerBase: MonoBehaviour{
	public int maxHP {get;private set;}
	public int curHP {get;private set;}

	public int maxEnergy {get;private set;}
	public int curEnergy {get;private set;}
	public Action<int> onEnergyChanged;

	/// <summary>
	/// The plain and the A channels each keep their own timer, period and amount, and both add to
	/// curEnergy. Timers start at -1, so the first restore comes one second after the period unless
	/// spentEnergy or restoreEnergy resets the timer to 0.
	/// </summary>
	float _energyRestoreTimer = -1;
	float _energyRestoreTime;
	float _energyRestoreAmount;

	float _energyRestoreTimerA = -1;
	float _energyRestoreTimeA;
	float _energyRestoreAmountA;


	float _hpRestoreTimer = -1;
	float _hpRestoreTime;
	float _hpRestoreAmount;

	float _invulnerableTimer = -1;

	GameData.BaseData _staticData;
	GameData.Upgrades.UpgradedData _uData;

	/// <summary>
	/// Buildings that carry base HP; dead ones that may be revived wait in _deadBuildings until HP
	/// restore brings them back.
	/// </summary>
	List<BaseBuilding> _aliveBuildings;
	List<BaseBuilding> _deadBuildings;


	public Transform[] slots;
	public GameObject baseShield;


	public static PlayerBase S{get; private set;}





	void Awake(){
		if(!Application.isPlaying) return;

		S = this;
	}

	void Start(){
		if(!Application.isPlaying) return;

		_staticData = GameData.Data.get<GameData.BaseData>("base1", GameData.DataType.Base);
		// Buildings already under the base count as well as those created for the slots below.
		_aliveBuildings = new List<BaseBuilding>(GetComponentsInChildren<BaseBuilding>());

		var battleProfile = GameManager.battleProfile;
		_uData = battleProfile.getUpgradedData(_staticData);

		curEnergy = maxEnergy = _uData.energy;
		GameWorld.S.modifiers.onEnergyChanged += _updateValues;
		GameWorld.S.modifiers.onBaseHpChanged += _updateHp;

		var buildings = battleProfile.usedBuildings;
		// Index i of usedBuildings picks slot i, so slots needs at least as many entries; an empty
		// name leaves its slot unused.
		for(int i = 0; i < buildings.Length; i++){
				var name = buildings[i];
			if(string.IsNullOrEmpty(name))
				continue;

			var staticData = GameData.Data.get<GameData.BuildingData>(name, GameData.DataType.Building);
			var uData = battleProfile.getUpgradedData(staticData);

			var slot = slots[i];
			GameObject obj = ttExtensions.createInstance("building/"+staticData.view);
			ttExtensions.addChildResetPRS(slot.gameObject, obj);

			var viewComp = ttExtensions.GetExistingComponent<BaseBuilding>(obj);
			var building = Game.Building.attachBuildingLogic(viewComp, staticData,  uData);
			Debug.Log ("building created: "+staticData.name +"->"+building.GetType().Name);
			slot.name = staticData.name;
			_aliveBuildings.Add(viewComp);

			if(!string.IsNullOrEmpty(uData.bullet)){
				var turretData = staticData as GameData.BuildingTurretData;
				if(turretData != null){
					GameWorld.S.cacheBullet(uData.bullet, turretData.weapon.bulletSpeed, uData.fireRate, 1);
				}
			}
		}

		_deadBuildings = new List<BaseBuilding>(_aliveBuildings.Count);



		// Runs after all buildings exist, with increased true, so energy starts full and the HP
		// shares cover every building.
		_updateValues(GameWorld.S.modifiers, true);
		_updateHp(GameWorld.S.modifiers, true);
			
	}

	void _updateHp(Game.Modifiers m, bool increased){
		// The missing HP survives the change: maxHP 100 and curHP 70 with a new maxHP of 120 give
		// curHP 90, never below 1. On the first call both are 0, so curHP becomes maxHP.
		int maxHpDelta = this.maxHP - curHP;
		this.maxHP = _uData.hp + m.baseHpAdd;
		this.curHP =  Math.Max(1, this.maxHP - maxHpDelta );


		if(_aliveBuildings.Count > 0){
			int bCount = _aliveBuildings.Count;
			// Adding 1 makes the shares cover maxHP despite integer division, and the last
			// building takes the remainder: maxHP 100 over 3 buildings gives 34, 34, 32. The damage
			// taken stays: curHP is shared the same way, so the buildings together hold curHP.
			int bHp = this.maxHP/bCount + 1;
			int bTotalHp = this.maxHP;
			int bCurHp = this.curHP/bCount + 1;
			int bTotalCurHp = this.curHP;

			for(int i = 0, cnt = _aliveBuildings.Count; i < cnt; i++){
				_aliveBuildings[i].init(Math.Min(bHp, bTotalHp), 0, this);
				_aliveBuildings[i].damageable.healHp(Math.Min(bCurHp, bTotalCurHp) - Math.Min(bHp, bTotalHp));
				bTotalHp -= bHp;
				bTotalCurHp -= bCurHp;
			}
			baseShield.setVisible(false, true);

		}

		_hpRestoreAmount = m.baseHpRestoreAmount;
		_hpRestoreTime = m.baseHpRestoreSpeed;
	}

	void _updateValues(Game.Modifiers m, bool increased){
		this.maxEnergy = _uData.energy + m.energyAdd;
		// A raise refills energy to the new maximum; a lowering only clamps it.
		this.curEnergy = increased ? this.maxEnergy : Mathf.Min(curEnergy, maxEnergy);

		if(onEnergyChanged != null)
			onEnergyChanged(curEnergy);

		_energyRestoreTime = m.energyRestoreSpeed;
		_energyRestoreAmount = m.energyRestoreAmount;
		_energyRestoreTimeA = m.energyRestoreSpeedA;
		_energyRestoreAmountA = m.energyRestoreAmountA;
	}

	public void kill(){
		Debug.Log("EVENT_LEVEL_FAILED");
		baseShield.setVisible(false, true);
		GlobalCtx.S.g_playerWin = false;

		// Emptying both lists leaves HP restore nothing to heal or revive after defeat.
		_aliveBuildings.Clear();
		_deadBuildings.Clear();

		GameWorld.S.doOnLevelEnded(false);
	}



	void OnDestroy(){
		S = null;
	}
	
	// Update is called once per frame
	void Update () {
		// Re-read each frame, so the HP restore period follows the modifiers even between their
		// events.
		_hpRestoreTime = GameWorld.S.modifiers.baseHpRestoreSpeed;
		var dt = ttCore.GameTime.deltaTime;

		if(_invulnerableTimer > 0){
			_invulnerableTimer -= dt;
			// The shield is hidden on the frame the timer crosses below zero.
			if(_invulnerableTimer < 0){
				baseShield.setVisible(false, true);
			}
		}

		if(curEnergy < maxEnergy && _energyRestoreTime > 0){
			_energyRestoreTimer += dt;
			if(_energyRestoreTimer > _energyRestoreTime){
				// Whole periods are paid at once and the remainder kept: period 2 and timer 5 give
				// mult 2 and leave 1. The amount is multiplied before truncation, so 2 periods of
				// 0.6 add 1.
				int mult = (int)(_energyRestoreTimer/_energyRestoreTime);
				_energyRestoreTimer = _energyRestoreTimer % _energyRestoreTime;

				if(mult > 0){
					this.curEnergy = Math.Min(curEnergy + (int)(mult * _energyRestoreAmount), maxEnergy);

					if(onEnergyChanged != null)
						onEnergyChanged(curEnergy);
				}
			}
		}

		if(curEnergy < maxEnergy && _energyRestoreTimeA > 0){
			_energyRestoreTimerA += dt;
			if(_energyRestoreTimerA > _energyRestoreTimeA){
				int mult = (int)(_energyRestoreTimerA/_energyRestoreTimeA);
				_energyRestoreTimerA = _energyRestoreTimerA % _energyRestoreTimeA;

				if(mult > 0){
					this.curEnergy = Math.Min(curEnergy + (int)(mult * _energyRestoreAmountA), maxEnergy);

					if(onEnergyChanged != null)
						onEnergyChanged(curEnergy);
				}
			}
		}

		if(curHP < maxHP && _hpRestoreTime > 0){
			_hpRestoreTimer += dt;
			if(_hpRestoreTimer > _hpRestoreTime){
				int mult = (int)(_hpRestoreTimer/_hpRestoreTime);
				_hpRestoreTimer = _hpRestoreTimer % _hpRestoreTime;

				if(mult > 0){
					// delta becomes the HP actually gained after the cap, which now has to be put
					// into buildings.
					int delta = curHP;
					this.curHP = Math.Min(curHP + (int)(mult * _hpRestoreAmount), maxHP);
					delta = curHP-delta;


					// Each pass heals every damaged alive building by 1 and lowers the damage
					// statistic, until delta is spent or no building has room left; needMore tells
					// whether another pass can heal anything. alive is read before the revivals
					// below.
					int alive = _aliveBuildings.Count;
					while(delta > 0){
						bool needMore = false;
						for(int i = 0; i < alive; i++){
							var b = _aliveBuildings[i];
							var dm = b.damageable;
							if(dm.curHp < dm.maxHp){
								dm.healHp(1);
								delta--;
								GlobalCtx.S.g_baseTotalDamage--;
								if(delta == 0)
									break;

								if(dm.curHp < dm.maxHp)
									needMore = true;
							}
						}

						if(delta == 0 || !needMore)
							break;
					}


					// Leftover HP revives the most recently dead buildings first, each healed by
					// up to its maxHp and moved back to the alive list.
					while(delta > 0 && _deadBuildings.Count > 0){
						var b = _deadBuildings[_deadBuildings.Count -1];
						var dm = b.damageable;
						b.gameObject.SetActive(true);
						_deadBuildings.Remove(b);
						_aliveBuildings.Add(b);
						int healed = Math.Min(delta, dm.maxHp);
						dm.healHp(healed);
						delta -= healed;
						GlobalCtx.S.g_baseTotalDamage -= healed;
					}



					// HP that no building could hold is taken back, so curHP matches what the
					// buildings hold.
					if(delta > 0)
						curHP -= delta;
				}
			}
		}
	}



	public bool isInvulnerable(){
		return _invulnerableTimer > 0;
	}

	public void setInvulnerable(float time){
		_invulnerableTimer = time;
		baseShield.setVisible(true, true);
	}

	//return false if ignore 
	public bool onBuildingDamage(int damage){
		if(GameManager.battleProfile.IsChildMode){
			return false;
		}

		if(isInvulnerable())
			return false;

		// Damage is clamped to the remaining HP so the statistic never counts overkill, and
		// reaching 0 ends the level through kill. True is returned even when HP is already 0.
		if(curHP > 0){
			damage = Math.Min(damage, curHP);
			curHP -= damage;
			GlobalCtx.S.g_baseTotalDamage += damage;

			if(curHP <= 0)
				kill();
		}

		return true;
	}

	public void onBuildingDead(BaseBuilding b, bool canResurrect){
		// Buildings that cannot be revived are dropped from both lists.
		_aliveBuildings.Remove(b);
		if(canResurrect)
			_deadBuildings.Add(b);
	}

	public void spentEnergy(int amount){
		Debug.Log (this.curEnergy+"/"+this.maxEnergy +" spent="+amount);
		if(curEnergy > 0 && amount > 0){
			// Leaving full energy restarts the restore period from this spend. With no energy left
			// or a non-positive amount nothing changes.
			if(this.curEnergy == this.maxEnergy)
				_energyRestoreTimer = 0;
			
			this.curEnergy = Math.Max(curEnergy - amount, 0);

			if(onEnergyChanged != null)
				onEnergyChanged(curEnergy);
		}
	}

	public void restoreEnergy(){
		if(!GameManager.battleProfile.IsChildMode){
			GameManager.AnalitycsEvent("EnergyRestore", "level", GameManager.menuProfile.getCurrentLevel());
		}

		// The paid refill adds the static base amount, capped at maxEnergy.
		this.curEnergy = Math.Min(curEnergy + _staticData.energyRestoreAmount, maxEnergy);

		if(this.curEnergy == this.maxEnergy)
			_energyRestoreTimer = 0;
		if(onEnergyChanged != null)
			onEnergyChanged(curEnergy);
	}

	public int energyRestoreCost{
		get{ return _staticData.energyRestoreCost; }
	}

	public GameData.BaseData staticData{
		get{ return _staticData; }
	}
	public List<BaseBuilding> aliveBuildings{
		get{return _aliveBuildings;}
	}
}
