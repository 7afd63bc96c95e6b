/*
 * Defines the timed commands that make up a level's wave list. The base class counts down a start
 * timer and asks canStart. It then calls onStart once and calls doWork on each update until doWork
 * reports finished, at which point it calls onStop; instantFinish jumps straight to finished. An
 * enemy wave turns a power budget into a count of one randomly picked enemy type and lays out
 * spawn points from a named pattern. It releases each point once the wave's spawn position passes
 * that point's x, within the visible-enemy cap. Message and tutorial commands show their content
 * on the HUD when started and finish in the same update.
 */
using System;
using UnityEngine;

namespace Level {

  abstract class WaveCommand
  {
    float _startTimer;
    bool _isStarted;
    bool _isFinished;

    public WaveCommand(float startTime)
    {
      _startTimer = startTime;
    }

    protected abstract void onStart(CommandCtx ctx);
    protected abstract void onStop(CommandCtx ctx);
    public abstract int getEnemySpawnCount();
    public abstract int getEnemyLeftCount();

    protected abstract bool canStart(CommandCtx ctx);
    protected abstract bool doWork(float dt, CommandCtx ctx);
    protected abstract void onInstantFinish(CommandCtx ctx);

    /// <summary>
    /// Returns true once finished, and on every later call. The timer counts down only before
    /// start. The call that starts a command also runs its first doWork, so a command can start and
    /// finish in one update. For example, a timer of 0.5 with dt 0.3 gives 0.2, then -0.1, and the
    /// command starts on the second call.
    /// </summary>
    public bool update(float dt, CommandCtx ctx)
    {
      if (_isFinished)
        return true;
      else if (!_isStarted)
      {
        if (_startTimer > 0.0f)
          _startTimer -= dt;
        if (_startTimer > 0)
          return false;
        else if (!canStart(ctx))
          return false;
        else
        {
          _isStarted = true;
          onStart(ctx);
        }
      }
      _isFinished = doWork(dt, ctx);
      if (_isFinished)
        onStop(ctx);
      return _isFinished;
    }
    /// <summary>
    /// LevelPlayer uses this to cancel a timeline shift while any command is running.
    /// </summary>
    public bool inProgress() { return _isStarted && !_isFinished; }
    public float getStartTimer() { return _startTimer; }
    public bool isFinished() { return _isFinished; }
    public void setStartTimer(float f) { _startTimer = f; }

    /// <summary>
    /// Does not call onStop. It zeroes the timer and marks the command finished whether or not it
    /// had started.
    /// </summary>
    public void instantFinish(CommandCtx ctx)
    {
      onInstantFinish(ctx);
      _startTimer = 0.0f;
      _isFinished = true;
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to Log are compiled away unless UNITY_EDITOR is
    /// defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    protected static void Log(string message)
    {
    }
  }

  class CmdEnemyWave : WaveCommand
  {
    /// <summary>
    /// Spawn slots already used are overwritten with this value and detected by Vector3 equality.
    /// </summary>
    readonly static Vector3 EMPTY_POS = new Vector3(0, UInt16.MaxValue, 0);
    GameData.DataRef _unit;
    int _maxCount;
    int _count;
    int _power;
    GameData.EnemyData _enemy;
    Vector3[] _spawnOrder;
    float _spawnPosition;

    public CmdEnemyWave(GameData.WaveData info, CommandCtx ctx) : base(info.time)
    {
      // Rounds to the nearest integer; for example, power 10 with powerMult 1.25 gives
      // (int)(12.5+0.5) = 13.
      _power = (int)(info.power * ctx.powerMult + 0.5f);

      // pick enemy
      if (info.randomEnemies != null && info.randomEnemies.Length > 0)
      {
        string enemyName = info.randomEnemies.randomItem();
        _unit = new GameData.DataRef(enemyName, GameData.DataType.Enemy);
        _enemy = _unit.get<GameData.EnemyData>();

        // calc count
        if (_enemy.spawnPower > 0)
        {
          // Integer division, so leftover power is dropped; for example, power 13 and spawnPower 4
          // give 3 enemies. With no random enemy list, _enemy stays null and both counts stay 0.
          _maxCount = _count = _power / _enemy.spawnPower;
          // fixedPlace is treated as a percent and scaled to 0..1. A negative value makes
          // getSpawnPlaces pick a random placement.
          _spawnOrder = getSpawnPlaces(_maxCount, 0.01f * info.fixedPlace, info.pattern, _enemy, ctx);
        }
        else
          _maxCount = _count = 0;
      }
    }

    public GameData.EnemyData enemy { get { return _enemy; } }

    static public Vector3[] getSpawnPlaces(int count, float positionK, string pattern, GameData.EnemyData data, CommandCtx ctx)
    {
      if (count <= 0)
        return null;

      // create pattern
      GameData.SpawnPatternType type = (GameData.SpawnPatternType)System.Enum.Parse(typeof(GameData.SpawnPatternType), pattern);
      // pattern must match a SpawnPatternType name, or Enum.Parse throws. The enum's integer value
      // indexes the pattern table.
      GameData.SpawnPattern spawnPattern = GameData.Data.patterns[(int)type];

      Vector3[] places = new Vector3[count];
      Bounds movingArea = GameWorld.S.enemyMovingArea;
      float shiftX = 0;
      int index = 0;
      // The box starts at the first point instead of using default bounds, so the origin is not
      // pulled into the layout's extent.
      Bounds bb = new Bounds();
      bool bFirst = true;
      // Repeats the pattern along x, offsetting each copy by the pattern width plus
      // patternDistance, until count points exist. For example, a 4-point pattern with count 10
      // gives copies of 4, 4 and 2 points.
      while (count > 0)
      {
        int n = Math.Min(count, spawnPattern.positions.Length);
        for (int i = 0; i < n; i++)
        {
          Vector3 pt = spawnPattern.positions[i];
          pt.x += shiftX;
          places[index] = pt;
          if (bFirst)
            { bb.center = pt; bFirst = false; }
          else
            bb.Encapsulate(pt);
          index++;
        }
        count -= n;
        shiftX += spawnPattern.bounds.size.x + Core.GameConstants.patternDistance;
      }

      // shift
      if (positionK < 0)
        positionK = ctx.getRandSpawnK();
      // Slides the layout along z. dZ is the spare depth, positionK takes a fraction of it, and
      // bbShiftZ first aligns the layout's min z with the area's min z. For example, area z
      // -10..10, layout z 0..4 and K 0.5 give 16*0.5 + (-10) = -2, so the layout lands at z -2..2.
      // A layout deeper than the area is not shifted.
      float dZ = movingArea.size.z - bb.size.z;
      float shiftZ = 0;
      if (dZ > 0)
      {
        dZ *= positionK;
        float bbShiftZ = movingArea.min.z - bb.min.z;
        shiftZ = dZ + bbShiftZ;
      }
      for (int i = 0, end = places.Length; i < end; i++)
        places[i].z += shiftZ;
      return places;
    }

    // ***** WaveCommand implementation *****

    protected override void onStart(CommandCtx ctx)
    {
      _spawnPosition = 0;
    }
    protected override void onStop(CommandCtx ctx)
    {
    }
    protected override bool canStart(CommandCtx ctx)
    {
      return true;
    }

    protected override bool doWork(float dt, CommandCtx ctx)
    {
      // check visible constraint
      if (ctx.maxVisibleEnemies > 0 && GlobalCtx.S.g_enemyCount >= ctx.maxVisibleEnemies)
        return false;
      else if (_spawnOrder == null)
        return true;

      // A slot is released once its pattern x is at or below this position, so x works as a delay
      // in distance units. For example, at speed 2, x=3 is reached after 1.5 s.
      _spawnPosition += dt * _enemy.speed;

      // Counts slots already spent plus slots spent in this pass. The wave finishes when this
      // equals _maxCount. Hitting the visible cap returns false and leaves the remaining slots for
      // a later update.
      int spawnedCount = 0;
      for (int i = 0, iEnd = _spawnOrder.Length; i < iEnd; i++)
      {
        // check visible constraint
        if (ctx.maxVisibleEnemies > 0 && GlobalCtx.S.g_enemyCount >= ctx.maxVisibleEnemies)
          return false;

        Vector3 pt = _spawnOrder[i];
        if (pt == EMPTY_POS)
          spawnedCount++;
        else if (pt.x <= _spawnPosition)
        {
          // spawn
          if (spawnEnemy(ctx, _unit, pt) == null)
            return false;
          _spawnOrder[i] = EMPTY_POS;
          _count--;
          spawnedCount++;
        }
      }
      return spawnedCount == _maxCount;
    }
    public static Enemy spawnEnemy(CommandCtx ctx, GameData.DataRef enemyType, Vector3 pt)
    {
      // check visible constraint
      if (ctx.maxVisibleEnemies > 0 && GlobalCtx.S.g_enemyCount >= ctx.maxVisibleEnemies)
        return null;

      GameData.EnemyData enemy = enemyType.get<GameData.EnemyData>();
      // Takes a pooled object under the same "enemy/" key that LevelPlayer reserved.
      GameObject go = GameWorld.S.pool.lockObj("enemy/" + enemy.prefab);
      go.transform.parent = GameWorld.S.enemies.transform;
      Enemy ownEnemy = go.GetComponent<Enemy>();
      // Every enemy appears at the world's fixed spawn x, slightly above the ground; only the
      // slot's z is used.
      ownEnemy.beginAction(new Vector3(GameWorld.S.enemySpawnX, 0.1f, pt.z), enemy);
      return ownEnemy;
    }
    public override int getEnemySpawnCount()
    {
      return _maxCount;
    }
    public override int getEnemyLeftCount()
    {
      return _count;
    }

    protected override void onInstantFinish(CommandCtx ctx)
    {
      if (_spawnOrder == null)
        return;

      // spawn
      for (int i = 0; i < _spawnOrder.Length; i++)
      {
        // Each enemy left, and only those, is spawned and given a negative damage value at once.
        if (_spawnOrder[i] == EMPTY_POS)
          continue;
        // spawnEnemy reads only z, which is 0 for this point. The slot is spent and the count
        // drops even if the cap made the spawn return null.
        Enemy enemy = spawnEnemy(ctx, _unit, new Vector2((int)_spawnPosition, 0));
        if (enemy != null)
          enemy.damageable.onDamage(-1, GameData.DamageType.None);
        _spawnOrder[i] = EMPTY_POS;
        _count--;
      }
    }
  }

  class CmdShowMessage : WaveCommand
  {
    float _delay;
    string _message;
    public CmdShowMessage(GameData.MessageData info, CommandCtx ctx) : base(info.time)
    {
      _delay = info.delay;
      _message = info.message;
    }

    protected override void onStart(CommandCtx ctx)
    {
      ctx.hud.showMessage(_message, _delay);
    }
    protected override void onStop(CommandCtx ctx)
    {
    }
    protected override bool canStart(CommandCtx ctx)
    {
      return true;
    }

    /// <summary>
    /// Finishes in the same update that starts it. LevelPlayer's idle check looks at the message's
    /// visibility on the HUD, not at this command.
    /// </summary>
    protected override bool doWork(float dt, CommandCtx ctx)
    {
      return true;
    }
    public override int getEnemySpawnCount()
    {
      return 0;
    }
    public override int getEnemyLeftCount()
    {
      return 0;
    }

    protected override void onInstantFinish(CommandCtx ctx)
    {
    }
  }

  class CmdShowTutorial : WaveCommand
  {
    string _message;
    string _image;
    public CmdShowTutorial(GameData.TutorialData info, CommandCtx ctx) : base(info.time)
    {
      _image = info.image;
      _message = info.message;
    }

    protected override void onStart(CommandCtx ctx)
    {
      // Shown on start like a message. LevelPlayer creates these only when the difficulty enables
      // tutorials.
      ctx.hud.showTutorial(_message, _image);
    }
    protected override void onStop(CommandCtx ctx)
    {
    }
    protected override bool canStart(CommandCtx ctx)
    {
      return true;
    }

    protected override bool doWork(float dt, CommandCtx ctx)
    {
      return true;
    }
    public override int getEnemySpawnCount()
    {
      return 0;
    }
    public override int getEnemyLeftCount()
    {
      return 0;
    }

    protected override void onInstantFinish(CommandCtx ctx)
    {
    }
  }
}
