/*
 * Covers the path from the slot list into the intermission: the daily reward on a new day, locked
 * and unlocked intermission tabs, and tutorials shown only once per profile. Enter starts the
 * host, optionally in an existing data folder, creates the slot-1 profile only when the slot is
 * empty, and taps Play; it returns the folder so a later call can reopen the same saved profile.
 * Windows are checked through the top window id and the text of Play.Do("screen").
 */
using System;
using System.IO;
using GameData;
using UI;
using Xunit;

public class IntermissionTests
{
    static WindowManager.Window Top { get { return GameManager.S.windowManager.topWindowId; } }

    // A saved profile in slot 1 at the given level (its tutorials marked shown unless asked), played from the slot list.
    static string Enter(int level, bool tutorials = false, string dir = null)
    {
        dir = Play.Start(dir);
        // When the folder is reused and the slot already holds a profile, the level and tutorials
        // arguments are ignored and the saved profile is played.
        if (GameManager.S.profiles.get(0) == null)
        {
            var p = GameManager.S.profiles.create(0);
            p.setCurrentLevel(level);
            if (!tutorials) foreach (var t in Data.globals.tutorial) p.setTutorialShown(t.window);
            p.save();
        }
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileExisting/Play", "wait 2");
        return dir;
    }

    [Fact]
    public void DailyRewardOnNewDayThenIntermissionAndBackToSlots()
    {
        string dir = Enter(0);
        // Expected balance: the starting silver plus the first day's prize.
        int silver = Data.globals.startupSilver + Data.globals.everyDay[0];
        var screen = Play.Do("screen");
        Assert.Equal(WindowManager.Window.DailyReward, Top);
        Assert.Contains("Day1/Today: Today", screen);
        Assert.DoesNotContain("Day2/Today", screen);
        Assert.Equal(silver, GameManager.menuProfile.getSilver());
        // Level index 0 is shown as level 1.
        Assert.Contains("IntermissionWindow(Clone)/Level: 1", Play.Do("tap DailyRewardWindow/Next", "screen"));
        Assert.Equal(WindowManager.Window.Intermission, Top);

        // The slot list shows the same silver, so the reward was saved with the profile.
        Assert.Contains("Slot1/ProfileExisting(Clone)/Silver: " + silver, Play.Do("tap IntermissionWindow/Back", "wait 2", "screen"));
        Assert.Equal(WindowManager.Window.SelectProfile, Top);
        Play.Do("tap Slot1/ProfileExisting/Play", "wait 2");
        Assert.Equal(WindowManager.Window.Intermission, Top);
        // Playing again the same day skips the daily reward window and pays nothing more.
        Assert.Equal(silver, GameManager.menuProfile.getSilver());
    }

    [Fact]
    public void LockedTabsExplainAndUnlockedTabsStep()
    {
        Enter(0);
        Play.Do("tap DailyRewardWindow/Next");
        // At level 0 the Guns tab is locked and opens a dialog instead.
        Assert.Contains("CustomDlgWindow(Clone)/Title: " + LocDB.Get("#guns_notavailable_title"), Play.Do("tap IntermissionWindow/Guns", "screen"));
        Play.Do("tap CustomDlgWindow/Close");
        Assert.Contains("CustomDlgWindow(Clone)/Title: " + LocDB.Get("#build_notavailable_title"), Play.Do("tap IntermissionWindow/Buildings", "screen"));
        // Escape closes the dialog; the tab still shown disabled is Actions, the current one.
        Assert.Contains("IntermissionWindow(Clone)/Actions (disabled)", Play.Do("key escape", "screen"));

        // The larger of the two unlock levels opens both tabs; no folder is passed, so this is a
        // fresh host and profile.
        Enter(Math.Max(Data.globals.turretTreeUnlock, Data.globals.buildingTreeUnlock));
        Play.Do("tap DailyRewardWindow/Next");
        // Next steps Actions to Guns to Buildings, Back returns to Guns, and escape goes back one
        // tab at a time before leaving to the slot list.
        Assert.Contains("IntermissionWindow(Clone)/Guns (disabled)", Play.Do("tap IntermissionWindow/Next", "screen"));
        Assert.Contains("IntermissionWindow(Clone)/Buildings (disabled)", Play.Do("tap IntermissionWindow/Next", "screen"));
        Assert.Contains("IntermissionWindow(Clone)/Guns (disabled)", Play.Do("tap IntermissionWindow/Back", "screen"));
        Assert.Contains("IntermissionWindow(Clone)/Actions (disabled)", Play.Do("key escape", "screen"));
        Play.Do("key escape", "wait 2");
        Assert.Equal(WindowManager.Window.SelectProfile, Top);
    }

    [Fact]
    public void TutorialShownOncePerProfile()
    {
        // With tutorials left unshown, the intermission opens with the actions tutorial and the
        // guns tab brings a second one.
        string dir = Enter(Data.globals.turretTreeUnlock, true);
        Play.Do("tap DailyRewardWindow/Next");
        Assert.Equal(WindowManager.Window.GameTutorial, Top);
        Assert.Contains("GameTutorialWindow(Clone)/Message: " + LocDB.Get("#tutorial_actions"), Play.Do("screen"));
        Play.Do("tap GameTutorialWindow/Continue", "tap IntermissionWindow/Next");
        Assert.Equal(WindowManager.Window.GameTutorial, Top);
        Play.Do("tap GameTutorialWindow/Continue", "key escape", "key escape", "wait 2");

        // The same folder reloads the saved profile, so the guns tab opens without its tutorial
        // and the flag is still set.
        Enter(0, false, dir);
        Play.Do("tap IntermissionWindow/Next");
        Assert.NotEqual(WindowManager.Window.GameTutorial, Top);
        Assert.True(GameManager.menuProfile.isTutorialShown("IntermissionWindow.guns"));
    }
}
