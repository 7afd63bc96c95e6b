/*
 * Drives the between-mission screens of a saved profile: upgrade purchases and refusals, the bank
 * with the in-app store, equipment drag and drop, the equip dialog, achievements, the rate dialog
 * and the help slides. Most tests create profile 0 with every tutorial marked shown, save it, play
 * it from slot 1 and dismiss the daily reward. Checks read the host's screen dump, the top window
 * id and the menu profile. Some also search the saved XML to confirm a change reached the file.
 */
using System.Linq;
using System.IO;
using Core;
using GameData;
using GameData.Upgrades;
using UI;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Top is the window currently in front, and P is the profile the menus act on.
    /// </summary>
    static WindowManager.Window Top { get { return GameManager.S.windowManager.topWindowId; } }
    static Profile P { get { return GameManager.menuProfile; } }

    // A saved profile in slot 1 at the given level (read once the data is loaded) with its tutorials shown, played from the slot list.
    static string Enter(System.Func<int> level)
    {
        string dir = Play.Start();
        var p = GameManager.S.profiles.create(0);
        // level is called only here, after Play.Start, because Data.globals is read inside it.
        p.setCurrentLevel(level());
        foreach (var t in Data.globals.tutorial) p.setTutorialShown(t.window);
        p.save();
        // The wait gives loading time to reach the daily reward window, which Next dismisses.
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileExisting/Play", "wait 2", "tap DailyRewardWindow/Next");
        return dir;
    }

    // A touch from one object to another: the finger goes down on `from`, moves, and lifts over `to`.
    static void Drag(string from, string to)
    {
        Play.Do("press " + from + " 10 10", "drag 60 60");
        // The target is set as the hovered object by hand, and one frame runs before release, so
        // the release is taken as a drop on `to`.
        UICamera.hoveredObject = GameHost.Find(to);
        EngineHost.RunFrames(1);
        Play.Do("release");
    }

    [Fact]
    public void BoughtUpgradeChangesCostLevelMoneyAndValue()
    {
        string dir = Enter(() => Data.globals.turretTreeUnlock);
        var up = Data.get<UpgradeData>("minigun_damage", DataType.Upgrade);
        var minigun = Data.get<PlayerTurretData>("minigun", DataType.PlayerTurret);
        int silver = P.getSilver(), damage = P.getUpgradedData(minigun).damage;
        // At level 0 the dialog shows the cost of level 1.
        Assert.Contains("UpgradeDlgWindow(Clone)/Cost: " + up.getCost(1), Play.Do("tap IntermissionWindow/Next", "tap GunsTab/minigun_damage", "screen"));

        // After buying, the level is 1 and silver drops by getCost(1); for example 500 silver and
        // a cost of 100 leave 400. The dialog then shows the level 2 cost and the new damage, the
        // tab shows 1 out of the max level, and the file lists the upgrade.
        string screen = Play.Do("tap UpgradeDlgWindow/Upgrade", "screen");
        int value = P.getUpgradedData(minigun).damage;
        Assert.Equal(1, P.getUpgradeLevel(up));
        Assert.Equal(silver - up.getCost(1), P.getSilver());
        Assert.True(value > damage);
        Assert.Contains("UpgradeDlgWindow(Clone)/Cost: " + up.getCost(2), screen);
        Assert.Contains("UpgradeDlgWindow(Clone)/Param/Current: " + value, screen);
        Assert.Contains("GunsTab/minigun_damage/Level: 1/" + up.getMaxLevel(), screen);
        Assert.Contains("MoneyPanel(Clone)/Silver: " + P.getSilver(), screen);
        Assert.Contains("<s_name>minigun_damage</s_name>", File.ReadAllText(Path.Combine(dir, "profile0.xml")));
    }

    [Fact]
    public void PrerequisitePurseAndMaxLevelRefuse()
    {
        Enter(() => Data.globals.turretTreeUnlock);
        int gold = P.getGold(), silver = P.getSilver();
        // minigun_firerate needs minigun_damage first: the prerequisite is drawn and the button is disabled.
        Assert.Contains("UpgradeDlgWindow(Clone)/Upgrade (disabled)", Play.Do("tap IntermissionWindow/Next", "tap GunsTab/minigun_firerate", "screen"));
        Assert.NotNull(GameHost.Find("UpgradeDlgWindow/Needs/imgPr1"));
        // Tapping the disabled button does nothing, so the level stays 0.
        Play.Do("tap UpgradeDlgWindow/Upgrade", "tap UpgradeDlgWindow/Close");
        Assert.Equal(0, P.getUpgradeLevel("minigun_firerate"));

        // An opening upgrade already owned is at its max level: no cost, button disabled.
        string screen = Play.Do("tap GunsTab/open_minigun", "screen");
        Assert.Contains("UpgradeDlgWindow(Clone)/Upgrade (disabled)", screen);
        Assert.DoesNotContain("UpgradeDlgWindow(Clone)/Cost:", screen);
        Play.Do("tap UpgradeDlgWindow/Close");

        // An empty purse opens the bank and changes nothing.
        P.changeSilver(-silver);
        Play.Do("tap GunsTab/minigun_damage", "tap UpgradeDlgWindow/Upgrade");
        // The Upgrade tap opens the bank window instead of buying.
        Assert.Equal(WindowManager.Window.Bank, Top);
        Assert.Equal(0, P.getUpgradeLevel("minigun_damage"));
        Assert.Equal(0, P.getSilver());
        Assert.Equal(gold, P.getGold());
    }

    [Fact]
    public void StoreRefusesUnlessConfirmedThenCreditsAndStopsAutoAds()
    {
        string dir = Enter(() => 0);
        int gold = P.getGold(), silver = P.getSilver();
        // The bank is reached from the intermission money panel, and the short wait lets the store
        // answer.
        Play.Do("tap IntermissionWindow/MoneyPanel/Bank", "wait 0.1");
        Assert.Contains("auto:True", AdManager.S.GetStatusString());
        // Without confirmation the purchase reports cancelled, both balances stay put and no
        // real-money flag is set.
        Assert.Contains("BankWindow(Clone)/Status: " + LocDB.Get("#bank_cancelled"), Play.Do("tap BankWindow/gold_pack/Buy", "wait 0.1", "screen"));
        Assert.Equal(gold, P.getGold());
        Assert.Equal(silver, P.getSilver());
        Assert.False(P.hasSpentRealMoney());

        // The next purchase succeeds. gold_pack must credit the gold and silver of ingameShop[1],
        // save the real-money flag and turn automatic ads off.
        Store.InAppStore.ConfirmNextPurchase();
        Assert.Contains("BankWindow(Clone)/Status: " + LocDB.Get("#bank_paid"), Play.Do("tap BankWindow/gold_pack/Buy", "wait 0.1", "screen"));
        var item = Data.globals.ingameShop[1];
        Assert.Equal(gold + item.gold, P.getGold());
        Assert.Equal(silver + item.silver, P.getSilver());
        Assert.True(P.hasSpentRealMoney());
        Assert.Contains("<b__realMoney>true</b__realMoney>", File.ReadAllText(Path.Combine(dir, "profile0.xml")));
        Assert.Contains("auto:False", AdManager.S.GetStatusString());
    }

    [Fact]
    public void DroppingItemsSwapsAsTheHandlerSays()
    {
        string dir = Enter(() => Data.globals.buildingTreeUnlock);
        // Three Next taps step from the intermission window to the equipment window. At this level
        // the starting buildings are barracks, depot and one free slot.
        Play.Do("tap IntermissionWindow/Next", "tap IntermissionWindow/Next", "tap IntermissionWindow/Next");
        Assert.Equal(WindowManager.Window.Equipment, Top);
        Assert.Equal(new[] { "barracks", "depot", "" }, P.usedBuildings);

        // The depot, already in slot 2, dropped on slot 1: the two swap.
        Drag("EquipmentWindow/Buildings/Item2/EquipmentItem", "EquipmentWindow/Buildings/Slot1/EquipmentSlot");
        Assert.Equal(new[] { "depot", "barracks", "" }, P.usedBuildings);
        // A gun dropped on a building slot is ignored.
        Drag("EquipmentWindow/Guns/Item1/EquipmentItem", "EquipmentWindow/Buildings/Slot3/EquipmentSlot");
        Assert.Equal(new[] { "depot", "barracks", "" }, P.usedBuildings);
        // A gun dropped on one gun slot while the other is empty takes its slot.
        P.usedWeapons[0] = "";
        // The minigun leaves slot 1 for the free slot 2. The cannon is then dropped on the now
        // free slot 1.
        Drag("EquipmentWindow/Guns/Item1/EquipmentItem", "EquipmentWindow/Guns/Slot2/EquipmentSlot");
        Assert.Equal(new[] { "", "minigun" }, P.usedWeapons);
        Drag("EquipmentWindow/Guns/Item2/EquipmentItem", "EquipmentWindow/Guns/Slot1/EquipmentSlot");
        Assert.Equal(new[] { "cannon", "minigun" }, P.usedWeapons);
        // The saved file lists the buildings in their new order. Carriage returns are removed so
        // the check holds with either line ending.
        Assert.Contains("<s>depot</s>\n\t\t<s>barracks</s>", File.ReadAllText(Path.Combine(dir, "profile0.xml")).Replace("\r", ""));

        Play.Do("tap EquipmentWindow/Start");
        Assert.Equal(GameManager.State.LoadingGame, GameManager.S.currentStateId);
    }
    [Fact]
    public void ItemDialogEquipsAnOwnedItemInTheFirstFreeSlot()
    {
        Play.Start();
        var p = GameManager.S.profiles.create(0);
        // Owning open_energy_gen puts energy_gen in the list as Item3. Equip then places it in the
        // first free building slot, the third.
        p.doUpgrade("open_energy_gen", 1);
        p.setCurrentLevel(Data.globals.buildingTreeUnlock);
        foreach (var t in Data.globals.tutorial) p.setTutorialShown(t.window);
        p.save();
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileExisting/Play", "wait 2", "tap DailyRewardWindow/Next",
            "tap IntermissionWindow/Next", "tap IntermissionWindow/Next", "tap IntermissionWindow/Next",
            "tap EquipmentWindow/Buildings/Item3/EquipmentItem");
        Assert.Equal(WindowManager.Window.EquipmentDlg, Top);
        Play.Do("tap EquipmentDlgWindow/Equip");
        Assert.Equal(new[] { "barracks", "depot", "energy_gen" }, P.usedBuildings);
    }

    [Fact]
    public void AchievementsListRateDialogAndHelpSlides()
    {
        Play.Start();
        var p = GameManager.S.profiles.create(0);
        foreach (var t in Data.globals.tutorial) p.setTutorialShown(t.window);
        // The win counter is set to rateShowPeriod so the rate dialog opens on entering.
        p._winCounter = GameConstants.rateShowPeriod;
        p.save();
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileExisting/Play", "wait 2", "tap DailyRewardWindow/Next");
        // Enough wins: the rate dialog once, not on the next visit.
        Assert.Equal(WindowManager.Window.GameRate, Top);
        Play.Do("tap GameRateWindow/Later");
        Assert.Equal(WindowManager.Window.Intermission, Top);
        string list = Play.Do("tap IntermissionWindow/Medals", "screen");
        Assert.Equal(WindowManager.Window.Achievements, Top);
        // Every achievement in the data must have a named row in the list.
        foreach (var a in Data.get<GameData.Achievments.AchievmentData>(DataType.Achievment))
            Assert.Contains("AchievementsWindow(Clone)/List/" + a.name + "/Name: ", list);
        // Two escapes back out to the slot list. Playing again shows the intermission directly:
        // neither the rate dialog nor the daily reward appears a second time.
        Play.Do("key escape", "key escape", "wait 2", "tap Slot1/ProfileExisting/Play", "wait 2");
        Assert.Equal(WindowManager.Window.Intermission, Top);

        // Help: every slide steps on to the next, the last back to the main menu.
        Play.Do("tap IntermissionWindow/Back", "wait 2", "key escape", "tap MainMenuWindow/Help");
        int slides = 0;
        // The cap of 30 taps makes a help sequence that never ends fail instead of looping
        // forever. Between 2 and 29 slides are expected.
        for (; Top == WindowManager.Window.GameTutorial && slides < 30; slides++)
            Play.Do("tap GameTutorialWindow/Continue", "wait 0.1");
        Assert.InRange(slides, 2, 29);
        Assert.Equal(WindowManager.Window.MainMenu, Top);
    }
}
