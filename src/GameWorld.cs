/*
 * The per-level singleton that drives gameplay. Awake builds the runtime hierarchy: the container
 * objects, three object pools, the mine grid and the player's two turrets. Start then loads the
 * level. Each frame, Update advances the level player, the modifiers and the end-game explosion
 * sequence, and LateUpdate turns touches into player movement and firing. Enemies join through
 * onEnemySpawn and leave through doOnEnemyKilled, and both keep the global counters up to date.
 * When the level ends, the result and the explosion sequence must both be done before
 * _checkForEndGame hands out rewards and raises onLevelEnded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ttCore;
using GameData;

// Core logic driver for gameplay level
class GameWorld : MonoBehaviour
{   
	/// <summary>
	/// In a test run this is decremented before use, so the default of 1 selects level index 0.
	/// </summary>
	public int currentLevelTest = 1;

	// Static singleton property
	public static GameWorld S { get; private set; }

	WorldParams _worldParams;
	public Bounds worldSize { get { return _worldParams.worldSize; } }
    public Bounds activeSize { get { return _worldParams.activeSize; } }
    public Bounds enemyMovingArea { get { return _worldParams.enemyMovingArea; } }
    /// <summary>
    /// The midpoint between the world's left edge and the player's X, e.g. min.x -20 and
    /// playerPositionX 0 give -10.
    /// </summary>
    public float targetBaseX { get { return (_worldParams.worldSize.min.x + _worldParams.playerPositionX) * 0.5f; } }
    public float enemyStopX { get { return _worldParams.enemyMovingArea.min.x; } }
    public float enemySpawnX { get { return _worldParams.enemySpawnX; } }

    public PlayerControl playerControl { get; private set; }

    // Main world object managers
    public GameObject bullets { get; private set; }
    public GameObject enemies { get; private set; }
	public GameObject mines { get; private set; }
	public GameObject sfx { get; private set; }
	private List<Enemy> _enemies = new List<Enemy>(32);
    /// <summary>
    /// Created once on first access. AsReadOnly wraps the live list, so later adds and removes show
    /// through it.
    /// </summary>
    private System.Collections.ObjectModel.ReadOnlyCollection<Enemy> _enemiesRO;
    public System.Collections.ObjectModel.ReadOnlyCollection<Enemy> enemyList
    {
        get
        {
            if (_enemiesRO == null)
            {
                _enemiesRO = _enemies.AsReadOnly();
            }
            return _enemiesRO;
        }
    }

    public ttCore.MultiObjectPool pool;
	public ttCore.MultiObjectPool sfxPool;
    public ttCore.MultiObjectPool surikenPool;

    public GameData.MineGrid[] mineGrid;
	public int mineGridEmptyCount;

    // Level
    public Level.LevelPlayer levelPlayer { get; private set; }

    public System.Action<AbilityData> onAbilityUsed;
    public System.Action<Enemy> onEnemyKilled;
    public System.Action<bool> onLevelEnded;
	public System.Action<Game.Weapon, Game.Weapon> onWeaponSwitch;

	public Game.Modifiers modifiers { get; private set; }
	public Camera mainCamera { get; private set; }
	public Camera uiCamera { get; private set; }

	public bool testRun { get; private set; }

	public void doOnWeaponSwitch(Game.Weapon prevWeapon, Game.Weapon curWeapon)
	{
		if (prevWeapon != null) prevWeapon.OnSwitchOff();

		if (onWeaponSwitch != null) onWeaponSwitch(prevWeapon, curWeapon);
	}

	private Vector3 _explPosition;
	private bool _explosionsFinished = false;
	/// <summary>
	/// Null until the level ends. Together with _explosionsFinished it gates _checkForEndGame.
	/// </summary>
	private bool? _isWin = null;

	/// <summary>
	/// Both are -1 while no end-game explosion sequence is running.
	/// </summary>
	private int _endGameExplCount = -1;
	private float _endGameTimer = -1;

	private void _checkForEndGame()
	{
		// This is reached from doOnLevelEnded and from the end of the explosion sequence. Only the
		// call that finds both conditions met goes any further.
		if(!_isWin.HasValue || !_explosionsFinished)
			return;

		GameData.LevelRewardData rewards = levelPlayer.getReward();
		if(_isWin.Value && rewards != null)
		{
			Core.IBattleProfileStrategy profile = GameManager.battleProfile;
			GlobalCtx.S.g_baseHPBonus    += rewards.addBaseHP;
			GlobalCtx.S.g_goldBonus      += rewards.gold;
			GlobalCtx.S.g_silverBonus    += rewards.silver;
			GlobalCtx.S.g_silverBonus    += profile.getExUpgrade().extraSilver;
			// The multiplier applies to the whole accumulated silver bonus and rounds up, e.g. 11
			// × 1.5 = 16.5 becomes 17.
			GlobalCtx.S.g_silverBonus = Mathf.CeilToInt(GlobalCtx.S.g_silverBonus * modifiers.mulSilverReward);
			// The damage the base may take and still earn the base bonus, e.g. maxHP 200 and
			// minBasePercent 75 give 200 × 0.25 = 50. The bonus is then paid only if total damage
			// is at most 50.
			GlobalCtx.S.g_baseMaxDamage  = Mathf.CeilToInt(PlayerBase.S.maxHP * (1 - rewards.minBasePercent / 100f));
			if(GlobalCtx.S.g_baseTotalDamage <= GlobalCtx.S.g_baseMaxDamage)
			{
				GlobalCtx.S.g_goldBonus   += rewards.baseGold;
				GlobalCtx.S.g_silverBonus += rewards.baseSilver;
			}
		}

		// Raised for both a win and a loss. Rewards are added only on a win that has reward data.
		if(onLevelEnded != null) onLevelEnded.Invoke(_isWin.Value);
	}

    public void doOnEnemyKilled(Enemy e)
    {
        GlobalCtx.S.g_enemyCount--;
        GlobalCtx.S.g_killCount++;
        _enemies.Remove(e);

        if( onEnemyKilled != null)
            onEnemyKilled.Invoke(e);
    }

    public void doOnAbilityUsed(AbilityData a)
    {
        if (onAbilityUsed != null)
            onAbilityUsed.Invoke(a);
    }

    void Awake()
    {
		if(!Application.isPlaying)
			return;
		
        S = this;

		// A missing GameManager marks a run started straight from the game scene.
		testRun = GameManager.S == null; // No manager - means we run from the debug scene.

		if(!testRun)
			Debug.Log("************* level=" + GlobalCtx.S.nextLevel + " childMode=" + GameManager.battleProfile.IsChildMode);
		else
		{
			currentLevelTest--;
			Debug.Log("************* testRun!!!: level=" + currentLevelTest);
			"core/GameManager".createInstance(); // Auto-create manager on a Game-scene to be able to call player profile.
			// In a test run, the level comes from the inspector field instead of the menu.
			GlobalCtx.S.nextLevel = currentLevelTest;
		}

        // Init all parameters from child objects.
        _worldParams = GetComponentInChildren<WorldParams>();
		modifiers = new Game.Modifiers();

        mainCamera = Camera.main;

        // World object manager
        bullets = new GameObject("bullets");
        gameObject.addChildResetPRS(bullets);
        enemies = new GameObject("enemies");
        gameObject.addChildResetPRS(enemies);
		sfx = new GameObject("sfx");
		gameObject.addChildResetPRS(sfx);
		mines = new GameObject("mines");
		gameObject.addChildResetPRS(mines);

        GameObject po = new GameObject();
        po.name = "ObjectPool";
        gameObject.addChildResetPRS(po);
        pool = new ttCore.MultiObjectPool(po);
        GlobalPrefabs.S.cacheObjects(pool);

		GameObject sfxPo = new GameObject();
		sfxPo.name = "SfxObjectPool";
		gameObject.addChildResetPRS(sfxPo);
        // The pool's factory adds a SfxPoolObject to each object it creates. surikenPool below
        // does the same with SurikenPoolObject and takes the prefabs that carry a ParticleSystem.
        sfxPool = new ttCore.MultiObjectPool(sfxPo, 0, (x) => { x.AddComponent<SfxPoolObject>(); } );
		GlobalPrefabs.S.cacheSfx(sfxPool);

        GameObject sfxPoS = new GameObject();
        sfxPoS.name = "SurikenObjectPool";
        gameObject.addChildResetPRS(sfxPoS);
        surikenPool = new ttCore.MultiObjectPool(sfxPoS, 0, (x) => { x.AddComponent<SurikenPoolObject>(); });
        GlobalPrefabs.S.cacheSuriken(surikenPool);

        AbilityMinesData am = GameData.Data.get<AbilityMinesData>("ability_mines", DataType.Ability);
		mineGrid = new MineGrid[am.gridX * am.gridZ];
		// Every cell of the gridX × gridZ mine grid starts out empty.
		mineGridEmptyCount = mineGrid.Length;

		// Cache behaviours
		GameObject trails = "core/TrailsManager2".createInstance();
		gameObject.addChildResetPRS(trails);

		GameObject bar = "core/BarManager".createInstance();
		gameObject.addChildResetPRS(bar);

        // Game logic behaviours (new enemies, abilities etc)
        onEnemyKilled += GameManager.battleProfile.onEnemyKilled;
        onAbilityUsed += GameManager.battleProfile.onAbilityUsed;
		onLevelEnded  += GameManager.battleProfile.onLevelEnd;

        GameObject p = "player/playerControl".createInstance();
		gameObject.addChildResetPRS(p);
        playerControl = p.GetExistingComponent<PlayerControl>();
        playerControl.transform.setX (_worldParams.playerPositionX);
        playerControl.transform.setZ (_worldParams.startingPlayerZ);
		var battleProfile = GameManager.battleProfile;
		// The turrets are built from the first two used weapons, and their order fixes indices 0
		// and 1 for setMinigun and setCannon.
		playerControl.init(new PlayerTurretData[]{
			GameData.Data.get<PlayerTurretData>(battleProfile.usedWeapons[0], DataType.PlayerTurret),
			GameData.Data.get<PlayerTurretData>(battleProfile.usedWeapons[1], DataType.PlayerTurret),
			});
    }

    void OnDestroy ()
    {
        onEnemyKilled -= GameManager.battleProfile.onEnemyKilled;
        onAbilityUsed -= GameManager.battleProfile.onAbilityUsed;
		onLevelEnded  -= GameManager.battleProfile.onLevelEnd;
        S = null;
    }

    void Start()
    {
		if(!Application.isPlaying)
			return;

        // Save battle profile for testing or other stuff.
        if(GameManager.battleProfile != null)
          GameManager.battleProfile.save();

        // The time scale is reset to normal speed when the level starts.
        ttCore.GameTime.setTimeScale(1f);

		loadCurrentLevel();
		setMinigun();

		if(testRun) // Go directly to play mode
		{
			GameManager.S.switchState(GameManager.State.Game);
		}
    }

	public void loadCurrentLevel()
	{
		levelPlayer = new Level.LevelPlayer();
		GameData.LevelDesc[] levels = GameData.Data.levels;
		// The level index is clamped into range, e.g. nextLevel 7 with 5 levels loads index 4, and
		// a negative value loads 0.
		int lvl =  Mathf.Max(0, Mathf.Min(GlobalCtx.S.nextLevel, levels.Length - 1));
		levelPlayer.create(levels[lvl]);

		GlobalCtx.S.startNewLevel();
	}

	public void doOnLevelEnded(bool isPlayerWon)
	{
		// In child mode with another level left, play continues in place and the game does not
		// end. The profile's onLevelEnd is called directly, the turrets are rebuilt from
		// usedWeapons, the active turret index is kept, and the next level is loaded.
		if(GameManager.battleProfile.IsChildMode)
		{
			GameData.LevelDesc[] levels = GameData.Data.levels;
			int lvlNext = GlobalCtx.S.nextLevel + 1;
			if(lvlNext < levels.Length)
			{
				int currTurreId = playerControl.getCurrentTurret();
				var battleProfile = GameManager.battleProfile;
				battleProfile.onLevelEnd(true);
				playerControl.init(new PlayerTurretData[]{
					GameData.Data.get<PlayerTurretData>(battleProfile.usedWeapons[0], DataType.PlayerTurret),
					GameData.Data.get<PlayerTurretData>(battleProfile.usedWeapons[1], DataType.PlayerTurret),
					});
				playerControl.setCurrentTurret(currTurreId);
				GlobalCtx.S.nextLevel = lvlNext;
				// The HUD is captured before loadCurrentLevel replaces levelPlayer, so the new
				// level can use it.
				UI.IGameHUD hud = levelPlayer.HUD;
				loadCurrentLevel();
				GameManager.S.windowManager.getTopWindowAs<GameWindow>().initRestartLevelChildMode();
				levelPlayer.play(hud);
				return;
			}
		}

		_isWin = isPlayerWon;
		// A loss does not wait for explosions, so the end-game check can proceed at once. A win
		// waits for the explosion sequence or instantWin.
		if(!isPlayerWon) _explosionsFinished = true;
		_checkForEndGame();
	}

	public void play(UI.IGameHUD hud)
	{
		if(!GameManager.battleProfile.IsChildMode)
		{
			Core.Profile menuProfile = GameManager.menuProfile;
			// Analytics are skipped in child mode. A missing building slot is reported as "null".
			GameManager.AnalitycsEvent("StartLevel"
				, "level", GameManager.menuProfile.getCurrentLevel()
				, "wpn1", menuProfile.usedWeapons[0]
				, "wpn2", menuProfile.usedWeapons[1]
				, "build1", menuProfile.usedBuildings.Length >= 1 ? menuProfile.usedBuildings[0] : "null"
				, "build2", menuProfile.usedBuildings.Length >= 2 ? menuProfile.usedBuildings[1] : "null"
				, "build3", menuProfile.usedBuildings.Length >= 3 ? menuProfile.usedBuildings[2] : "null"
                );
		}

		levelPlayer.play(hud);
	}

    void Update()
    {
		if(!Application.isPlaying)
			return;

        float dt = GameTime.deltaTime;
		if(levelPlayer != null)
        	levelPlayer.update(dt);
		if(modifiers != null)
			modifiers.update(dt);

        if (_endGameTimer >= 0)
        {
            _endGameTimer -= dt;
            // Each expiry triggers the next step of the end-game explosion sequence.
            if(_endGameTimer <= 0) _doNextExplosion();
        }
    }

    void LateUpdate()
    {
        _processInput();
    }

    public bool pointerToX0Z(Vector2 pointer, out Vector3 worldPos)
    {
        // Projects the screen point onto the y = 0 plane. It returns false, with worldPos left at
        // zero, when the ray never hits the plane in front of the camera.
        Ray pointerRay = mainCamera.ScreenPointToRay(pointer);
        worldPos = Vector3.zero;

        Plane plane = new Plane(Vector3.up, 0);
        float distance = 0f;
        if (!plane.Raycast(pointerRay, out distance)) return false;
        worldPos = pointerRay.GetPoint(distance);
        return true;
    }

	public List<int>      touches = new List<int>(4);
    private List<Vector2>  _touchPos = new List<Vector2>(4);

    private void _processInput()
    {
        // get all touches' positions
        _touchPos.Clear();
        // Each entry is a touch id resolved through UICamera.GetTouch.
        int touchCount = touches.Count;
        for (int i = 0; i < touchCount; ++i)
            _touchPos.Add(UICamera.GetTouch(touches[i]).pos);

        // sort touches by screen position
        _touchPos.Sort((Vector2 a, Vector2 b) => { return a.x.CompareTo(b.x); });

        bool leftTouch = false, rightTouch = false;
        // With several touches, the first touch on the left of enemyStopX moves the player along
        // Z, and the first touch on the right aims at that point and fires. Further touches on
        // either side, and touches that miss the plane, are ignored.
        if (touches.Count > 1)
        {
            for (int ti = 0; ti < touchCount; ++ti)
            {
                Vector3 worldPos;
                if (!pointerToX0Z (_touchPos[ti], out worldPos)) continue;
                if (worldPos.x < GameWorld.S.enemyStopX)
                {
                    if (leftTouch) continue;
                    playerControl.transform.setZ(_worldParams.clampPlayerZ(worldPos.z));
                    leftTouch = true;
                }
                else
                {
                    if (rightTouch) continue;
                    rightTouch = true;
                    playerControl.targetTo (worldPos);
                    playerControl.doFire();
                }
            }
        }
        else
        {
            Vector3 worldPos;
            // A single touch moves the player to its Z and fires straight ahead using
            // targetToZero.
            if (touches.Count > 0 && pointerToX0Z(_touchPos[0], out worldPos))
            {
                playerControl.transform.setZ(_worldParams.clampPlayerZ(worldPos.z));
                playerControl.targetToZero();
                playerControl.doFire();
            }
        }
    }

	/// <summary>
	/// The cache size is the number of shots that fit in the time a bullet takes to cross the
	/// active area's XZ diagonal. For example, a diagonal of 60, speed 20, 120 shots per minute
	/// (0.5 s apart) and 2 bullets per shot give 2 × 60 / (20 × 0.5) = 12.
	/// </summary>
	public void cacheBullet(string bulletName, float bulletSpeed, int fireRate, int bulletCount = 1)
	{
		int cacheCount = 0;

		// Assuming right fireRate
		if(bulletSpeed > 0)
	       cacheCount = (int)((bulletCount > 0 ? bulletCount : 1) * Vector3.Distance(S.activeSize.min.toX0Z(), S.activeSize.max.toX0Z()) / (bulletSpeed * (fireRate > 0 ? (60f / fireRate) : 1)));

        // A speed of 0 or less, or a result that truncates to 0, still reserves one bullet.
        cacheCount = Mathf.Max(cacheCount, 1);

        cacheBullet(bulletName, cacheCount);
	}

	// Pool limit: 60 units
	public void cacheBullet(string bulletName, int count)
	{
		Debug.Log("Cache bullets: " + bulletName + " count: " + count);		
        // Counts bullets of every type already under the pool root, inactive ones too. Only the room
        // left under the limit is reserved, and nothing when the pool is already full.
        int numBullets = pool.Root.GetComponentsInChildren<BulletBase>(true).Count();
        int bulletsLimit = Core.GameConstants.maxBullets;
        // For example, with a limit of 60, 50 bullets pooled and 15 requested, it reserves 10 and
        // logs a warning.
        if (numBullets + count > bulletsLimit)
        {            
            int reservedBullets = Mathf.Max(bulletsLimit - numBullets, 0);
            if(reservedBullets > 0)
                pool.reserve("bullet/" + bulletName, reservedBullets);
            Debug.LogWarning (string.Format("Limit of bullets in pool has been reached({0})! Reserved {1}/{2} of type {3}", bulletsLimit, reservedBullets, count, bulletName));
		}
		else pool.reserve ("bullet/" + bulletName, count);
	}

	public void setMinigun()
    {
        playerControl.setCurrentTurret(0);
    }

    public void setCannon()
    {
        playerControl.setCurrentTurret(1);
    }

    public void toggleWeapon()
    {
        playerControl.setNextTurret();
    }

    public void onEnemySpawn (Enemy e)
    {
        GlobalCtx.S.g_enemyCount++;
        // This list is what enemyList exposes and what instantWin damages.
        _enemies.Add(e);
    }

    public void instantWin()
    {
        // This is set first so the end-game check does not wait for an explosion sequence.
        _explosionsFinished = true;
        levelPlayer.instantKillAll();
        // The loop runs over a copy because doOnEnemyKilled removes enemies from _enemies, and
        // doing that inside a foreach over the live list would break the loop.
        Enemy[] es = _enemies.ToArray();
        foreach (Enemy e in es)
            e.damageable.onDamage(-1, DamageType.None);
    }

    public void instantLose()
    {
        PlayerBase.S.kill();
    }

    public GameObject spawnEffect(GameObject prefab, bool isLoop)
    {
        GameObject go = null;
        // Prefabs without a ParticleSystem go to sfxPool. Particle prefabs go to surikenPool and
        // get their loop flag set and playback started.
        if (prefab.GetComponent<ParticleSystem>() == null)
        {
            go = sfxPool.lockObj(prefab);
            sfx.addChildResetPRS(go);
            go.SetActive(true);
        }
        else
        {
            go = surikenPool.lockObj(prefab);
            sfx.addChildResetPRS(go);
            go.SetActive(true);
            ParticleSystem ps = go.GetComponent<ParticleSystem>();
            ps.loop = isLoop;
            ps.Play();
        }
        return go;
    }

	public void spawnExplosion(GameObject prefab, Vector3 position, float scale)
	{
		spawnExplosion(prefab, position, scale, true);
	}

    public void spawnExplosion(GameObject prefab, Vector3 position, float scale, bool autoSound)
    {
        if(prefab.GetComponent<ParticleSystem>() == null)
        {
            GameObject go = sfxPool.lockObj(prefab);
            sfx.addChildResetPRS(go);
            go.transform.position = position;
			// Non-particle effects are always placed at a height of 0.7. Particle effects are only
			// raised to 0.7 when they are lower.
			go.transform.setY(0.7f);
            go.transform.localScale *= scale;
            go.SetActive(true);
        }
        else
        {
            GameObject go = surikenPool.lockObj(prefab);
            sfx.addChildResetPRS(go);
            go.transform.position = position;
            if (go.transform.position.y < 0.7f)
                go.transform.setY(0.7f);
            go.transform.localScale *= scale;
            go.SetActive(true);
            go.GetComponent<ParticleSystem>().Play();
        }

        if(autoSound)
            SoundDB.sound.getSound(prefab.name).Play();
    }

    public void spawnEndGameExplosions(GameObject enemy)
    {
        EndGame_FX data = GlobalPrefabs.S.endGameExplosionFX;
        _endGameExplCount = data.playCount;
        _explPosition = enemy.transform.position;
        if (data.craterPrefab != null)
        {
            // The crater is spawned once at the enemy's position, and then the first explosion
            // step runs straight away.
            data.craterPrefab.spawnCrater(_explPosition, data.craterScale);
        }

        _doNextExplosion();
    }

    void _doNextExplosion()
    {
        // If playCount is 0 or less, the sequence ends on its first call, before any division by
        // playCount.
        if (_endGameExplCount <= 0)
        {
            _endGameTimer = -1;
			_explosionsFinished = true;
			_checkForEndGame();
            return;
        }
        --_endGameExplCount;

        EndGame_FX data = GlobalPrefabs.S.endGameExplosionFX;
        // Steps are spaced evenly, e.g. a totalPlayTime of 3 and a playCount of 6 give 0.5 s. The
        // sequence finishes one interval after the last step.
        _endGameTimer = data.totalPlayTime / data.playCount;

        // True only on the first step, the one right after the counter drops from playCount. The
        // main explosion and its sound play only once.
        if (_endGameExplCount == data.playCount - 1)
        {
            spawnExplosion(data.fxPrefab, _explPosition, 1f, false);
            SoundDB.sound.finalExplosion.Play();
        }

        for (int i = 0; i < data.fxSmallPrefabs.Length; ++i)
        {
           GameObject go = data.fxSmallPrefabs[i];
           Vector3 pos = new Vector3(
                Random.Range(enemyMovingArea.min.x, enemyMovingArea.max.x),
               0f,
               Random.Range(enemyMovingArea.min.z, enemyMovingArea.max.z)
           );
           // Small explosions appear at random points in the enemy area on every step.
           // spawnExplosion raises each one from y 0 to 0.7.
           spawnExplosion(go, pos, Random.Range(data.fxSmallScale.x, data.fxSmallScale.y), false);
        }
    }
}
