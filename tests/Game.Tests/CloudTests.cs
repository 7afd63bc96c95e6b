/*
 * Checks Google Play Games cloud saves, the sign-in retry rule, achievement increments and local
 * notification scheduling. Launch wraps Play.Start and returns its data folder, so a later launch
 * can reuse the same saved state. Saved profiles are compared through their Pack bytes, and
 * sign-in failure and achievement counts go through PlayGamesPlatform's FailNextSignIn switch and
 * Achievements table.
 */
using Core;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class CloudTests
{
    // A new app launch (the host starts signed out); the first main menu signs in.
    static string Launch(string dir = null)
    {
        return Play.Start(dir);
    }

    static ProfileManager Profiles { get { return GameManager.S.profiles; } }

    [Fact]
    public void SlotSavedChangedAndLoadedBackEqualsSaved()
    {
        Launch();
        Assert.True(GameManager.S.gpgsManager.Authenticated);
        // CloudSave uploads the slot; the packed bytes taken right after are the state expected
        // back.
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileNew/Create", "tap Slot1/ProfileExisting/CloudSave", "wait 0.2");
        byte[] saved = Profiles.get(0).Pack();
        Profiles.get(0).changeSilver(-20);
        Profiles.get(0).save();
        // The change must alter the packed bytes, or the later equality would prove nothing.
        Assert.NotEqual(saved, Profiles.get(0).Pack());

        string dialog = Play.Do("tap Slot1/ProfileExisting/CloudLoad", "screen");
        // The dialog shows the cloud copy, whose silver is the current value plus the 20 taken.
        Assert.Contains("ProfileInCloudWindow(Clone)/Silver: " + (Profiles.get(0).getSilver() + 20), dialog);
        Play.Do("tap ProfileInCloudWindow/Load", "wait 0.2");
        Assert.Equal(saved, Profiles.get(0).Pack());
        Assert.Contains("Slot1/ProfileExisting(Clone)/Silver: " + Profiles.get(0).getSilver(), Play.Do("screen"));
    }

    [Fact]
    public void LoadWithoutCloudCopyLeavesSlot()
    {
        Launch();
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileNew/Create");
        Assert.DoesNotContain("CloudLoad", Play.Do("screen"));
        byte[] before = Profiles.get(0).Pack();
        // The CloudLoad button is absent, so the window method is called directly; with no cloud
        // copy the slot list stays on top and the bytes stay the same.
        GameManager.S.windowManager.getTopWindowAs<SelectProfileWindow>().TryLoadProfileFromCloud(0);
        Play.Do("tap ProfileInCloudWindow/Load", "wait 0.2");
        Assert.Equal(UI.WindowManager.Window.SelectProfile, GameManager.S.windowManager.topWindowId);
        Assert.Equal(before, Profiles.get(0).Pack());
    }

    [Fact]
    public void RefusedSignInIsNotRetriedUntilForced()
    {
        PlayGamesPlatform.FailNextSignIn = true;
        string dir = Play.Start();
        Assert.False(GameManager.S.gpgsManager.Authenticated);
        // A failed sign-in stores GpgsSkipConnect 1; the defaults 0 here and 1 below make the
        // asserts fail if the key is missing.
        Assert.Equal(1, PlayerPrefs.GetInt("GpgsSkipConnect", 0));

        // A second launch in the same folder keeps the flag and does not try to sign in; opening
        // Achievements forces it and clears the flag.
        Launch(dir);
        Assert.False(GameManager.S.gpgsManager.Authenticated);
        Assert.Contains("GPGS: achievements UI shown", Play.Log(() => Play.Do("tap MainMenuWindow/Achievements")));
        Assert.True(GameManager.S.gpgsManager.Authenticated);
        Assert.Equal(0, PlayerPrefs.GetInt("GpgsSkipConnect", 1));
    }

    [Fact]
    public void AchievementIncrementsReachTheService()
    {
        Launch();
        Profile p = Profiles.create(0);
        int before;
        // TryGetValue leaves before at 0 when the service has no count yet.
        PlayGamesPlatform.Achievements.TryGetValue(GPGSIds.achievement_win_missions_1, out before);
        GlobalCtx.S.g_playerWin = true;
        p.onMissionEnded();
        // The win flag must be set before onMissionEnded; FlushAchievements then sends the pending
        // increment.
        GameManager.S.gpgsManager.FlushAchievements();
        Assert.Equal(before + 1, PlayGamesPlatform.Achievements[GPGSIds.achievement_win_missions_1]);
    }

    [Fact]
    public void RemindersScheduledOnLeavingAndCancelledOnReturn()
    {
        Launch();
        string s = Play.Log(() => Play.Do("pause", "resume"));
        // Pausing schedules three notifications and resuming cancels them after the last one was
        // scheduled.
        Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(s, "scheduleLocalNotification").Count);
        Assert.True(s.LastIndexOf("cancelAllLocalNotifications") > s.LastIndexOf("scheduleLocalNotification"));
    }
}
