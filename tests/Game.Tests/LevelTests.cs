/*
 * Checks that playing a saved profile builds the battle world. It creates a profile, restarts in
 * the same data folder and plays that slot. Then it inspects the ground under the screen centre,
 * the turret set, the enemy counts, the base buildings and their health bars.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void EnteringTheLevelFromASavedProfileBuildsTheWorld()
    {
        string dir = Play.Start();
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileNew/Create");
        // Restarting in the same folder means the slot played next is the one the new start finds
        // there, not the object created above.
        Play.Start(dir);
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileExisting/Play", "wait 1");

        var world = GameWorld.S;
        Assert.NotNull(world);
        // A ray through the screen centre must hit the ground plane, and the hit point must lie
        // inside worldSize.
        Assert.True(world.pointerToX0Z(new Vector2(Screen.width / 2f, Screen.height / 2f), out var ground));
        Assert.True(world.worldSize.Contains(ground));

        var turrets = world.playerControl.GetComponentInChildren<ttGizmoView>().GetComponentsInChildren<ChildTurret>(true);
        // Clones carry a "(Clone)" suffix, which is stripped before comparing. The true in the
        // line above also collects inactive turrets, so both guns appear in child order.
        Assert.Equal(new[] { "minigun", "cannon" }, turrets.Select(t => t.name.Replace("(Clone)", "")));
        Assert.True(turrets[0].gameObject.activeSelf && !turrets[1].gameObject.activeSelf);
        Assert.Single(BarManager.S.reloadBars);    // the cannon shows its reload

        Assert.True(world.levelPlayer.getEnemiesMax() > 0);
        Assert.Equal(world.levelPlayer.getEnemiesMax(), world.levelPlayer.getEnemiesLeft());
        Assert.NotEmpty(world.pool.Root.GetComponentsInChildren<Enemy>(true));

        // Empty strings mark free building slots and are dropped, so only the equipped names are
        // compared.
        var used = GameManager.battleProfile.usedBuildings.Where(n => n != "").ToArray();
        var buildings = PlayerBase.S.aliveBuildings;
        Assert.Equal(new[] { "barracks", "depot" }, used);
        Assert.Equal(used, PlayerBase.S.slots.Take(2).Select(s => s.name));
        // The base's maxHP must equal the sum of its buildings' maxHp.
        Assert.Equal(PlayerBase.S.maxHP, buildings.Sum(b => b.damageable.maxHp));

        // Each building takes 10 damage, and one frame runs so the bars can update. After that
        // each building must have its own bar, showing its getBarProgress and below full.
        foreach (var b in buildings) b.damageable.onDamage(10);
        EngineHost.RunFrames(1);
        Assert.Equal(buildings.Count, BarManager.S.hpBars.Count);
        foreach (var b in buildings) Assert.Equal(b.getBarProgress(), BarManager.S.hpBars[b].value);
        Assert.True(BarManager.S.hpBars.Values.All(bar => bar.value < 1));
    }
}
