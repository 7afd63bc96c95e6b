using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameData;
using Level;
using UI;
using UnityEngine;
using Xunit;

// The player's weapons and the buildings, each in a battle entered from the slot list.
public class ArsenalWeaponTests
{
    static WindowManager.Window Top => GameManager.S.windowManager.topWindowId;
    static PlayerBase B => PlayerBase.S;

    // A saved profile in slot 1 at level 2 with the items given opened (bought) and equipped, played into the battle
    // after the `shop` commands; the level's own waves are held so only the test's enemies take the field.
    static GameWorld Enter(string weapons, string buildings = "", params string[] shop)
    {
        Play.Start();
        var p = GameManager.S.profiles.create(0);
        p.setCurrentLevel(1);
        foreach (var t in Data.globals.tutorial) p.setTutorialShown(t.window);
        string[] w = weapons.Split(' '), b = buildings.Split(' ');
        foreach (var n in w.Concat(b).Where(n => n != "")) p.doUpgrade("open_" + n, 1);
        w.CopyTo(p.usedWeapons, 0); b.CopyTo(p.usedBuildings, 0);
        p.save();
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileExisting/Play", "wait 2", "tap DailyRewardWindow/Next");
        Play.Do(shop);
        for (int i = 0; i < 4 && Top != WindowManager.Window.Game; i++)
            Play.Do(Top == WindowManager.Window.Equipment ? "tap EquipmentWindow/Start" : "tap IntermissionWindow/Next", "wait 2");
        Hold(true);
        return GameWorld.S;
    }

    static void Hold(bool on) => typeof(LevelPlayer).GetField("_isStopped", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameWorld.S.levelPlayer, on);

    static Enemy Spawn(string name, float x, float z)
    {
        var e = CmdEnemyWave.spawnEnemy(new CommandCtx(), new DataRef(name, DataType.Enemy), Vector3.zero);
        e.transform.localPosition = new Vector3(x, 0, z);
        return e;
    }

    // A single touch over field depth z (the camera looks down from y 45 with a 60° view, 720 px high) held for
    // `seconds`: the turret moves to z and fires straight ahead.
    static void Fire(float z, float seconds) =>
        Play.Do($"press GameWindow 900 {Math.Round(360 + z / (45 * MathF.Tan(30 * Mathf.Deg2Rad)) * 360)}", $"wait {seconds}", "release");

    // Bought in the shop and equipped in the loadout; the beam's damage grows from minDamage (10/s) by 20/s: 7 in the
    // first half second, the jeep's 20 hp in a second. The beam is drawn while the finger is down.
    [Fact]
    public void LaserFromTheShopRampsUpAndKills()
    {
        Enter("minigun cannon", "", "tap IntermissionWindow/Guns", "tap GunsTab/open_laser", "tap UpgradeDlgWindow/Upgrade",
            "tap UpgradeDlgWindow/Close", "tap IntermissionWindow/Next", "tap IntermissionWindow/Next",
            "press EquipmentWindow/Guns/Item3/EquipmentItem 10 10", "drag 60 60 EquipmentWindow/Guns/Slot1/EquipmentSlot", "release");
        Assert.Equal(new[] { "laser", "cannon" }, GameManager.menuProfile.usedWeapons);
        var jeep = Spawn("jeep", 0, 0).damageable;
        Play.Do("press GameWindow 900 360", "wait 0.5");
        var beam = GameWorld.S.GetComponentsInChildren<LineRenderer>().Single();
        Assert.Equal(13, jeep.curHp);
        Assert.Equal(jeep.transform.position.x - 1.5f, beam.positions[1].x, 1);
        int kills = GlobalCtx.S.g_killCount;
        Play.Do("wait 0.8", "release");
        Assert.Equal(kills + 1, GlobalCtx.S.g_killCount);
        Assert.False(beam.gameObject.activeSelf);
    }

    // One volley of two rockets, each blasting 15 on every enemy within 3: two jeeps side by side both fall. Guided
    // rockets leave the way the turret is aimed (a second finger's aim: targetTo, then fire) and steer into a jeep.
    [Fact]
    public void RocketsSplashAndGuidedRocketsSteer()
    {
        var w = Enter("rocket guided_rocket");
        Spawn("jeep", 0, 0); Spawn("jeep", 0, 2.5f);
        Fire(0, 0.1f);
        Play.Do("wait 2", "tap GameWindow/WeaponSwitch");
        Assert.Equal(2, GlobalCtx.S.g_killCount);
        w.playerControl.targetTo(Spawn("jeep", 10, 8).transform.position);
        Play.Do("wait 0.5");
        w.playerControl.doFire();
        Play.Do("wait 2");
        Assert.Equal(3, GlobalCtx.S.g_killCount);
    }

    // The bolt hits one jeep for 100% of 20 and jumps to the two others for 60% and 30%, its lightning between them.
    [Fact]
    public void TeslaChainsThroughItsDamageTable()
    {
        var w = Enter("tesla minigun");
        var jeeps = new[] { Spawn("jeep", 0, 0), Spawn("jeep", 5, 8), Spawn("jeep", 5, -8) };
        bool drawn = false;
        Fire(0, 0.1f);
        for (int i = 0; i < 15; i++, Play.Do("wait 0.1"))
            drawn |= w.GetComponentsInChildren<LineTracker>().Any(l => jeeps.Any(j => j.gameObject == l.endObject));
        Assert.True(drawn);
        Assert.False(jeeps[0].isAlive());
        Assert.Equal(new[] { 8, 14 }, jeeps.Skip(1).Select(j => j.damageable.curHp).OrderBy(h => h));
    }

    // Every 0.5 s the beam drains 4 and slows the jeep to half speed (icing material); while it drains, energy comes back
    // 2 every 0.5 s (the first after 1.5 s). The fifth drain kills.
    [Fact]
    public void AbsorberDrainsSlowsAndRestoresEnergy()
    {
        Enter("absorber minigun");
        B.spentEnergy(50);
        var jeep = Spawn("jeep", 0, 0);
        Play.Do("press GameWindow 900 360", "wait 1");
        float x = jeep.transform.position.x;
        Play.Do("wait 0.7");
        Assert.Equal((4, 52), (jeep.damageable.curHp, B.curEnergy));
        Assert.Equal(-1.4f, jeep.transform.position.x - x, 1);
        Assert.StartsWith("icing", jeep.bodyRenderer.materials[1].name);
        Play.Do("wait 0.6", "release");
        Assert.Equal(1, GlobalCtx.S.g_killCount);
    }

    // Energy 100 + 50 restored 2 every 0.5 s; hit points 100 + 50 repaired 5 every 0.5 s, a destroyed temporary house
    // rebuilt; the turret shield 20 + 30 strong and 6 + 2 deep.
    [Fact]
    public void GeneratorsAddEnergyHitPointsAndShield()
    {
        var w = Enter("minigun cannon", "energy_gen hp_gen shield_gen");
        Assert.Equal((150, 150), (B.maxEnergy, B.maxHP));
        B.spentEnergy(60);
        Assert.Contains("Energy: 0.6\n", Play.Do("wait 0.1", "screen"));
        Assert.Contains("Energy: 0.63\n", Play.Do("wait 1.2", "screen"));
        var house = B.aliveBuildings[0];
        B.aliveBuildings[2].damageable.onDamage(10);
        house.damageable.onDamage(-1);
        Assert.False(house.gameObject.activeSelf);
        Play.Do("wait 6");
        Assert.True(house.gameObject.activeSelf);
        Assert.Contains(house, B.aliveBuildings);
        Assert.Equal((B.maxHP, B.maxHP), (B.curHP, B.aliveBuildings.Sum(x => x.damageable.curHp)));
        // The hit-point generator destroyed after a hit: its 50 go, and the buildings left hold the base's HP.
        BaseBuilding Slot(string name) => B.aliveBuildings.First(x => x.transform.parent.name == name);
        Slot("energy_gen").damageable.onDamage(10);
        Slot("hp_gen").damageable.onDamage(-1);
        Assert.Equal((100, B.curHP), (B.maxHP, B.aliveBuildings.Sum(x => x.damageable.curHp)));
        var shield = w.playerControl.GetComponentInChildren<TurretShield>();
        Assert.Equal(8, shield.transform.localScale.z);
        shield.onDamage(40);
        Assert.True(shield.GetComponent<Collider>().enabled);
    }

    // Each tower aims and fires by itself (bullets flying away from the base): the minigun and the cannon at the tank, the
    // anti-air rockets at the helicopter, which nothing else can hit.
    [Fact]
    public void TowersFireAtTheirOwnLayers()
    {
        var w = Enter("minigun cannon", "mg_tower cannon_tower aa_tower");
        var heli = Spawn("heli", 10, 0).damageable;
        var tank = Spawn("tank", 10, 8).damageable;
        var seen = new HashSet<string>();
        for (int i = 0; i < 100 && (seen.Count < 3 || heli.curHp == heli.maxHp || tank.curHp == tank.maxHp); i++, Play.Do("wait 0.1"))
            foreach (var b in w.bullets.GetComponentsInChildren<BulletBase>()) if (b.transform.right.x > 0) seen.Add(b.name);
        Assert.Equal(new[] { "bullet_mg(Clone)", "rocket(Clone)", "shell(Clone)" }, seen.OrderBy(n => n));
        Assert.True(heli.curHp < heli.maxHp && tank.curHp < tank.maxHp);
    }

    // Cooldowns take half as long (mines: 10 s, not 20) and the level's silver (100) is worth 1.5 times as much.
    [Fact]
    public void SpeedUpHalvesCooldownsAndRaisesSilver()
    {
        var w = Enter("minigun cannon", "speedup");
        var ready = GameHost.Find("GameWindow/Abilities/ability_mines/pReady");
        Play.Do("tap GameWindow/Abilities/ability_mines", "wait 9.8");
        Assert.False(ready.activeSelf);
        Play.Do("wait 0.4");
        Assert.True(ready.activeSelf);
        Hold(false);
        w.instantWin();
        Play.Do("wait 0.5");
        Assert.Equal(150 + 50, GlobalCtx.S.g_silverBonus);                 // and the unscaled 50 for an unharmed base
    }
}
