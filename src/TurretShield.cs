/*
 * Runs a turret's regenerating shield that absorbs all damage: its energy drops on hits, refills
 * in steps after a quiet period, and its Z scale shrinks with it, hiding at zero. Limits come from
 * the upgraded data plus the world modifiers and are recomputed whenever the shield modifiers
 * change.
 */
using UnityEngine;

using ttCore;

public class TurretShield : MonoBehaviour, IDamageable{
	public GameObject damageFX;

	int _energy;
	int _maxEnergy;
	int _restoreHp;
	float _restoreTime;
	float _restoreTimer;
	GameData.Upgrades.UpgradedData uData;

	float _minScale;
	float _maxScale;
	public float minSize = 0.1f;


	GameData.TurretShieldData _data;

	
	
	public void init(GameData.TurretShieldData data) {
		_data = data;
		this.uData = GameManager.battleProfile.getUpgradedData(_data);

		GameWorld.S.modifiers.onShieldChanged -= _updateValues;
		// Removing first keeps a repeated init from subscribing twice.
		GameWorld.S.modifiers.onShieldChanged += _updateValues;
		_updateValues(GameWorld.S.modifiers, true);

		//take initial value from modifiers
		_energy = this._maxEnergy;
	}

	void _updateValues(Game.Modifiers m, bool increased){
		_maxEnergy = uData.shieldHp + m.turretShieldHp;
		_restoreTime = Mathf.Max(0.01f, uData.duration + m.turretShieldSpeed);
		// A step restores at least a third of the maximum: max 90 and healHp 10 give 30 per step.
		// The 0.01 floor above keeps the Update loop finite.
		_restoreHp = (int)Mathf.Max(uData.healHp + m.turretShieldAmount, _maxEnergy/3);
		_energy = increased ? this._maxEnergy : Mathf.Min(_energy, _maxEnergy);
		_restoreTimer = Mathf.Min(_restoreTimer, _restoreTime);

		_maxScale = _data.shieldSize + m.turretShieldSize;
		_minScale = Mathf.Min(_maxScale, minSize);

		_updateShieldSize();
	}

	void OnDestroy() {
		if (GameWorld.S != null)
			GameWorld.S.modifiers.onShieldChanged -= _updateValues;
	}

	public GameObject getOnDamageFX () {
		return damageFX;
	}

	// Update is called once per frame
	void Update () {
			if(_energy < _maxEnergy){
			var dt = GameTime.deltaTime;
			_restoreTimer += dt;
			while(_restoreTimer >= _restoreTime){
				_restoreTimer -= _restoreTime;
				_energy = Mathf.Clamp(_energy + _restoreHp, 0, _maxEnergy);
				_updateShieldSize();

				if(_energy == _maxEnergy){
					_restoreTimer = 0;
					break;
				}
			}
		}
	}


	void _updateShieldSize(){
		if(_energy == 0){
			this.setVisible(false, true);
		}else{
			this.setVisible(true, true);

			// Energy 0 takes the branch above, so a maximum of 0 never reaches this division.
			float t = Mathf.Clamp01(((float)_energy)/((float)_maxEnergy));
			float size = Mathf.Lerp(_minScale, _maxScale, t);

			transform.localScale = new Vector3( 1, 1, size);
		}
	}
	
	public int onDamage(int amount, GameData.DamageType weaponType = GameData.DamageType.None){
		_energy = Mathf.Clamp(_energy - amount, 0, _maxEnergy);
		_updateShieldSize();

		// Each hit restarts the full wait before the next restore step.
		_restoreTimer = 0;

		return 0;
	}
}
