/*
 * Runs the gameplay state. On activation it clears all windows, pushes the game HUD, unpauses game
 * time and starts the world with that HUD. It then listens for the world's level-ended event until
 * deactivation unsubscribes. When a level ends it pauses time and reports analytics unless child
 * mode is on. It then shows a win, final or failed window, after an achievement dialog when
 * achievements are pending. ApplyWinReward is a separate static step that can advance the stored
 * level, adds the global bonus amounts and saves the profile.
 */
using UI;
using UnityEngine;

namespace GameStates
{
  class State_Game : GameState
  {
    public State_Game() {}

    void _onLevelEnded(bool isWin)
    {
      ttCore.GameTime.gamePaused = true;

      if (!GameManager.battleProfile.IsChildMode)
      {
        int level = GameManager.menuProfile.getCurrentLevel();
        GameManager.AnalitycsEvent(isWin ? "LevelWin" : "LevelLoose",
          "level", level,
          "playTime", GameWorld.S.levelPlayer.getLevelTime()
        );
      }

      int levelsCount = GameData.Data.levels.Length;
      // A win counts as final when no next level index is left, or in child mode. For example,
      // with 5 levels and nextLevel 4, 4+1>=5, so it is final. A final result also skips the ad
      // attempt in the callback below.
      bool isFinalLevel = GlobalCtx.S.nextLevel + 1 >= levelsCount || GameManager.battleProfile.IsChildMode;

      WindowManager.Window needWindow;
      if (isWin)
      {
        needWindow = (isFinalLevel ? WindowManager.Window.GameFinal : WindowManager.Window.GameWin);
        GameManager.battleProfile.incrementWinCounter();
      }
      else
        needWindow = WindowManager.Window.GameFailed;

      // push window
      System.Action callback =
      delegate ()
      {
        // The result window is pushed only from this callback. The callback runs directly, or is
        // passed along with the achievement dialog push when achievements are pending.
        GameManager.S.gpgsManager.FlushAchievements();
        windowManager.pushWindow(needWindow);
        // try show TV
        if (!isFinalLevel)
          AdManager.S.TryAutoShow();
      };

      // notice achievements
      if (GameManager.battleProfile.checkAchievments())
        windowManager.pushWindow(WindowManager.Window.AchievementDlg, callback);
      else
        callback();
    }

    // ***** Events *****

    protected override void onActivate(params object[] args)
    {
      windowManager.popAllWindows();

      // push HUD
      IGameHUD hud = windowManager.pushWindowAs<IGameHUD>(WindowManager.Window.Game);
      ttCore.GameTime.gameTerminating = false;
      ttCore.GameTime.gamePaused = false;
      GameWorld.S.play(hud);

      // onDeactivate removes this same handler, so repeated activations do not stack handlers.
      GameWorld.S.onLevelEnded += _onLevelEnded;
    }
    protected override void onDeactivate()
    {
      GameWorld.S.onLevelEnded -= _onLevelEnded;

      windowManager.popAllWindows();
    }
    protected override void onUpdate(float dt)
    {
    }
    protected override bool onProcessBack()
    {
      return windowManager.onProcessBack();
    }
    public static void ApplyWinReward(bool nextLevel)
    {
      // Without a menu profile nothing is rewarded or saved.
      if (GameManager.menuProfile == null)
        return;

      Core.Profile p = GameManager.menuProfile;

      // finished level
      if (nextLevel)
        p.setCurrentLevel(p.getCurrentLevel() + 1);

      p.changeGold(GlobalCtx.S.g_goldBonus);
      p.changeSilver(GlobalCtx.S.g_silverBonus);
      p.getExUpgrade().extraBaseHp += GlobalCtx.S.g_baseHPBonus;
      p.save();
    }
  }
}
