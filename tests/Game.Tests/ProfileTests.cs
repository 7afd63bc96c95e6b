/*
 * Exercises profile slots through both menu commands and direct calls to the profile manager. It
 * covers creation, delete with cancel and confirm, a save and load round trip, a damaged file, the
 * daily visit credit and a save dropped into the external subfolder. Each test starts in a fresh
 * temporary folder, and a restart with the same folder reads back what was written. The slot shown
 * as Slot2 is profile id 1 and is stored as profile1.xml.
 */
using System;
using System.IO;
using Core;
using GameData;
using UnityEngine;
using Xunit;

public class ProfileTests
{
    [Fact]
    public void SlotsCreateSurviveRestartDeleteAndPlay()
    {
        string dir = Play.Start();
        Play.Do("tap MainMenuWindow/Start", "tap Slot2/ProfileNew/Create");
        // A new profile starts with the configured startup silver.
        Assert.Contains("Slot2/ProfileExisting(Clone)/Silver: " + Data.globals.startupSilver, Play.Do("screen"));

        Play.Start(dir);
        // Cancel must leave the file in place. The Ok tap below deletes it and turns the slot back
        // into ProfileNew.
        Play.Do("tap MainMenuWindow/Start", "tap Slot2/ProfileExisting/Delete", "tap ProfileDeleteWindow/Cancel");
        Assert.True(File.Exists(Path.Combine(dir, "profile1.xml")));
        Play.Do("tap Slot2/ProfileExisting/Delete", "tap ProfileDeleteWindow/Ok");
        Assert.False(File.Exists(Path.Combine(dir, "profile1.xml")));
        Assert.Contains("Slot2/ProfileNew(Clone)/Create", Play.Do("screen"));

        // Escape from the slot list returns to the main menu.
        Play.Do("key escape");
        Assert.Equal(UI.WindowManager.Window.MainMenu, GameManager.S.windowManager.topWindowId);

        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileNew/Create", "tap Slot1/ProfileExisting/Play");
        // Playing slot 1 starts loading with profile id 0 as the menu profile, not in child mode.
        Assert.Equal(GameManager.State.LoadingGame, GameManager.S.currentStateId);
        Assert.Equal(0, GameManager.menuProfile.getId());
        Assert.False(GameManager.battleProfile.IsChildMode);
    }

    [Fact]
    public void SavedProfileLoadsBackEqual()
    {
        Play.Start();
        Profile p = GameManager.S.profiles.create(0);
        p.changeGold(7);
        p.changeSilver(-3);
        p.setCurrentLevel(2);
        p.doUpgrade("minigun_damage", 2);
        // The win flag is set before onMissionEnded so the mission counts as won. After reload,
        // checkAchievments reports win_missions with counter 1.
        GlobalCtx.S.g_playerWin = true;
        p.onMissionEnded();
        p.setTutorialShown("IntermissionWindow");
        p.save();

        // A separate manager loads again, so the checks see what save wrote rather than the object
        // changed above.
        var fresh = new ProfileManager();
        fresh.load();
        Profile q = fresh.get(0);
        Assert.Equal(Data.globals.startupGold + 7, q.getGold());
        Assert.Equal(Data.globals.startupSilver - 3, q.getSilver());
        Assert.Equal(2, q.getCurrentLevel());
        Assert.Equal(2, q.getUpgradeLevel("minigun_damage"));
        Assert.True(q.isTutorialShown("IntermissionWindow"));
        var ach = q.checkAchievments();
        Assert.Equal("win_missions", ach.getName());
        Assert.Equal(1, ach.getCounter());
    }

    [Fact]
    public void EmptySlotCannotBeSelectedAndDamagedFileEmptiesOnlyItsSlot()
    {
        string dir = Play.Start();
        var profiles = GameManager.S.profiles;
        // Selecting an empty slot fails and leaves no current profile.
        Assert.False(profiles.select(1));
        Assert.Null(profiles.getCurrent());

        profiles.create(0);
        profiles.create(1);
        // Slot 1's file is cut off mid-element. After load, slot 0 still comes back while only
        // slot 1 is empty.
        File.WriteAllText(Path.Combine(dir, "profile1.xml"), "<Profile class=\"Core.Profile\"><i__gold>x");
        profiles.load();
        Assert.NotNull(profiles.get(0));
        Assert.Null(profiles.get(1));
    }

    [Fact]
    public void DailyVisitCreditsOncePerDayAndCountsDays()
    {
        string dir = Play.Start();
        Profile p = GameManager.S.profiles.create(0);
        int silver = p.getSilver();
        // The first visit of the day returns 1 and credits everyDay[0]. A second call on the same
        // day returns 0 and credits nothing.
        Assert.Equal(1, p.DoVisitToday());
        Assert.Equal(silver + Data.globals.everyDay[0], p.getSilver());
        Assert.Equal(0, p.DoVisitToday());
        Assert.Equal(silver + Data.globals.everyDay[0], p.getSilver());

        // The last visit was yesterday: today is the second day in a row.
        string file = Path.Combine(dir, "profile0.xml");
        string today = DateTime.Now.ToString("yyyy-MM-dd"), yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
        // Every occurrence of today's date in the file becomes yesterday's. The reloaded profile
        // then counts today as day 2, and both GetDaysInGame and visit_days report 2.
        File.WriteAllText(file, File.ReadAllText(file).Replace(today, yesterday));
        GameManager.S.profiles.load();
        p = GameManager.S.profiles.get(0);
        Assert.Equal(2, p.DoVisitToday());
        Assert.Equal(2, p.GetDaysInGame());
        Assert.Equal(2, p.getAchievments().Find(a => a.getName() == "visit_days").getCounter());
    }

    [Fact]
    public void ExternalSaveIsMovedOnceAndKept()
    {
        string dir = Play.Start();
        GameManager.S.profiles.create(2).changeGold(11);
        GameManager.S.profiles.get(2).save();
        string local = Path.Combine(dir, "profile2.xml"), external = Path.Combine(dir, "external", "profile2.xml");
        // The save is moved into the external subfolder. The next start removes it from there,
        // leaves profile2.xml.external in the data folder and restores slot 2 with startup gold
        // plus 11.
        File.Move(local, external);

        Play.Start(dir);
        Assert.False(File.Exists(external));
        Assert.True(File.Exists(local + ".external"));
        Assert.Equal(Data.globals.startupGold + 11, GameManager.S.profiles.get(2).getGold());
    }
}
