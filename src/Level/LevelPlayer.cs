/*
 * Drives one level's timeline of wave commands. create reads the level's serialized data, scales
 * wave power by difficulty, builds one command per wave entry and reserves pooled enemies, turrets
 * and bullets sized from those waves. play attaches the HUD and starts the clock. Each update
 * advances every command. Once any command has finished, idle stretches with no enemies and no
 * visible message fast-forward the timeline to the next pending wave. When every command is
 * finished and no enemies remain, the player marks a win and raises the world's level-ended event.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using Core;
using ttSerialize;

namespace Level {
  class LevelPlayer
  {
    public LevelPlayer()
    {
      _commandCtx = new CommandCtx();
    }

    CommandCtx _commandCtx;
    /// <summary>
    /// Seconds of idle time, with no enemies and no message, needed before the timeline skips
    /// ahead.
    /// </summary>
    const float NO_ENEMY_MAX_TIME = 2;
    WaveCommand[] _waves;
    bool _inProgress;
    /// <summary>
    /// Set once the win is reported and not cleared in this class, so update stops for good after
    /// that.
    /// </summary>
    bool _isStopped;
    bool _canSkipTime;
    float _levelTime;
    float _noEnemyTime;
    GameData.LevelRewardData _reward;

    public IGameHUD HUD { get { return _commandCtx.hud; } }

    public float getLevelTime() { return _levelTime; }

    public void create(GameData.LevelDesc level)
    {
      GameData.LevelData data = loadLevel(level);
      _init(level, data);
    }

    public static GameData.LevelData loadLevel(GameData.LevelDesc level)
    {
      Debug.Log("*** Loading level '" + level.name + "' powerMult=" + level.powerMult);
      // load level

      ObjectReader reader = new ObjectReader(false);
      reader.register(new GameData.Serializer_Image());
      reader.register(new GameData.Serializer_Reference());
      reader.register(new GameData.Serializer_Sound());
      // Reads from data/levels/<name> with image, reference and sound serializers registered. The
      // cast expects the stored root object to be LevelData.
      return (GameData.LevelData)reader.read("data/levels/" + level.name);
    }
    void _init(GameData.LevelDesc level, GameData.LevelData data)
    {
      GameData.DifficultyData diff = GameManager.battleProfile.getDifficulty();
      // Clamped to at least 0.01; for example, powerMult 1.5 with spawnK 0.8 gives 1.2. It must be
      // set before the wave commands below are built, because each enemy wave scales its power by
      // it in its constructor.
      _commandCtx.powerMult = Mathf.Max(0.01f, level.powerMult * diff.spawnK);
      _commandCtx.maxVisibleEnemies = data.maxVisible;
      Debug.Log("*** Level '" + level.name + "' powerMult=" + _commandCtx.powerMult);

      _reward = data.reward;
      // create waves
      _waves = new WaveCommand[data.waves.Length];

      // These dictionaries sum, across all waves, how many pooled instances each enemy prefab,
      // turret view and bullet needs.
      Dictionary<string, int> sbEnemies = new Dictionary<string, int>();
      Dictionary<string, int> sbTurrets = new Dictionary<string, int>();
      Dictionary<string, int> sbBullets = new Dictionary<string, int>();
      for (int iw = 0; iw < data.waves.Length; iw++)
      {
        GameData.IWaveData d = data.waves[iw];
        if (d is GameData.WaveData)
        {
          // enemy
          CmdEnemyWave wave = new CmdEnemyWave((GameData.WaveData)d, _commandCtx);
          // A wave with no enemy list spawns nothing and needs no pools.
          if (wave.enemy == null)
          {
            _waves[iw] = wave;
            continue;
          }
          string prefab = wave.enemy.prefab;
          // Total planned spawns for this wave. Each weapon entry with a view adds this same count
          // to that turret's total.
          int count = wave.getEnemySpawnCount();
          if (!string.IsNullOrEmpty(prefab))
          {
            if (sbEnemies.ContainsKey(prefab))
              sbEnemies[prefab] += count;
            else
              sbEnemies.Add(prefab, count);
          }
          // turret/bullet
          foreach (GameData.WeaponData w in wave.enemy.weapons)
          {
            string turretPrefab = w.view;
            if (!string.IsNullOrEmpty(turretPrefab))
            {
              if (sbTurrets.ContainsKey(turretPrefab))
                sbTurrets[turretPrefab] += count;
              else
                sbTurrets.Add(turretPrefab, count);
            }

            GameData.Upgrades.UpgradedData ud = w.getData();
            string bullet = ud.bullet;
            if (!string.IsNullOrEmpty(bullet))
            {
              // Estimates how many shots one shooter has in flight: the X-Z diagonal of the active
              // area divided by bulletSpeed times 60/fireRate (or bulletSpeed alone when fireRate
              // is 0). For example, diagonal 30, speed 5 and fireRate 60 give 30/5 = 6, and at
              // least 1 is kept.
              int timesFire = (int)(Vector3.Distance(GameWorld.S.activeSize.min.toX0Z(), GameWorld.S.activeSize.max.toX0Z()) / (w.bulletSpeed * (ud.fireRate > 0 ? 60.0f / ud.fireRate : 1.0f)));
              timesFire = Mathf.Max(timesFire, 1);
              // Bullet totals are capped at maxVisible shooters each firing timesFire times; for
              // example, maxVisible 8 and timesFire 6 cap the total at 48.
              int maxCount = data.maxVisible * timesFire;
              if (sbBullets.ContainsKey(bullet))
              {
                sbBullets[bullet] += count * timesFire;
                sbBullets[bullet] = Mathf.Min(sbBullets[bullet], maxCount);
              }
              else
                sbBullets.Add(bullet, Mathf.Min(count * timesFire, maxCount));
            }
          }
          _waves[iw] = wave;
        }
        else if (d is GameData.MessageData)
          _waves[iw] = new CmdShowMessage((GameData.MessageData)d, _commandCtx);
        else if (d is GameData.TutorialData && diff.showTutorial)
          _waves[iw] = new CmdShowTutorial((GameData.TutorialData)d, _commandCtx);
      }

      // prerender
      foreach (string name in sbEnemies.Keys)
        GameWorld.S.pool.reserve("enemy/" + name, Mathf.Min(data.maxVisible, sbEnemies[name]));
      // Enemy and turret reservations are capped by the level's visible limit; for example, 20
      // planned spawns with maxVisible 8 reserve 8.
      foreach (string name in sbTurrets.Keys)
        GameWorld.S.pool.reserve("turret/" + name, Mathf.Min(data.maxVisible, sbTurrets[name]));
      foreach (string name in sbBullets.Keys)
        GameWorld.S.cacheBullet(name, sbBullets[name]);
      // update does nothing until play sets this flag.
      _inProgress = false;
    }

    public void play(IGameHUD hud)
    {
      Debug.Log("Starting level");
      _inProgress = true;
      _levelTime = 0;
      _noEnemyTime = 0;
      // Stays false until some command reports finished, so idle fast-forwarding cannot happen
      // before the first wave completes.
      _canSkipTime = false;
      _commandCtx.hud = hud;
    }
    public void update(float dt)
    {
      if (_isStopped || !_inProgress)
        return;

      _levelTime += dt;
      int n = _waves.Length;
      for (int i = 0; i < n; i++)
      {
        WaveCommand w = _waves[i];
        // Slots stay null for tutorial entries when the difficulty hides tutorials, and for wave
        // data of any other type.
        if (w == null)
          continue;
        if (w.update(dt, _commandCtx))
          _canSkipTime = true;
      }
      if (_canSkipTime)
      {
        // Live enemies or a visible HUD message count as busy, and any busy frame restarts the
        // idle count.
        bool busy = (GlobalCtx.S.g_enemyCount > 0);
        if (!busy)
          busy = _commandCtx.hud.isMessageVisible();

        if (!busy)
        {
          _noEnemyTime += dt;
          // After 2 idle seconds the timeline jumps; for example, if the next wave is due in 12 s,
          // level time grows by 12.
          if (_noEnemyTime >= NO_ENEMY_MAX_TIME)
            _shiftLevelTime();
        }
        else
          _noEnemyTime = 0;
      }

      if (_isFinised())
      {
        Debug.Log("EVENT_LEVEL_COMPLETED in" + _levelTime / 60.0f + " minutes");
        _isStopped = true;
        GlobalCtx.S.g_playerWin = true;
        GameWorld.S.doOnLevelEnded(true);
      }
    }
    void _shiftLevelTime()
    {
      // 1000 marks "no pending wave found". Any running wave, or a wave already due (timer <= 0),
      // cancels the shift.
      float min = 1000.0f;
      int n = _waves.Length;
      for (int i = 0; i < n; i++)
      {
        WaveCommand w = _waves[i];
        if (w == null || w.isFinished())
          continue;
        else if (w.inProgress())
          return;
        else
        {
          float t = w.getStartTimer();
          if (t <= 0)
            return;
          min = Mathf.Min(t, min);
        }
      }
      if (min < 1000.0f)
      {
        float t = _levelTime;
        // Level time and each waiting wave's timer move by the same amount, so the nearest wave
        // becomes due at once and the spacing between waves is kept. For example, timers 12 and 20
        // become 0 and 8.
        _levelTime += min;
        _noEnemyTime = 0;
        for (int i = 0; i < n; i++)
        {
          WaveCommand w = _waves[i];
          if (w == null || w.isFinished())
            continue;
          else if (w.inProgress())
            return;
          else
            w.setStartTimer(w.getStartTimer() - min);
        }
        Debug.Log("No events - level shifted by " + min + " seconds: " + t + "->" + _levelTime);
      }
    }
    /// <summary>
    /// Sum of planned spawns over all commands; message and tutorial commands add 0.
    /// </summary>
    public int getEnemiesMax()
    {
      int c = 0;
      int n = _waves.Length;
      for (int i = 0; i < n; i++)
      {
        WaveCommand w = _waves[i];
        if (w == null)
          continue;
        c += w.getEnemySpawnCount();
      }
      return c;
    }
    public int getEnemiesLeft()
    {
      int c = 0;
      // Returns 0 before create, while _waves is still null.
      int n = _waves != null ? _waves.Length : 0;
      for (int i = 0; i < n; i++)
      {
        WaveCommand w = _waves[i];
        if (w == null)
          continue;
        c += w.getEnemyLeftCount();
      }
      return c;
    }
    public bool isStarted() { return _inProgress; }
    bool _isFinised()
    {
      int n = _waves.Length;
      for (int i = 0; i < n; i++)
      {
        WaveCommand w = _waves[i];
        if (w == null)
          continue;
        if (!w.isFinished())
          return false;
      }
      // Finished commands are not enough: enemies already spawned must also be gone, according to
      // the global enemy count.
      return GlobalCtx.S.g_enemyCount <= 0;
    }
    public int getMaxVisibleLimit() { return _commandCtx != null ? _commandCtx.maxVisibleEnemies : 0; }
    public GameData.LevelRewardData getReward()
    {
      return _reward;
    }
    /// <summary>
    /// Forces each command to finish at once through its own onInstantFinish.
    /// </summary>
    public void instantKillAll()
    {
      int n = _waves.Length;
      for (int i = 0; i < n; i++)
      {
        WaveCommand w = _waves[i];
        if (w == null)
          continue;
        w.instantFinish(_commandCtx);
      }
    }
  }
}
