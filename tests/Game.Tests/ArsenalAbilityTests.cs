using System;
using System.Linq;
using AI;
using AI.Tasks;
using GameData;
using GameData.Upgrades;
using Level;
using UI;
using UnityEngine;
using Xunit;

public class ArsenalAbilityTests
{
    static WindowManager.Window Top => GameManager.S.windowManager.topWindowId;
    static PlayerBase B => PlayerBase.S;

    // A saved profile in slot 1 at the level given, with the upgrades given bought, from the slot list into the battle.
    static GameWorld Enter(int level, params string[] opens)
    {
        Play.Start();
        var p = GameManager.S.profiles.create(0);
        p.setCurrentLevel(level);
        // Every listed tutorial is marked shown before the save, so the loaded profile carries it.
        // The loop below still allows for a level tutorial window.
        foreach (var t in Data.globals.tutorial) p.setTutorialShown(t.window);
        foreach (var u in opens) p.doUpgrade(u, 1);
        p.save();
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileExisting/Play", "wait 2", "tap DailyRewardWindow/Next");
        // The windows between the slot list and the battle vary. The loop taps whichever is on
        // top, at most four times. If the battle is still not reached, the test's own asserts fail
        // later.
        for (int i = 0; i < 4 && Top != WindowManager.Window.Game; i++)
            Play.Do(Top == WindowManager.Window.Equipment ? "tap EquipmentWindow/Start" : Top == WindowManager.Window.GameTutorial
                ? "tap GameTutorialWindow/Continue" : "tap IntermissionWindow/Next", "wait 2");
        return GameWorld.S;
    }

    // The screen point over a field point: the level camera looks straight down from (5, 45, 0) with a 60° view, 1280x720.
    static string At(float x, float z) => $"{Math.Round(640 + (x - 5) * 13.86f)} {Math.Round(360 + z * 13.86f)}";
    static UpgradedData Up(string n) => Data.get<AbilityData>("ability_" + n, DataType.Ability).getData(null);
    static Enemy Spawn(string name, float x, float z)
    {
        // The enemy spawns at the origin and is then moved, so the field point given is its final
        // local position at a height of 0.1.
        var e = CmdEnemyWave.spawnEnemy(new CommandCtx(), new DataRef(name, DataType.Enemy), Vector3.zero);
        e.transform.localPosition = new Vector3(x, 0.1f, z);
        return e;
    }
    // Drags an area ability from its button onto a field point and lets go over the object named.
    static void Aim(string n, float x, float z, string over) => Play.Do($"press GameWindow/Abilities/ability_{n} 1100 650", $"drag {At(x, z)} {over}", "release");
    static int Count(string name) => GameWorld.S.sfx.GetComponentsInChildren<Transform>().Count(t => t.name == name + "(Clone)");

    [Fact]
    public void DefenceShieldsTheBaseOverpowerRaisesTheTurretALockedAbilityDoesNothing()
    {
        var w = Enter(0, "open_defence", "open_turret");
        var house = B.aliveBuildings[0].damageable;
        // Energy after one defence is paid for. Later asserts use this to show that the blocked
        // taps cost nothing.
        int e = B.curEnergy - Up("defence").energy;
        Play.Do("tap GameWindow/Abilities/ability_defence");
        Assert.True(B.isInvulnerable() && B.baseShield.GetComponent<Renderer>().enabled);
        house.onDamage(10);
        // While shielded, neither the house nor the base loses hit points.
        Assert.Equal((e, house.maxHp, B.maxHP), (B.curEnergy, house.curHp, B.curHP));
        Play.Do("tap GameWindow/Abilities/ability_defence");         // cooling down
        Aim("stun", 0, 0, "GameWindow");                              // not bought
        // An ability that was not bought spends no energy and does not pause the game as aiming
        // does.
        Assert.Equal((e, false), (B.curEnergy, ttCore.GameTime.gamePaused));

        var t = Data.get<AbilityTurretData>("ability_turret", DataType.Ability);
        var truck = Spawn("truck", 10, 5);                            // hp 30
        Play.Do("tap GameWindow/Abilities/ability_turret");
        Assert.Equal((t.damageMultiplier, t.fireRateMultiplier, e - Up("turret").energy), (w.modifiers.damageMult, w.modifiers.fireRateMult, B.curEnergy));
        // A press at screen x 900 on the truck's row holds the turret at z = 5. Only the y part of
        // At is used.
        Play.Do($"press GameWindow 900 {At(0, 5).Split(' ')[1]}", "wait 0.1", "release", "wait 1.5");
        // The result is truncated to int. Each hit is one shot at the overpowered damage, so the
        // truck's loss must be a whole number of such hits.
        int hit = (int)(t.damageMultiplier * Data.get<PlayerTurretData>(GameManager.battleProfile.usedWeapons[0], DataType.PlayerTurret).weapon.getData().damage);
        Assert.True(truck.damageable.curHp < 30 && (30 - truck.damageable.curHp) % hit == 0);
        // Overpower must also have ended by now, so it can last no longer than defence.
        Play.Do($"wait {Up("defence").duration}");
        Assert.False(B.isInvulnerable() || B.baseShield.GetComponent<Renderer>().enabled);
        Assert.Equal((1f, 1f), (w.modifiers.damageMult, w.modifiers.fireRateMult));
        // With the shield gone, the same damage now reaches the house.
        house.onDamage(10);
        Assert.Equal(house.maxHp - 10, house.curHp);
    }

    [Fact]
    public void MinesAreLaidOnFreeCellsAndGoOffUnderGroundEnemiesOnly()
    {
        var w = Enter(0);
        int cells = w.mineGridEmptyCount;
        var m = Up("mines");
        UnityEngine.Random.InitState(3);                              // explosive and freezing ones
        Play.Do("tap GameWindow/Abilities/ability_mines");
        var mines = w.mines.GetComponentsInChildren<MineBase>();
        // The energy is counted from the maximum, so the battle must start with full energy.
        Assert.Equal((m.count, cells - m.count, B.maxEnergy - m.energy), (mines.Length, w.mineGridEmptyCount, B.curEnergy));
        Assert.All(mines, x => Assert.True(w.enemyMovingArea.Contains(x.transform.position)));
        MineBase boom = mines.OfType<MineExplosive>().First(), ice = mines.OfType<MineFreezing>().First(), air = mines.First(x => x != boom && x != ice);
        // The mine under the helicopter must stay armed, because only ground enemies set mines
        // off.
        Spawn("heli", air.transform.position.x, air.transform.position.z);
        var tank = Spawn("tank", boom.transform.position.x, boom.transform.position.z);   // hp 60, armour 2
        var jeep = Spawn("jeep", ice.transform.position.x, ice.transform.position.z);
        EngineHost.RunFrames(2);
        Assert.Equal((true, false, false), (air.gameObject.activeSelf, boom.gameObject.activeSelf, ice.gameObject.activeSelf));
        // Each spent mine frees its cell again and leaves a crater. The tank takes the mine damage
        // less its 2 armour.
        Assert.Equal((cells - m.count + 2, 60 - (m.damage - 2), 2), (w.mineGridEmptyCount, tank.damageable.curHp, Count("crater")));
        float x = jeep.getX();
        // Half a second before the freeze ends the jeep has not moved. Half a second after, it has
        // advanced toward lower x.
        Play.Do($"wait {m.duration - 0.5f}");
        Assert.Equal(x, jeep.getX());                                 // frozen
        Play.Do("wait 1");
        Assert.True(jeep.getX() < x);
    }

    [Fact]
    public void AreaAbilitiesAimedByDraggingApplyOverTheFieldAndCancelOverTheHud()
    {
        var w = Enter(0, "open_aoe", "open_stun");
        var aoe = Up("aoe");
        var tank = Spawn("tank", 0, -10);                             // hp 60, armour 2
        var jeep = Spawn("jeep", 3, -8);                              // inside the radius
        var far = Spawn("jeep", -8, -10);                             // outside
        int energy = B.curEnergy;
        // The drag stops over a HUD label, not the open field, and the release follows later.
        Play.Do("press GameWindow/Abilities/ability_aoe 1100 650", $"drag {At(0, -10)} GameWindow/Gold");
        var pointer = w.GetComponentInChildren<TargetPointer>();
        Assert.True(ttCore.GameTime.gamePaused);
        Assert.Same(pointer.gameObject, UICamera.currentTouch.pressed);
        // The pointer sits on the dragged field point, and its scale is the ability's diameter.
        Assert.Equal((0, -10, aoe.radius * 2), (Math.Round(pointer.transform.position.x), Math.Round(pointer.transform.position.z), pointer.transform.localScale.x));
        Play.Do("release");                                           // over a label: cancelled
        Assert.False(ttCore.GameTime.gamePaused || pointer.gameObject.activeSelf);
        Assert.Equal((energy, 60, 20), (B.curEnergy, tank.damageable.curHp, jeep.damageable.curHp));

        Aim("aoe", 0, -10, "GameWindow");
        Assert.Equal((energy - aoe.energy, 60 - (aoe.damage - 2), 20, 1, 1), (B.curEnergy, tank.damageable.curHp, far.damageable.curHp, Count("crater"), Count("aoe_explosion")));
        // The jeep's 20 hit points do not outlast the blast, so it is gone from the enemy list.
        Assert.DoesNotContain(jeep, w.enemyList);
        Aim("aoe", -8, -10, "GameWindow");                            // cooling down
        Assert.Equal((energy - aoe.energy, 20), (B.curEnergy, far.damageable.curHp));

        // EMP: the full time for the tank, half for the arta (EMP resistance 50%), none for the boss (100%).
        var stun = Up("stun");
        Spawn("arta", 3, -12); Spawn("boss", -4, -10);
        Aim("stun", 0, -10, "GameWindow");
        // The stun is allowed while the area blast cools down. Only the tank and the arta show a
        // stun effect.
        Assert.Equal((energy - aoe.energy - stun.energy, 2), (B.curEnergy, Count("enemy_stun")));
        Play.Do($"wait {stun.duration / 2 + 0.2f}");
        Assert.Equal(1, Count("enemy_stun"));
        // In all, cooldown + 0.2 s have passed since the EMP. The tank's stun must be over by
        // then.
        Play.Do($"wait {Data.get<AbilityData>("ability_aoe", DataType.Ability).cooldown - stun.duration / 2}");
        Assert.Equal(0, Count("enemy_stun"));
        Aim("aoe", far.getX(), far.getZ(), "GameWindow");             // the cooldown has run out
        Assert.Equal(energy - 2 * aoe.energy - stun.energy, B.curEnergy);
        Assert.DoesNotContain(far, w.enemyList);
    }

    [Fact]
    public void TheLevelWithEveryEnemyKindIsWon()
    {
        var w = Enter(2, "open_defence", "open_turret");
        var all = Data.get<EnemyData>(DataType.Enemy).ToList();
        // Every controller in AI/ but the towers' own drives an enemy kind; air and ground kinds, a boss with resistances.
        Assert.Equal(typeof(AIController).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(AIController)) && t != typeof(BaseTurretAI)).Select(t => t.Name).OrderBy(n => n),
            all.Select(e => AIController.create(e.aiController).GetType().Name).Distinct().OrderBy(n => n));
        Assert.Null(AIController.create("Nope"));
        Assert.Equal(new[] { LayerType.Ground, LayerType.Air }, all.Select(e => e.layerType).Distinct());
        Assert.Contains(all, e => e.isBoss && e.resistance.Length > 1);
        var killed = new System.Collections.Generic.HashSet<string>();
        // The kill list must cover every enemy kind, so level 2 must field all of them.
        w.onEnemyKilled += e => killed.Add(e.data.name);
        // The foremost enemy's row held half a second, the cannon on armour, defence and overpower whenever ready.
        for (int i = 0; i < 300 && Top == WindowManager.Window.Game; i++)
        {
            Play.Do("tap GameWindow/Abilities/ability_defence", "tap GameWindow/Abilities/ability_turret");
            // The foremost enemy is the one with the lowest x, because enemies advance toward the
            // base at the world's low-x edge.
            var e = w.enemyList.OrderBy(x => x.getX()).FirstOrDefault();
            if (e == null) { EngineHost.RunSeconds(0.5f); continue; }
            // This switches weapons only on a mismatch, so turret 1 is in use exactly when armour
            // is 2 or more.
            if ((e.data.armor >= 2) != (w.playerControl.getCurrentTurret() == 1)) Play.Do("tap GameWindow/WeaponSwitch");
            Play.Do($"press GameWindow 900 {At(0, e.getZ()).Split(' ')[1]}", "wait 0.5", "release");
        }
        Assert.True(GlobalCtx.S.g_playerWin);
        Assert.Equal(all.Select(e => e.name).OrderBy(n => n), killed.OrderBy(n => n));
    }

    // An AI unit that records what the tasks ask of it.
    class Bot : IAIObject
    {
        public Vector3 p; public float speed, dir; public bool move = true, rot, aim, ready = true; public int shots, begins; public Vector3? at; public LayerType layer;
        public Vector3 getPosition() => p; public float getX() => p.x; public float getZ() => p.z; public float getSpeedK() => speed;
        public LayerType getWeaponLayer() => layer; public bool isMoveEnabled() => move; public bool isMoving() => speed != 0;
        public bool isRotating() => rot; public bool isTargeting() => aim; public bool canShoot() => ready;
        /// <summary>
        /// Every shot attempt succeeds and is counted.
        /// </summary>
        public bool tryShoot() => ++shots > 0; public void beginShoot() => begins++; public void endShoot() { } public void enableMove(bool e) => move = e;
        public void setSpeed(float k, bool i) => speed = k; public void setMoveDir(float a, bool i) => dir = a;
        public void setMoveDir(Vector3 d, bool i) => dir = d.dirToAngleDegX0Z();
        public void targetToPos(Vector3 t, bool i = false) => at = t; public void targetToZero(bool i) => at = null;
    }

    [Fact]
    public void AiTasksOnTheirBranches()
    {
        var w = Enter(1);
        // This maps a fraction of the enemy area's width to a field x. For example, X(0.5f) is its
        // middle.
        float X(float k) => k * w.enemyMovingArea.size.x + w.enemyMovingArea.min.x;
        var b = new Bot { p = new Vector3(X(0.8f), 0, 0) };
        // Forward: beyond the mark it drives on, restarting its shoot task, and ends on the mark; short of it, no drive.
        ITask t = new Task_ForwardToX(0.5f, new Task_Shoot(0));
        t.start(b);
        Assert.False(t.process(0.1f, b));
        Assert.Equal((1f, 1, 2), (b.speed, b.shots, b.begins));
        b.p.x = X(0.5f);
        Assert.True(t.process(0.1f, b));
        b.speed = 0; new Task_ForwardToX(0.6f).start(b);
        Assert.Equal(0, b.speed);
        t = new Task_RetreatToX(0.9f); t.start(b);
        Assert.False(t.process(0.1f, b) || b.speed != -1);
        b.p.x = X(0.9f);
        Assert.True(t.process(0.1f, b));
        b.speed = 0; Assert.True(new Task_ForwardToX(0.1f).process(0, b));   // stopped
        // Heading to a point (away when retreating): waits for the body, then the turret unless told not to.
        b.p.x = X(0.5f);
        new Task_SetMoveDirToPos(0.9f, true).start(b);
        Assert.True(Math.Abs(b.dir) > 90);
        t = new Task_SetMoveDirToPos(0.9f, 0.5f); b.at = Vector3.one; t.start(b);
        // Start turns the move direction to 0 and drops any turret target.
        Assert.Equal((0f, (Vector3?)null), (b.dir, b.at));
        b.rot = true; Assert.False(t.process(0, b));
        b.rot = false; b.aim = true; Assert.False(t.process(0, b));
        Assert.True(new Task_SetMoveDirToPos(0.9f, 0.5f).noWaitTargeting().process(0, b));
        t = new Task_SetMoveDir(90); t.start(b);
        Assert.False(t.process(0, b)); b.aim = false; Assert.True(t.process(0, b) && b.dir == 90);
        t = new Task_SetSpeed(0.5f); t.start(b); Assert.True(t.process(0, b) && b.speed == 0.5f);
        t = new Task_Stop(); t.start(b); Assert.True(t.process(0, b) && b.speed == 0);
        t = new Task_Wait(1); t.start(b); Assert.False(t.process(0.6f, b)); Assert.True(t.process(0.6f, b));
        b.ready = false; Assert.False(new Task_WaitCanShoot().process(0, b)); b.ready = true;
        // A group with a condition starts only while it holds and, after a full pass, ends once it no longer does.
        var g = new TaskGroup(new Cond_BaseReached()).add(new Task_Wait(0.1f)).add(new Task_Shoot(0));
        g.start(b); b.shots = 0;
        Assert.True(g.process(1, b));
        b.move = false;
        Assert.False(g.process(1, b) || g.process(1, b));
        b.move = true;
        Assert.False(g.process(1, b)); Assert.True(g.process(1, b));
        Assert.Equal(2, b.shots);
        Assert.True(new TaskGroup().process(1, b));
        // The base: a live building, else the world's edge at the unit's z; random base-line points kept while turning.
        new Task_TargetToBase().start(b);
        Assert.Contains(B.aliveBuildings, x => x.transform.position == b.at);
        // PlayerBase.S is shared, so its buildings are put back before the assert can fail.
        var keep = B.aliveBuildings.ToList(); B.aliveBuildings.Clear();
        b.p.z = 3; new Task_TargetToBase().start(b);
        B.aliveBuildings.AddRange(keep);
        Assert.Equal(new Vector3(w.worldSize.min.x, 0, 3), b.at);
        b.at = null; b.aim = true; new Task_TargetToRandom().start(b);
        Assert.Null(b.at);
        b.aim = false; t = new Task_TargetToRandom(); t.start(b);
        Assert.True(t.process(0, b) && b.at.Value.x == w.targetBaseX);
        t = new Task_TargetToRandomShoot(0.2f); t.start(b); b.shots = 0;
        Assert.False(t.process(0.1f, b)); Assert.True(t.process(0.1f, b));
        t = new Task_TargetAndHold(1, 0.5f, 0.5f); t.start(b); b.at = null;
        Assert.False(t.process(0.1f, b)); Assert.Equal((w.targetBaseX, 3), (b.at.Value.x, b.shots));
        // Wandering: the hold-and-shoot task joins after the delay (again after a restart), and it never ends.
        var m = new Task_MoveToRandomAndShoot(1, 5, 1, 2); m.start(b); b.shots = 0;
        Assert.False(m.process(0.6f, b)); Assert.Equal(0, b.shots);
        Assert.False(m.process(0.6f, b)); Assert.Equal(1, b.shots);
        m.stop(b); m.start(b); m.process(0.6f, b);
        Assert.Equal(1, b.shots);
        // An enemy on the weapon's layer (any layer: any enemy): aimed at for the aim time, or less once on it, then shot at.
        var heli = Spawn("heli", 10, 5);
        b.layer = LayerType.Air; b.aim = true; b.shots = 0;
        t = new Task_TargetToEnemyShoot(1, 0.2f); t.start(b);
        Assert.False(t.process(0.5f, b)); Assert.Equal((heli.transform.position, 0), (b.at.Value, b.shots));
        b.aim = false; Assert.False(t.process(0.1f, b)); Assert.True(t.process(0.1f, b));
        // With any layer the task finds the helicopter and keeps going until it dies.
        b.layer = LayerType.Any; t.start(b); Assert.False(t.process(0, b));
        heli.kill(); Assert.True(t.process(0, b));
        // With no enemy on its layer, the task ends at once.
        b.layer = LayerType.Air; t.start(b); Assert.True(t.process(0, b));
    }
}
