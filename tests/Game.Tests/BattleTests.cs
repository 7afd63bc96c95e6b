using System;
using System.Linq;
using GameData;
using Level;
using UI;
using UnityEngine;
using Xunit;

public class BattleTests
{
    static WindowManager.Window Top => GameManager.S.windowManager.topWindowId;

    // A saved profile in slot 1 at the level given (menu tutorials marked shown), from the slot list into the battle.
    static GameWorld Enter(int level)
    {
        Play.Start();
        var p = GameManager.S.profiles.create(0);
        p.setCurrentLevel(level);
        foreach (var t in Data.globals.tutorial) p.setTutorialShown(t.window);
        p.save();
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileExisting/Play", "wait 2", "tap DailyRewardWindow/Next");
        for (int i = 0; i < 4 && Top != WindowManager.Window.Game && Top != WindowManager.Window.GameTutorial; i++)
            Play.Do(Top == WindowManager.Window.Equipment ? "tap EquipmentWindow/Start" : "tap IntermissionWindow/Next", "wait 2");
        return GameWorld.S;
    }

    // The screen row over field depth z: the level camera looks straight down from y 45 with a 60° view, 720 px high.
    static int Row(float z) => (int)Math.Round(360 + z / (45 * MathF.Tan(30 * Mathf.Deg2Rad)) * 360);
    // The screen column over field x (the camera is over x 5, 1280 px wide).
    static int Col(float x) => Row(x - 5) + 280;

    // Holds a touch for a second over the foremost enemy's row (a single touch moves the turret there and fires).
    static void Hunt(GameWorld w)
    {
        var e = w.enemyList.OrderBy(x => x.getX()).FirstOrDefault();
        if (e == null) EngineHost.RunSeconds(1);
        else Play.Do($"press GameWindow 900 {Row(e.getZ())}", "wait 1", "release");
    }

    [Fact]
    public void TouchesWinLevel1WithSwitchedTurretAndTheRewardSums()
    {
        var w = Enter(0);
        Assert.Equal(WindowManager.Window.GameTutorial, Top);      // the level's tutorial wave
        Play.Do("tap GameTutorialWindow/Continue");
        for (int i = 0; i < 30 && GlobalCtx.S.g_killCount < 2; i++) Hunt(w);               // the minigun clears the first wave
        Assert.Equal(0, w.playerControl.getCurrentTurret());
        Play.Do("tap GameWindow/WeaponSwitch");
        Assert.Equal(1, w.playerControl.getCurrentTurret());
        Play.Do($"press GameWindow 900 {Row(3)}", "wait 0.2");
        Assert.Equal(3, w.playerControl.transform.position.z, 1);
        Assert.Contains(w.bullets.GetComponentsInChildren<Bullet>(), b => b.name.StartsWith("shell"));
        Assert.True(BarManager.S.reloadBars.Values.Single().value > 0);
        Play.Do("release");
        for (int i = 0; i < 120 && Top == WindowManager.Window.Game; i++) Hunt(w);

        var g = GlobalCtx.S;
        Assert.True(g.g_playerWin);
        Assert.Contains(Top, new[] { WindowManager.Window.AchievementDlg, WindowManager.Window.GameWin });
        Assert.Equal(w.levelPlayer.getEnemiesMax(), g.g_killCount);
        Assert.Equal(0, g.g_enemyCount);
        // level_01: base 100 hp, minBasePercent 50 -> 50 damage allowed; kept: gold 1 + base 1, silver 100 x1 + base 50.
        Assert.True(g.g_baseTotalDamage <= 50);
        Assert.Equal((50, 2, 150, 0), (g.g_baseMaxDamage, g.g_goldBonus, g.g_silverBonus, g.g_baseHPBonus));
    }

    [Fact]
    public void WithoutTouchesTheEnemiesDestroyTheBaseAndTheFailWindowRestarts()
    {
        Enter(0);
        Play.Do("tap GameTutorialWindow/Continue");
        for (int i = 0; i < 120 && PlayerBase.S.aliveBuildings.Count > 0; i++) EngineHost.RunSeconds(1);
        Assert.Empty(PlayerBase.S.aliveBuildings);
        Assert.False(GlobalCtx.S.g_playerWin);
        Assert.Equal(PlayerBase.S.maxHP, GlobalCtx.S.g_baseTotalDamage);
        Play.Do("wait 1");
        Assert.Equal(WindowManager.Window.GameFailed, Top);
        var screen = Play.Do("screen");
        Assert.Contains("button GameFailedWindow(Clone)/Continue", screen);
        Assert.Contains("button GameFailedWindow(Clone)/FreeCoins", screen);   // the ads stand-in is ready
        Play.Do("tap GameFailedWindow/Restart", "wait 3", "tap GameTutorialWindow/Continue");   // the level's tutorial wave again
        Assert.Equal(WindowManager.Window.Game, Top);
    }

    [Fact]
    public void TheDozerDestroysTheBuildingItDrivesInto()
    {
        Enter(0);
        Play.Do("tap GameTutorialWindow/Continue");
        var depot = PlayerBase.S.aliveBuildings.Single(b => b.transform.position.z == 0);
        var hits = new System.Collections.Generic.List<int>();
        depot.damageable.OnDamage += (d, damage) => hits.Add(damage);
        Spawn("dozer", 0).transform.position = new Vector3(-24, 0.1f, 0);   // just short of the base
        for (int i = 0; i < 10 && hits.Count == 0; i++) EngineHost.RunSeconds(1);
        Assert.Equal(depot.damageable.maxHp, hits.Single());                 // one touch takes all its hp
        Assert.DoesNotContain(depot, PlayerBase.S.aliveBuildings);
    }

    [Fact]
    public void TwoFingersMoveTheTurretAndAimAndATapLeavesTheHeldTouch()
    {
        var w = Enter(0);
        Play.Do("tap GameTutorialWindow/Continue");
        var jeep = Spawn("jeep", 8);
        // Left of the enemies' stop line the first finger moves the turret; the second, right of it, aims and fires
        // at a point on the jeep's row, ahead of it.
        Play.Do($"press GameWindow {Col(-28)} {Row(-10)}", "wait 0.2", $"press GameWindow {Col(10)} {Row(8)}");
        for (int i = 0; i < 150 && w.enemyList.Contains(jeep); i++) Play.Do("wait 0.1");
        Assert.DoesNotContain(jeep, w.enemyList);
        Assert.Equal(-10, w.playerControl.transform.position.z, 1);
        // A tap beside the held finger takes a touch of its own: the held one still moves the turret.
        Play.Do("release 1", "tap GameWindow/WeaponSwitch", $"drag {Col(-28)} {Row(4)} 0", "wait 0.2");
        Assert.Equal(1, w.playerControl.getCurrentTurret());
        Assert.Equal(4, w.playerControl.transform.position.z, 1);
        Play.Do("release");
        Assert.Empty(w.touches);
    }

    static Enemy Spawn(string name, float z)
    {
        return CmdEnemyWave.spawnEnemy(new CommandCtx(), new DataRef(name, DataType.Enemy), new Vector3(0, 0, z));
    }

    [Fact]
    public void DamageRulesAndShells()
    {
        var w = Enter(0);                                          // the tutorial window holds game time
        var tank = Spawn("tank", 10).damageable;                    // hp 60, armour 2, Human resistance 25%
        Assert.Equal(0, tank.onDamage(40, DamageType.Human));       // 40 - 25% = 30, - armour = 28
        Assert.Equal(32, tank.curHp);
        Assert.Equal(0, tank.onDamage(2));                          // fully armoured: still 1 hp
        Assert.Equal(31, tank.curHp);
        Assert.Contains(tank.GetComponent<Enemy>(), BarManager.S.hpBars.Keys);
        int kills = GlobalCtx.S.g_killCount;
        Assert.Equal(17, tank.onDamage(50));                        // 48 through armour, 31 taken, 17 over
        Assert.Equal(kills + 1, GlobalCtx.S.g_killCount);
        Assert.Empty(w.enemyList);
        Assert.Equal(0, Spawn("tank", 10).damageable.onDamage(-1)); // negative damage takes all hp
        Assert.Empty(w.enemyList);

        // A cannon shell (30, piercing 50%) through two jeeps (hp 20): 10 over + half of the 20 spent = 20 for the next.
        var cannon = Data.get<PlayerTurretData>("cannon", DataType.PlayerTurret).weapon.getData();
        Assert.Equal((30, 50f), (cannon.damage, cannon.piercingPercent));
        Fire(30, true, cannon.piercingPercent, 0, Spawn("jeep", 0), Spawn("jeep", 0));
        Assert.Empty(w.enemyList);
        // Splash: every enemy within the radius takes the damage.
        var a = Spawn("jeep", -8); var b = Spawn("jeep", -5);
        Fire(5, false, 0, 4, a);
        Assert.Equal((15, 15), (a.damageable.curHp, b.damageable.curHp));
        // The turret shield takes hits while it has energy; emptied it hides and lets them through.
        var shield = w.playerControl.GetComponentInChildren<TurretShield>();
        Assert.True(shield.GetComponent<Collider>().enabled);
        shield.onDamage(1000);
        Assert.False(shield.GetComponent<Collider>().enabled);
    }

    static void Fire(int damage, bool piercing, float piercingPercent, float splash, params Enemy[] at)
    {
        var o = GameWorld.S.pool.lockObj("bullet/shell");
        o.transform.position = at[0].transform.position;
        o.GetComponent<Bullet>().fireBullet(DamageType.Human, 0, damage, piercing, piercingPercent, splash, null, 1);
        EngineHost.RunFrames(1);
        if (o.activeSelf) o.GetComponent<Bullet>().kill();
        EngineHost.RunFrames(1);
    }

    [Fact]
    public void WavesSpawnWithinMaxVisibleAndPlaceThePattern()
    {
        var w = Enter(0);
        var area = w.enemyMovingArea;
        var jeep = Data.get<EnemyData>("jeep", DataType.Enemy);
        var ctx = new CommandCtx { maxVisibleEnemies = 2 };
        // pLine holds 3 points at x 0, z 0/2/-2; a fourth enemy starts a copy 15 further along x.
        var low = CmdEnemyWave.getSpawnPlaces(4, 0, "Line", jeep, ctx);
        Assert.Equal(new[] { -13f, -11f, -15f, -13f }, low.Select(p => p.z));
        Assert.Equal(new[] { 0f, 0f, 0f, 15f }, low.Select(p => p.x));
        Assert.Equal(area.min.z, low.Min(p => p.z));
        Assert.Equal(area.max.z, CmdEnemyWave.getSpawnPlaces(4, 1, "Line", jeep, ctx).Max(p => p.z));

        var data = new WaveData { power = 50, pattern = "Line", randomEnemies = new[] { "jeep" }, fixedPlace = 0 };
        var wave = new CmdEnemyWave(data, ctx);
        Assert.Equal(5, wave.getEnemySpawnCount());
        Assert.False(wave.update(0.1f, ctx));
        Assert.Equal((2, 3), (w.enemyList.Count, wave.getEnemyLeftCount()));
        Assert.Equal(new[] { (w.enemySpawnX, -13f), (w.enemySpawnX, -11f) }, w.enemyList.Select(e => (e.getX(), e.getZ())));
        Assert.Null(CmdEnemyWave.spawnEnemy(ctx, new DataRef("jeep", DataType.Enemy), Vector3.zero));
        ctx.maxVisibleEnemies = 8;
        Assert.False(wave.update(0.1f, ctx));                       // the copy at x 15 waits for the front
        Assert.Equal(2, wave.getEnemyLeftCount());
        Assert.True(wave.update(15f / jeep.speed, ctx));
        Assert.Equal((0, 5), (wave.getEnemyLeftCount(), w.enemyList.Count));

        // Finished at once after three of five spawns: only the two left are spawned, and killed.
        var killed = new System.Collections.Generic.List<Enemy>();
        w.onEnemyKilled += killed.Add;
        var rest = new CmdEnemyWave(data, ctx);
        rest.update(0.1f, ctx);
        Assert.Equal(2, rest.getEnemyLeftCount());
        ctx.maxVisibleEnemies = 0;
        rest.instantFinish(ctx);
        Assert.Equal((2, 0), (killed.Count, rest.getEnemyLeftCount()));
    }
}
