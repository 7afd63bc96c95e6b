/*
 * Keeps hit points and armor for a game object and turns incoming damage into HP loss. onDamage
 * runs an optional hit gate, an enemy resistance for the weapon type, flat armor and then the
 * ModifyDamage event, reports through OnDamage and calls kill once HP reaches zero. kill lets
 * OnLifeEnded cancel the Destroy. setupHp must run before damage arrives; it also resets the wound
 * timers that Update counts down.
 */
using System;
using UnityEngine;

public class DamageableObject: MonoBehaviour, IDamageable {
  public event Func<int,int> ModifyDamage;
  public GameObject onDamageFX;
  public Func<DamageableObject,bool> OnCanHit;
  public Action<DamageableObject, int> OnDamage;
  public Func<DamageableObject,bool> OnLifeEnded;

  private int _hp;
  private int _maxHp;
  private int _armor;

  public int curHp {
    get {
      return _hp;
    }
  }
  public int maxHp {
    get {
      return _maxHp;
    }
  }
  public GameObject getOnDamageFX() {
    return onDamageFX;
  }
  public void setupHp(int maxHp, int armor) {
    _hp = maxHp;
    _maxHp = maxHp;
    _armor = armor;
    _woundTimer = 0f;
    _woundHitTimer = 0f;
  }
  public void healHp(int amount) {
    _hp = Math.Min(_hp + amount, _maxHp);
  }

  private float _woundTimer = 0f;
  private float _woundHitTimer = 0f;

  void Update(){
    float dt = ttCore.GameTime.deltaTime;
    if (_woundTimer > 0) {
      _woundTimer -= dt;
    }
    if (_woundHitTimer > 0) {
      _woundHitTimer -= dt;
    }
  }

  public int onDamage(int damage, GameData.DamageType weaponType = GameData.DamageType.None){
    if (_hp <= 0 || (OnCanHit != null && !OnCanHit(this)) || damage == 0) {
      // A dead target, a hit refused by OnCanHit or zero damage hands the whole amount back as
      // leftover.
      return damage;
    }
    if (weaponType != GameData.DamageType.None) {
      Enemy enemy = GetComponent<Enemy>();
      if (enemy != null) {
        GameData.EnemyData enemyData = enemy.data;
        int k = 0, c = enemyData.resistance.Length;
        for (; k < c; k++) {
          var resData = enemyData.resistance[k];
          if (resData.resistance == weaponType) {
            // Only the first matching resistance entry applies, using integer math: 40 damage at
            // 25 percent gives 40 - 10 = 30, never below zero.
            damage = Math.Max(0, damage - (damage * resData.percent) / 100);
            break;
          }
        }
      }
    }
    // dmgOut becomes the part of the hit that goes beyond the remaining HP. With hp 5, armor 2 and
    // damage 10, damage is 8 and capped to 5, and dmgOut is 8 - 5 = 3.
    int dmgOut = damage;
    if (damage >= 0) {
      damage -= _armor;
      dmgOut -= _armor;
      if (damage <= 0) {
        // When armor absorbs the whole hit, it still removes 1 HP (HP is known to be positive
        // here) and leaves nothing over.
        damage = Math.Min(1, _hp);
        dmgOut = 0;
      } else {
        damage = Math.Min(damage, _hp);
        dmgOut -= damage;
      }
    } else {
      // Negative damage takes all remaining HP at once.
      damage = _hp;
      dmgOut -= damage;
    }
    if (dmgOut < 0) {
      dmgOut = 0;
    }
    if (ModifyDamage != null) {
      damage = ModifyDamage(damage);
    }
    _hp -= damage;
    if (OnDamage != null) {
      OnDamage(this, damage);
    }
    if (_hp <= 0) {
      kill ();
    }
    return dmgOut;
  }

  public void kill(){
    _hp = 0;
    // A true result from OnLifeEnded means the handler took over cleanup, so the object is not
    // destroyed.
    bool isCanceled = OnLifeEnded != null && OnLifeEnded(this);
    if (!isCanceled) { 
      Destroy(gameObject);
    }
  }

  public void spawnExplosion(GameObject prefab, float scale) {
    GameWorld.S.spawnExplosion( prefab, transform.position, scale);
  }
}
