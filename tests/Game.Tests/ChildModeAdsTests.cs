/*
 * Covers child mode, the last level's final window, interstitial and rewarded ads, and a test run
 * started by level name. Enter creates and saves a slot-1 profile at the level its delegate
 * returns, taps into the slot, then ToBattle steps through equipment or intermission windows and
 * closes a level tutorial if one shows. Child-mode upgrade levels are read by reflection from the
 * private profile field of the running ChildModeProfile. Interstitial counts come from scanning
 * the log that Play.Log captures for analytics ShowAds lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Core;
using Core.BattleProfile;
using GameData;
using GameData.Upgrades;
using Level;
using UnityEngine;
using Xunit;
using W = UI.WindowManager.Window;

public class ChildModeAdsTests
{
    static W Top => GameManager.S.windowManager.topWindowId;
    static Profile P => GameManager.menuProfile;

    // A saved profile in slot 1 at the level given (menu tutorials shown), from the slot list into the battle.
    static void Enter(Func<int> level)
    {
        Play.Start();
        var p = GameManager.S.profiles.create(0);
        // The level delegate is evaluated only after Play.Start and profile creation.
        p.setCurrentLevel(level());
        foreach (var t in Data.globals.tutorial) p.setTutorialShown(t.window);
        p.save();
        Play.Do("tap MainMenuWindow/Start", "tap Slot1/ProfileExisting/Play", "wait 2", "tap DailyRewardWindow/Next");
        ToBattle();
    }

    static void ToBattle()
    {
        // At most four steps, each followed by wait 2: the equipment window gets its Start button,
        // any other top window the intermission's Next, until Game or GameTutorial is on top.
        for (int i = 0; i < 4 && Top != W.Game && Top != W.GameTutorial; i++)
            Play.Do(Top == W.Equipment ? "tap EquipmentWindow/Start" : "tap IntermissionWindow/Next", "wait 2");
        if (Top == W.GameTutorial) Play.Do("tap GameTutorialWindow/Continue");
    }

    /// <summary>
    /// The private field is looked up on ChildModeProfile and read from GameManager.battleProfile,
    /// so this only works while a child-mode battle is running.
    /// </summary>
    static int Level(string upgrade) => ((Profile)typeof(ChildModeProfile).GetField("profile", BindingFlags.NonPublic | BindingFlags.Instance)
        .GetValue(GameManager.battleProfile)).getUpgradeLevel(upgrade);
    static int Max(UnlockedUpgradeData u) => Data.get<UpgradeData>(u.name, DataType.Upgrade).getMaxLevel();
    static Enemy Spawn(float z) => CmdEnemyWave.spawnEnemy(new CommandCtx(), new DataRef("jeep", DataType.Enemy), new Vector3(0, 0, z));

    [Fact]
    public void ChildModeChainsLevelsRaisesUpgradesEnemiesLeaveAndPauseGoesToMenu()
    {
        Play.Start();
        // The ChildMode button starts a battle at once, with no slot or profile chosen.
        Play.Do("tap MainMenuWindow/ChildMode", "wait 3");
        var w = GameWorld.S;
        var each = Data.childMode.upgradeEachLevel;
        // Levels of the per-level upgrades are captured before the first level ends, for the
        // comparison after it.
        int[] before = each.Select(u => Level(u.name)).ToArray();
        Assert.All(Data.childMode.upgrades, u => Assert.Equal(u.level, Level(u.name)));

        // An enemy stopped near the base leaves after nearBaseAliveTime, any other by maxAliveTime.
        var left = new List<Enemy>();
        w.onEnemyKilled += left.Add;
        Enemy a = Spawn(0), b = Spawn(5);
        // Times: b is checked 0.2 s before nearBaseAliveTime and gone 0.2 s after it, while a
        // survives; a further maxAliveTime - nearBaseAliveTime brings a to maxAliveTime + 0.2 s,
        // past its limit.
        b.enableMove(false);
        EngineHost.RunSeconds(Data.childMode.nearBaseAliveTime - 0.2f);
        Assert.DoesNotContain(b, left);
        EngineHost.RunSeconds(0.4f);
        Assert.Contains(b, left);
        Assert.DoesNotContain(a, left);
        EngineHost.RunSeconds(Data.childMode.maxAliveTime - Data.childMode.nearBaseAliveTime);
        Assert.Contains(a, left);

        // Up to 200 s of play for child mode to finish level 1 and set nextLevel to 1.
        for (int i = 0; i < 200 && GlobalCtx.S.nextLevel == 0; i++) EngineHost.RunSeconds(1);
        Assert.Equal((1, W.Game, w), (GlobalCtx.S.nextLevel, Top, GameWorld.S));   // level 2 in the same world, no window between
        // Each per-level upgrade rose by one but never past its maximum: for example 2 with max 5
        // becomes 3, 5 with max 5 stays 5.
        Assert.Equal(each.Select((u, i) => Math.Min(before[i] + 1, Max(u))), each.Select(u => Level(u.name)));
        Game.Weapon[] turrets = null;                                       // level 2's turrets carry the raised values
        // The handler keeps both turrets passed at the switch, so their upgraded data can be
        // compared with the battle profile's.
        w.onWeaponSwitch += (a, b) => turrets = new[] { a, b };
        Play.Do("tap GameWindow/WeaponSwitch");
        Assert.Equal(GameManager.battleProfile.getUpgradedData(Data.get<PlayerTurretData>("minigun", DataType.PlayerTurret)).damage, turrets[0].getUpgradedData().damage);
        Assert.Equal(GameManager.battleProfile.getUpgradedData(Data.get<PlayerTurretData>("cannon", DataType.PlayerTurret)).piercingPercent, turrets[1].getUpgradedData().piercingPercent);
        // The new level starts with every building at full hp.
        Assert.All(PlayerBase.S.aliveBuildings, x => Assert.Equal(x.damageable.maxHp, x.damageable.curHp));
        // Five more won level ends drive every per-level upgrade to its cap, which the next assert
        // checks it does not exceed.
        for (int i = 0; i < 5; i++) GameManager.battleProfile.onLevelEnd(true);
        Assert.All(each, u => Assert.Equal(Max(u), Level(u.name)));   // and stop at their max

        // In child mode the pause window offers MainMenu and returns to the main menu.
        Play.Do("tap GameWindow/Pause", "tap GamePauseWindow/MainMenu", "wait 3");
        Assert.Equal(W.MainMenu, Top);
    }

    [Fact]
    public void LastLevelWinShowsFinalWindowPayingTheRewardWithoutAdvancingThenMainMenu()
    {
        // The delegate picks the index of the last level.
        Enter(() => Data.levels.Length - 1);
        GameWorld.S.instantWin();
        Play.Do("wait 5");
        Assert.Equal(W.AchievementDlg, Top);   // the first win's achievement
        // Balances are read with the achievement dialog up, so only the final window's payout is
        // measured next.
        int gold = P.getGold(), silver = P.getSilver(), level = P.getCurrentLevel();
        Play.Do("tap AchievementDlgWindow/Continue");
        Assert.Equal(W.GameFinal, Top);
        var g = GlobalCtx.S;
        // The final window pays the gold and silver bonuses but leaves the current level
        // unchanged.
        Assert.Equal((level, gold + g.g_goldBonus, silver + g.g_silverBonus), (P.getCurrentLevel(), P.getGold(), P.getSilver()));
        Play.Do("tap GameFinalWindow/Continue", "wait 3");
        Assert.Equal(W.MainMenu, Top);
    }

    /// <summary>
    /// Counts analytics ShowAds log lines with rewardAds=False written while play runs, the
    /// interstitial shows.
    /// </summary>
    static int Shows(Action play) => System.Text.RegularExpressions.Regex.Matches(Play.Log(play), "Analytics: ShowAds .*rewardAds=False").Count;

    static void LoseAndRestart()
    {
        // Each call is one level end: an instant loss, Restart from the fail window, and back into
        // battle.
        GameWorld.S.instantLose();
        Play.Do("wait 1", "tap GameFailedWindow/Restart", "wait 3");
        ToBattle();
    }

    [Fact]
    public void InterstitialEveryPeriodLevelEndsUntilAPurchase()
    {
        Enter(() => 0);
        int period = AdManager.S.autoShowPeriod;
        // With period 3, for example, losses 1 and 2 show nothing and loss 3 shows one
        // interstitial.
        Assert.Equal(0, Shows(() => { for (int i = 1; i < period; i++) LoseAndRestart(); }));
        Assert.Equal(1, Shows(LoseAndRestart));

        Play.Do("tap GameWindow/Pause", "tap GamePauseWindow/Leave", "wait 3", "tap IntermissionWindow/MoneyPanel/Bank", "wait 0.1");
        // Makes the store approve the next purchase so the Buy tap completes.
        Store.InAppStore.ConfirmNextPurchase();
        Play.Do("tap BankWindow/gold_pack/Buy", "wait 0.1", "tap BankWindow/Close");
        Assert.True(P.hasSpentRealMoney());
        ToBattle();
        // After a real-money purchase a whole period of losses shows no interstitial.
        Assert.Equal(0, Shows(() => { for (int i = 0; i < period; i++) LoseAndRestart(); }));
    }

    [Fact]
    public void FreeCoinsAdAfterALossCreditsTheRewardWithAudioPaused()
    {
        Enter(() => 0);
        // Four seconds of play bring an enemy on the field; onDamage(-1) kills it outright.
        EngineHost.RunSeconds(4);
        GameWorld.S.enemyList.First().damageable.onDamage(-1);   // a kill's prize is the reward's floor
        GameWorld.S.instantLose();
        Play.Do("wait 1");
        Assert.Equal(W.GameFailed, Top);
        int reward = AdManager.S.GetCurrentReward(), silver = P.getSilver();
        Assert.True(reward > 0);
        Assert.Contains("FreeCoinsMsg/Count: " + reward, Play.Do("screen"));
        var paused = new List<bool>();
        // Records the sound manager's paused flag at each OnShowAds call: paused when the ad
        // starts, resumed when it ends.
        AdManager.S.OnShowAds += f => paused.Add(SoundManager.instance.paused);
        var screen = Play.Do("tap GameFailedWindow/FreeCoins", "wait 0.1", "screen");
        Assert.Equal(new[] { true, false }, paused);
        Assert.Equal(silver + reward, P.getSilver());
        // The reward is credited and a dialog with the localised reward text replaces the
        // FreeCoins button.
        Assert.Equal(W.CustomDlg, Top);
        Assert.Contains(string.Format(LocDB.Get("#ad_reward_text"), reward), screen);
        Assert.DoesNotContain("button GameFailedWindow(Clone)/FreeCoins", screen);
    }

    [Fact]
    public void RewardAdsAnswerOnlyWhenReadyAndSurviveADuplicateManager()
    {
        Enter(() => 0);
        var live = AdManager.S;
        // AppLovin's approval with a fractional amount, on a device whose locale writes 2,5.
        var applovin = live.GetComponentInChildren<AppLovinAdsSystem>();
        bool rewarded = false;
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // The French culture writes decimals with a comma; the finally restores the culture even
        // if the call throws.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
        try
        {
            applovin.ShowRewarded(ok => rewarded = ok);
            // SendMessage calls the named method on the object's components with the
            // pipe-separated event string.
            applovin.gameObject.SendMessage("onAppLovinEventReceived", "REWARDAPPROVEDINFO|2.5|coins");
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.True(rewarded);

        // A second manager is refused; destroying it leaves the live one.
        var dup = new GameObject("AdManager2");
        // Components added to an inactive object do not get Awake until it is activated, so
        // adMobSystem is set first.
        dup.SetActive(false);
        dup.AddComponent<AdManager>().adMobSystem = dup.AddComponent<AdMobSystem>();
        dup.SetActive(true);
        // Destroy takes effect at the end of the frame; the short wait lets it happen before
        // AdManager.S is checked.
        UnityEngine.Object.Destroy(dup);
        Play.Do("wait 0.1");
        Assert.Same(live, AdManager.S);

        // With no ad ready, the loss screen offers none.
        foreach (var s in live.GetComponentsInChildren<AdSystemBase>()) UnityEngine.Object.Destroy(s);
        Play.Do("wait 0.1");
        GameWorld.S.instantLose();
        var screen = Play.Do("wait 1", "screen");
        Assert.Equal(W.GameFailed, Top);
        Assert.DoesNotContain("GameFailedWindow(Clone)/FreeCoins", screen);

        // The ads debug overlay on a screen smaller than its size each way is not scaled.
        Screen.width = 640; Screen.height = 360;
        // The finally restores the 1280x720 screen that the other tests work with.
        try { Assert.Equal(1f, GameManager.SetGUIScale(live.debugSize.x, live.debugSize.y)); }
        finally { Screen.width = 1280; Screen.height = 720; }
    }

    [Fact]
    public void TestRunPlaysTheNamedLevelAtOnce()
    {
        // A fresh temporary data folder and the level name start the game straight in that level,
        // outside child mode.
        GameHost.Start(Path.Combine(Path.GetTempPath(), "td-test-" + Guid.NewGuid().ToString("N")), "level_02");
        EngineHost.RunSeconds(0.5f);
        Assert.True(GameWorld.S.testRun);
        Assert.Equal((1, GameManager.State.Game, false), (GlobalCtx.S.nextLevel, GameManager.S.currentStateId, GameManager.battleProfile.IsChildMode));
        Assert.Contains(Top, new[] { W.Game, W.GameTutorial });
    }
}
