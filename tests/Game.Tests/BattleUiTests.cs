/*
 * Drives the game through its UI into a battle and checks the HUD: held touches reaching
 * GameWorld.touches, pause freezing level time, the level's message wave, the win flow with its
 * achievement dialog and payouts, and buying energy with gold. Every test first calls Battle,
 * which starts a fresh host with Play.Start, creates a new profile in slot 1 and taps through the
 * windows up to the game. The tests then read state from the singletons (GameManager.S,
 * GameWorld.S, PlayerBase.S, GlobalCtx.S) and from the text returned by Play.Do("screen").
 */
using System.Linq;
using Core;
using UI;
using UnityEngine;
using Xunit;

public class BattleUiTests
{
    static WindowManager.Window Top { get { return GameManager.S.windowManager.topWindowId; } }

    // A new profile at level 0 played from the slot list into the battle, its level tutorial closed.
    static void Battle()
    {
        Play.Start();
        // Create makes a fresh profile whose tutorials are not marked shown, so a tutorial window
        // is expected before the intermission; the closing wait 2 lets the battle load.
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileNew/Create", "tap Slot1/ProfileExisting/Play", "wait 2",
            "tap DailyRewardWindow/Next", "tap GameTutorialWindow/Continue", "tap IntermissionWindow/Next", "wait 2");
        // The level's own tutorial can still cover the game window; it is closed only if present,
        // so Game is on top for the assert.
        if (Top == WindowManager.Window.GameTutorial) Play.Do("tap GameTutorialWindow/Continue");
        Assert.Equal(WindowManager.Window.Game, Top);
    }

    [Fact]
    public void PauseStopsGameTimeAndContinueResumesIt()
    {
        Battle();
        Assert.Contains("GameWindow(Clone)/Health: 1", Play.Do("screen"));
        // A touch held on the HUD goes to GameWorld.touches and moves the turret toward the touched z.
        float z = GameWorld.S.playerControl.transform.position.z;
        // Row 650 of a 720 px screen is the touched point; the first held touch gets id 0, and the
        // turret must have moved to a larger z.
        Play.Do("press GameWindow 640 650");
        Assert.Equal(new[] { 0 }, GameWorld.S.touches);
        Assert.True(GameWorld.S.playerControl.transform.position.z > z);
        Play.Do("release");
        Assert.Empty(GameWorld.S.touches);
        Play.Do("tap GameWindow/Pause");
        Assert.Equal(WindowManager.Window.GamePause, Top);
        // Level time is read before the wait, so equality afterwards shows that pause stops game
        // time and not just input.
        float t = GameWorld.S.levelPlayer.getLevelTime();
        Play.Do("wait 3");
        Assert.Equal(t, GameWorld.S.levelPlayer.getLevelTime());
        Play.Do("tap GamePauseWindow/Continue", "wait 1");
        Assert.Equal(WindowManager.Window.Game, Top);
        // One second after Continue, more than 0.9 s must have passed, leaving 0.1 s slack for
        // frame timing.
        Assert.True(GameWorld.S.levelPlayer.getLevelTime() > t + 0.9f);

        // Escape opens the same pause window as the Pause button; Leave ends the battle back at
        // the intermission.
        Play.Do("key escape", "tap GamePauseWindow/Leave", "wait 3");
        Assert.Equal(WindowManager.Window.Intermission, Top);
    }

    [Fact]
    public void TheLevelsMessageWaveShowsOnTheHudForItsTime()
    {
        Battle();   // level 1 opens with its message wave (3 s of game time; the level's tutorial held it)
        // The expected text comes from LocDB, so the assert follows the current localisation.
        Assert.Contains("GameWindow(Clone)/Message: " + LocDB.Get("#msg_level1"), Play.Do("screen"));
        Assert.DoesNotContain("GameWindow(Clone)/Message:", Play.Do("wait 3", "screen"));
    }

    [Fact]
    public void WinAdvancesAchievementOnceWithItsRewardThenWinWindowToNextLevel()
    {
        Battle();
        Profile p = GameManager.menuProfile;
        Assert.Null(p.checkAchievments());
        int gold = p.getGold(), level = p.getCurrentLevel();
        int silver = 0;   // after the kills' prizes, before the end windows: the first handler of the level's end
        // A combined delegate runs its left operand first, so this handler records silver before
        // the existing end-of-level handlers pay anything.
        GameWorld.S.onLevelEnded = (System.Action<bool>)(w => silver = p.getSilver()) + GameWorld.S.onLevelEnded;
        GameWorld.S.instantWin();
        Play.Do("wait 5");
        // The achievement dialog is expected before the win window.
        Assert.Equal(WindowManager.Window.AchievementDlg, Top);
        var win = GameData.Data.get<GameData.Achievments.AchievmentData>("win_missions", GameData.DataType.Achievment);
        // The first level of the win_missions condition is the reward paid for the first win.
        int reward = win.condition.levels[0].rewardSilver;
        Assert.Equal(silver + reward, p.getSilver());
        Assert.Equal(1, ach_level(p, "win_missions"));
        // Silver is re-read here so the final check counts only the win window's silver bonus.
        silver = p.getSilver();
        Assert.Contains(win.locName + ": " + win.condition.levels[0].locDesc + " +" + reward, Play.Do("screen"));

        Play.Do("tap AchievementDlgWindow/Continue");
        Assert.Equal(WindowManager.Window.GameWin, Top);
        var screen = Play.Do("screen");
        Assert.Contains("GameWinWindow(Clone)/Kills: " + GlobalCtx.S.g_killCount, screen);
        int silverBonus = GlobalCtx.S.g_silverBonus, goldBonus = GlobalCtx.S.g_goldBonus;
        Assert.Contains("GameWinWindow(Clone)/Silver: " + silverBonus, screen);
        Play.Do("tap GameWinWindow/Continue", "wait 3");
        Assert.Equal(WindowManager.Window.Intermission, Top);
        // A second checkAchievments returns nothing and the level stays at 1, so the win is not
        // counted twice.
        Assert.Null(p.checkAchievments());
        Assert.Equal(1, ach_level(p, "win_missions"));
        Assert.Equal(level + 1, p.getCurrentLevel());
        Assert.Equal(silver + silverBonus, p.getSilver());
        Assert.Equal(gold + goldBonus, p.getGold());
    }

    /// <summary>
    /// First throws if the profile has no achievement of that name; getNextLevelNumber gives 1 once
    /// the first level is reached.
    /// </summary>
    static int ach_level(Profile p, string name)
    {
        return p.getAchievments().First(x => x.getName() == name).getNextLevelNumber();
    }

    [Fact]
    public void EnergyIsBoughtWithGoldOnlyBelowMax()
    {
        Battle();
        var b = PlayerBase.S;
        int gold = GameManager.menuProfile.getGold();
        Play.Do("tap GameWindow/EnergyAdd");
        // At full energy the tap changes no gold.
        Assert.Equal(gold, GameManager.menuProfile.getGold());
        // spentEnergy(maxEnergy) empties the energy; the short wait lets the HUD update before the
        // tap.
        b.spentEnergy(b.maxEnergy);
        Play.Do("wait 0.1", "tap GameWindow/EnergyAdd");
        Assert.Equal(gold - b.energyRestoreCost, GameManager.menuProfile.getGold());
        Assert.True(b.curEnergy > 0);
        // Subtracting the whole balance leaves 0 gold, so the next tap cannot buy and energy stays
        // at 0.
        GameManager.menuProfile.changeGold(-GameManager.menuProfile.getGold());
        b.spentEnergy(b.maxEnergy);
        Play.Do("wait 0.1", "tap GameWindow/EnergyAdd");
        Assert.Equal(0, b.curEnergy);
    }
}
