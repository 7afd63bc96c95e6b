/*
 * On activation, records today's visit on the current profile. If the visit yields a positive
 * reward day, it shows the daily-reward window with that day and the days in game; otherwise it
 * shows the plain intermission window. Deactivation leaves the loading window up.
 */
using UI;

namespace GameStates
{
  class State_Intermission : GameState
  {
    public State_Intermission() {}

    // ***** Logic *****
    static void GetDailyReward(out int rewardDay, out int daysInGame)
    {
      // Both outputs stay zero without a current profile, which sends onActivate to the plain
      // intermission window.
      rewardDay = 0;
      daysInGame = 0;
      Core.Profile profile = GameManager.S.profiles.getCurrent();
      if (profile != null)
      {
        rewardDay = profile.DoVisitToday();
        daysInGame = profile.GetDaysInGame();
      }
    }

    // ***** Events *****

    protected override void onActivate(params object[] args)
    {
      windowManager.popAllWindows();

      // logic
      int day, days;
      GetDailyReward(out day, out days);
      // push window
      if (day <= 0)
        windowManager.pushWindow(WindowManager.Window.Intermission);
      else
        windowManager.pushWindow(WindowManager.Window.DailyReward, day, days);
    }
    protected override void onDeactivate()
    {
      windowManager.popAllWindows();
      windowManager.pushWindow(WindowManager.Window.Loading);
    }
    protected override void onUpdate(float dt)
    {
    }
    protected override bool onProcessBack()
    {
      return windowManager.onProcessBack();
    }
  }
}
