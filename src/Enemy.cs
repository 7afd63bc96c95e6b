/*
 * Pooled enemy unit. beginAction activates it, tints its meshes, builds one Game.Weapon per weapon
 * entry and sets difficulty-scaled HP before binding an AI controller. Unless the turret is built
 * in, each weapon's pooled ChildTurret view is attached at a named WeaponRef point. Each frame
 * Update counts down the child-mode lifetime, stun and slow, then runs weapons, the controller and
 * the speed and angle envelopes to move the unit inside the world bounds. The AI steers it through
 * the speed, heading, targeting and shooting methods. Death goes through DamageableObject.kill
 * into _onLifeEnded, which pays silver, spawns explosions and returns the object to the pool.
 */
using AI;
using GameData;
using Sfx.Landscape;
using System;
using System.Collections.Generic;
using System.Linq;
using ttCore;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// _initializeView reads DamageableObject with GetComponent, and all HP handling goes through it.
/// </summary>
[RequireComponent(typeof(DamageableObject))]
public class Enemy: MonoBehaviour, IPoolObject, IAIObject, IBarItem {
  public GameObject explosionPrefab;
  public ExplosionCrater explosionCraterPrefab;
  public bool builtinTurret = false;
  public float explosionScale = 1;
  public float explosionCraterScale = 5f;

  Quaternion _moveRotation;
  GameData.EnemyData _data;
  private List<ChildTurret> _turrets = new List<ChildTurret>();
  private ttCore.EnvelopeF _speed = new ttCore.EnvelopeF();
  private ttCore.EnvelopeAngle _angle = new ttCore.EnvelopeAngle();
  WeaponRef[] _refPoints;
  bool _moveEnabled = true;
  Game.Weapon[] _weapons;
  TrailInfo[] _trails;
  /// <summary>
  /// Stun and slow remaining times count down in Update; while slowed, speed is divided by
  /// _slowDiv, treated as at least 1.
  /// </summary>
  float _stunDuration;
  float _slowDuration;
  float _slowDiv;
  /// <summary>
  /// A negative value means no lifetime limit; child mode sets it in beginAction and may shorten it
  /// in enableMove.
  /// </summary>
  float autodestroyTimer = -1;

  struct TrailInfo {
    public TrailRef refPoint;
    public TrailData trail;
  }

  AIController _controller;
  /// <summary>
  /// Update does nothing while this is false; only beginAction sets it true.
  /// </summary>
  bool _isAlive;
  /// <summary>
  /// Guards the one-time caching and event subscription, so a reused pooled object does not
  /// subscribe its handlers twice.
  /// </summary>
  bool _isInit;
  DamageableObject _damageable;
  MeshRenderer[] _meshes;
  GameObject _stunEffect;

  LostPolygon.SwiftShadows.SwiftShadow _shadow;
  public MeshRenderer bodyRenderer;

  public GameData.EnemyData data {
    get {
      return _data;
    }
  }
  public DamageableObject damageable {
    get {
      return _damageable;
    }
  }

  public void beginAction (Vector3 position, GameData.EnemyData staticData) {
    gameObject.SetActive(true);
    // Must come before the mesh tint and the turret lookup, which use the cached renderers and ref
    // points.
    _initializeView();
    _data = staticData;
    Color armorColor = GlobalPrefabs.S.getEnemyColor(_data.color);
    Color turretColor = armorColor;
    // The body gets 80 percent of the palette color while turrets keep the full color; a red
    // channel of 1.0 becomes 0.8.
    armorColor.r *= 0.8f;
    armorColor.g *= 0.8f;
    armorColor.b *= 0.8f;
    setMeshColor(_meshes, armorColor);
    int weaponsCount = _data.weapons.Length;
    _weapons = new Game.Weapon[weaponsCount];
    _turrets.Clear();
    for (int i = 0; i < weaponsCount; i++) {
      GameData.WeaponData wData = _data.weapons[i];
      ChildTurret cTurret = null;
      if (builtinTurret) {
        // With a built-in turret every weapon shares the enemy's own ChildTurret component.
        cTurret = gameObject.GetExistingComponent<ChildTurret>(); 
      } else {
        // A weapon with an empty ref point gets a null turret entry, which onBeforeUnlock skips.
        if (wData.refPoint.Length > 0) {
          // Matches the WeaponRef child by GameObject name.
          WeaponRef reference = _refPoints.FirstOrDefault(x => x.name == wData.refPoint);
          GameObject turretObj = GameWorld.S.pool.lockObj("turret/" + wData.view);
          cTurret = turretObj.GetExistingComponent<ChildTurret>();
          cTurret.setColor(turretColor);
          reference.transform.addChildResetPRS(turretObj);
        }
      }
      _turrets.Add(cTurret);
      _weapons[i] = Game.Weapon.createWeapon(cTurret, wData, wData.getData(), false);
    }
    var profile = GameManager.battleProfile;
    GameData.DifficultyData difficulty = profile.getDifficulty();
    // Values are scaled by difficulty and truncated: hp 100 with hpK 1.5 gives 150, armor 3 with
    // armorK 0.5 gives 1.
    _damageable.setupHp((int)(_data.hp * difficulty.hpK), (int)(_data.armor * difficulty.armorK));
    // Speed and angle are reset instantly so a reused object does not keep the previous unit's
    // motion.
    _angle.setDeg(0, 0);
    _speed.Set(0, 0);
    transform.localPosition = position;
    isEnteredEnemyMoveZone = false;
    setMoveDir(180, true);
    GameWorld.S.onEnemySpawn(this);
    // Runs after _weapons is rebuilt above, because it walks that array.
    targetToZero(true);
    _moveEnabled = true;
    _isAlive = true;
    _stunDuration = 0;
    _slowDuration = 0;
    _controller = AI.AIController.create(_data.aiController);
    _controller.bind(this);
    _bindTrails(true);
    if (GameManager.battleProfile.IsChildMode) {
      autodestroyTimer = GameData.Data.childMode.maxAliveTime;
    }
  }

  /// <summary>
  /// Registers each TrailRef with TrailsManager2 when needCreate is true and releases it otherwise.
  /// It does nothing before _initializeView has run or when no manager exists. It is called on
  /// spawn, kill, pool release and destroy.
  /// </summary>
  private void _bindTrails(bool needCreate){
    if (_trails == null) {
      return;
    }
    TrailsManager2 trailManager = TrailsManager2.S;
    if (trailManager){
      for(int i = 0; i < _trails.Length; i++){
        if(needCreate) {
          trailManager.AddTrail(_trails[i].refPoint);
        } else {
          trailManager.ReleaseTrail(_trails[i].refPoint);
        }
      }
    }
  }

  void _initializeView () {
    if (!_isInit) {
      _shadow = GetComponent<LostPolygon.SwiftShadows.SwiftShadow>();
      _refPoints = GetComponentsInChildren<WeaponRef>();
      _damageable = GetComponent<DamageableObject>();
      // Added once, so every damage event brings up this enemy's HP bar.
      _damageable.OnDamage += (DamageableObject d, int dmg) => {
        BarManager.S.showHpBar(this);
      };
      _damageable.OnLifeEnded += _onLifeEnded;
      _meshes = GetComponentsInChildren<MeshRenderer>();
      // An assigned body renderer is kept; otherwise the first MeshRenderer found on this object
      // or its children is used for visibility and the slow material.
      if (bodyRenderer == null) {
        bodyRenderer = GetComponentInChildren<MeshRenderer>();
      }
      TrailRef[] refPoints = GetComponentsInChildren<TrailRef>();
      int trailsCount = refPoints.Length;
      _trails = new TrailInfo[trailsCount];
      for(int i = 0; i < trailsCount; i++){
        _trails[i].refPoint = refPoints[i];
        _trails[i].trail = null;
      }
      _isInit = true;
    }
  }

  public bool IsRenderVisible() {
    return bodyRenderer.isVisible;
  }
 
  /// <summary>
  /// Each material gets the first of _TintColor, _AddColor or _Color it supports, and materials
  /// with none are left as they are. Reading Renderer.materials gives this renderer its own
  /// material instances, so the tint does not reach shared materials.
  /// </summary>
  public static void setMeshColor(MeshRenderer[] meshes, Color c) {
    int rndCount = meshes.Length;
    for (int i = 0; i < rndCount; i++) {
      MeshRenderer rnd = meshes[i];
      int matCount = rnd.materials.Length;
      for (int j = 0; j < matCount; j++) {
        Material mat = rnd.materials [j];
        if (mat.HasProperty ("_TintColor")) {
          mat.SetColor ("_TintColor", c);
        } else if (mat.HasProperty ("_AddColor")) {
          mat.SetColor ("_AddColor", c);
        } else if (mat.HasProperty ("_Color")) {
          mat.SetColor ("_Color", c);
        }
      }
    }
  }

  void Start () {
    _initializeView();
  }

  void OnDestroy () {
    _bindTrails(false);
    // BarManager can already be gone during scene teardown.
    if (BarManager.S != null) {
      BarManager.S.removeHpBar(this);
    }
  }

  /// <summary>
  /// Stays false until the unit's x first drops below the moving area's max x. Units spawned past
  /// that edge can therefore travel in before the right-side clamp starts to apply.
  /// </summary>
  bool isEnteredEnemyMoveZone = false;

  void Update () {
    if (!_isAlive) {
      return;
    }
    float dt = ttCore.GameTime.deltaTime;

    // The timer only runs while non-negative; reaching zero kills the unit and stops this frame.
    if (autodestroyTimer >= 0) {
      autodestroyTimer -= dt;
      if (autodestroyTimer <= 0) {
        autodestroyTimer = -1;
        kill ();
        return;
      }
    }

    // Выключаем, если срок действия оглушения истёк
    if (_stunDuration > 0) {
      _stunDuration -= dt;
      if (_stunDuration <= 0 && _stunEffect != null) {
        _stunEffect.freePoolObject();
        _stunEffect = null;
      }
    }
    if(_slowDuration > 0){
      _slowDuration -= dt;
    }
    // Once the slow has ended, any second material on the body is removed.
    if (_slowDuration <= 0 && bodyRenderer.materials.Length > 1) {
      SetSecondMaterial(null);
    }
    // A stunned unit neither fires, nor runs its controller, nor advances its speed and angle
    // envelopes.
    bool isStun = _stunDuration > 0;
    // Если нет удара, то стреляем далее
    if (!isStun) {
      for (int i = 0, count = _weapons.Length; i < count; i++) {
        Game.Weapon w = _weapons [i];
        if (w != null) {
          w.update (dt);
        }
      }
      if(_controller != null){
        _controller.control(dt);
      }
    }
    // Если не оглушён, то выполняем действия, заставляющие двигаться корабль
    if (!isStun) {
      _speed.TimePass(dt);
      _angle.timePass(dt);
      float curSpeed = _speed.Get();
      if (_slowDuration > 0) {
        // With speed 6 and slowDiv 3 the unit moves at 2; a divisor below 1 counts as 1, so a slow
        // never speeds the unit up.
        curSpeed /= Math.Max(_slowDiv, 1);
      }
      // Если поворачивает, то обновляем направление
      if(_angle.isChanging() || _angle.justFinished() ) {
        _updateDirection();
      }
      // Обновляем позицию
      Vector3 pos = transform.localPosition;
      // A built-in turret turns the whole object, so the move heading is kept in _moveRotation rather
      // than in the transform.
      pos += (!builtinTurret ? transform.right :  _moveRotation * Vector3.right) * curSpeed * dt;

      Bounds sizes = GameWorld.S.activeSize;
      // Leaving the active world bounds kills the unit instead of clamping it.
      if (!sizes.Contains(pos)) {
        Debug.Log("kill by out of border " + name);
        kill();
        return;
      }
      Bounds bounds = GameWorld.S.enemyMovingArea;

      // Unless the controller allows moving toward the base, x cannot pass the moving area's min
      // x.
      if (!_controller.canMoveToBase) {
        pos.x = Mathf.Max (bounds.min.x, pos.x);
      }

      float moveAreaMaxX = bounds.max.x;
      if (isEnteredEnemyMoveZone && pos.x >= moveAreaMaxX){
        pos.x = moveAreaMaxX;
      }

      // Depth is clamped every frame, whether or not the unit has entered the zone.
      pos.z = Mathf.Clamp (pos.z, bounds.min.z, bounds.max.z);
      transform.localPosition = pos;

      if (!isEnteredEnemyMoveZone) {
        isEnteredEnemyMoveZone = pos.x < moveAreaMaxX;
      }
    }
  }

  /// <summary>
  /// null removes the second material; a non-null material is added only when the body has a single
  /// material, so an existing overlay is not replaced.
  /// </summary>
  public void SetSecondMaterial(Material mat) {
    if (mat == null) {
      if (bodyRenderer.materials.Length < 2) {
        return;
      }
      bodyRenderer.materials = new Material[1] { bodyRenderer.materials[0] };
    } else {
      if (bodyRenderer.materials.Length >= 2) {
        return;
      }
      bodyRenderer.materials = new Material[2] { bodyRenderer.materials [0], mat };
    }
  }

  public void kill () {
    // DamageableObject.kill calls _onLifeEnded, which returns true, so the object goes back to the
    // pool instead of being destroyed.
    _damageable.kill();
    _bindTrails(false);
    BarManager.S.removeHpBar(this);
  }

  bool _onLifeEnded(DamageableObject obj){
    // Counts enemies still to spawn plus the others alive, excluding this one. With 0 to spawn and
    // a list count of 1 the result is 0, so this last kill triggers the end-game explosions.
    int enemiesLeft = GameWorld.S.levelPlayer.getEnemiesLeft() + (GameWorld.S.enemyList.Count - 1);
    if (enemiesLeft > 0) {
      if (explosionPrefab != null) {
        _damageable.spawnExplosion (explosionPrefab, explosionScale);
      }
      if (explosionCraterPrefab != null) {
        explosionCraterPrefab.spawnCrater(transform.position, explosionCraterScale);
      }
    } else {
      GameWorld.S.spawnEndGameExplosions(gameObject);
    }

    // The reward is 10 percent of spawnPower, truncated: a spawnPower of 25 pays 2.
    int silverPrize = (int)(0.10f * _data.spawnPower);
    GameManager.battleProfile.changeSilver(silverPrize);
    GlobalCtx.S.g_silverBonusAdd += silverPrize;
    if (_stunEffect != null) {
      _stunEffect.freePoolObject();
      _stunEffect = null;
    }
    GameWorld.S.doOnEnemyKilled(this);
    BarManager.S.removeHpBar(this);
    this.freePoolObject();
    // Returning true stops DamageableObject.kill from destroying the pooled object.
    return true;
  }

  public void onBeforeLock (){
    _isAlive = false;
  }
  /// <summary>
  /// Returns the attached turrets to the pool, except for built-in ones. Emitters tagged tail are
  /// detached and their emission stopped, so their particles are not switched off along with the
  /// enemy. The shadow is then unregistered and the object deactivated.
  /// </summary>
  public void onBeforeUnlock () {
    if (!builtinTurret) {
      for (int i = 0, count = _turrets.Count; i < count; i++) {
        // A weapon without a ref point has no turret.
        if (_turrets[i] != null)
          _turrets[i].kill ();
      }
    }
    _turrets.Clear();
    _controller = null;
    _isAlive = false;
    var emmiters = GetComponentsInChildren<ParticleSystem>(true);
    for (var i = 0; i < emmiters.Length; i++) {
      if (emmiters[i].CompareTag ("tail")) {
        emmiters [i].gameObject.transform.parent = null;
        var emission = emmiters[i].emission;
        emission.enabled = false;
      }
    }
    _bindTrails(false);
    if (_shadow != null) {
      _shadow.UnregisterShadow();
    }
    gameObject.SetActive(false);
  }
  void _updateDirection(){
    if (builtinTurret) {
      _moveRotation = Quaternion.AngleAxis(_angle.getDeg(), Vector3.up);
    } else {
      transform.localRotation = Quaternion.AngleAxis(_angle.getDeg(), Vector3.up);
    }
  }

  // AI-controller calls
  public void setSpeed (float speedK, bool instant) {
    // Ignored while movement is disabled. The target is speedK times the data speed, reached at
    // the acceleration rate or at once when instant: speedK 0.5 with speed 8 targets 4.
    if (!_moveEnabled) {
      return;
    }
    _speed.Set (speedK * _data.speed, instant ? 0 : _data.acceleration);
  }
  public void setMoveDir (float angleDeg, bool instant) {
    // An instant turn is applied to the transform right away instead of waiting for Update.
    _angle.setDeg (angleDeg, instant ? 0 : _data.turnSpeed);
    if (instant) {
      _updateDirection();
    }
  }
  public void setMoveDir (Vector3 dir, bool instant) {
    setMoveDir (dir.dirToAngleDegX0Z(), instant);
  }
  public void targetToPos (Vector3 target, bool instant) {
    for(int i = 0, count = _weapons.Length; i < count; i++) {
      _weapons [i].targetTo (target, instant);
    }
  }
  public void targetToZero (bool instant) {
    for(int i = 0, count = _weapons.Length; i < count; i++) {
      // A built-in turret aims at 180 degrees, the same heading the unit spawns with; separate
      // turrets are set to 0.
      _weapons[i].setDir(builtinTurret ? 180 : 0, instant);
    }
  }
  public void enableMove(bool e){
    _moveEnabled = e;
    if (!_moveEnabled && GameManager.battleProfile.IsChildMode) {
      // In child mode, stopping shortens the remaining lifetime to at most nearBaseAliveTime; a
      // timer at -1 stays -1.
      autodestroyTimer = Mathf.Min(autodestroyTimer, GameData.Data.childMode.nearBaseAliveTime);
    }
  }
  public bool isRotating(){
    return _angle.isChanging();
  }
  public bool isTargeting () {
    for (int i = 0, count = _weapons.Length; i < count; i++) {
      if (_weapons [i].isRotating ()) {
        return true;
      }
    }
    return false;
  }
  public float getX () {
    return transform.localPosition.x;
  }
  public float getZ () {
    return transform.localPosition.z;
  }
  public bool isMoveEnabled () {
    return _moveEnabled;
  }
  public bool isMoving() {
    return Mathf.Abs(_speed.Get()) > 0;
  }
  public Vector3 getPosition(){
    return transform.localPosition;
  }
  public float getSpeedK () {
    // Current speed as a fraction of data speed; a data speed of 0 returns 0 rather than dividing
    // by it.
    return _data.speed > 0 ? _speed.Get () / _data.speed : 0;
  }
  public void beginShoot () {
    for (int i = 0, count = _weapons.Length; i < count; i++) {
      Game.Weapon w = _weapons [i];
      if (w != null) {
        w.beginShoot ();
      }
    }
  }
  public bool tryShoot () {
    bool result = false;
    for (int i = 0, count = _weapons.Length; i < count; i++) {
      Game.Weapon w = _weapons [i];
      if (w != null) {
        // The non-short-circuit |= lets every weapon try to fire; the result is true if any weapon
        // fired.
        result |= w.tryShoot ();
      }
    }
    return result;
  }
  public void endShoot () {
    for (int i = 0, count = _weapons.Length; i < count; i++) {
      Game.Weapon w = _weapons [i];
      if (w != null) {
        w.endShoot ();
      }
    }
  }
  public bool canShoot () {
    for (int i = 0, count = _weapons.Length; i < count; i++) {
      Game.Weapon w = _weapons [i];
      if (w != null && w.canShoot ()) {
        return true;
      }
    }
    return false;
  }
  public bool isAlive () {
    return _isAlive;
  }

  public GameData.LayerType getWeaponLayer () {
    return GameData.LayerType.None;
  }

  public void applyStun (float duration) {
    // A non-positive duration is ignored; otherwise the new duration replaces the remaining time
    // instead of adding to it.
    if (duration <= 0) {
      return;
    }
    _stunDuration = duration;
    // One stun effect is spawned per stun period, at twice its scale, and reused while the stun is
    // refreshed; Update frees it when the stun runs out.
    if (_stunEffect == null) {
      GameObject fx = GlobalPrefabs.S.stunFX.enemyStunFX;
      _stunEffect = GameWorld.S.spawnEffect (fx, true);
      _stunEffect.transform.position = transform.position;
      _stunEffect.transform.localScale *= 2;
      _stunEffect.SetActive(true);
    }
  }

  public bool applySlow(float slowDuration, float slowDiv) {
    // Боссы не поддаются замедлению
    if (_data.isBoss) {
      return false;
    }
    // Replaces any running slow; the return value tells the caller whether the slow took effect.
    _slowDuration = slowDuration;
    _slowDiv = slowDiv;
    return true;
  }

  public float getBarProgress() {
    // Fraction for the HP bar: 30 of 120 HP gives 0.25.
    return (float)damageable.curHp / (float)damageable.maxHp;
  }
  public Vector3 getBarPosition() {
    return transform.position;
  }
}
