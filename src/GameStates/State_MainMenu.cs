/*
 * Clears windows and shows the main menu, or the profile selection window when returning from a
 * game. The first activation of this instance also starts play-services authentication.
 * Deactivation leaves the loading window shown.
 */
using UI;

namespace GameStates
{
  class State_MainMenu : GameState
  {
    bool isFirstInitComplete;

    public State_MainMenu() {}

    // ***** Events *****

    protected override void onActivate(params object[] args)
    {
      windowManager.popAllWindows();

      // push menu window
      if (!GlobalCtx.S.backFromGame)
        windowManager.pushWindow(WindowManager.Window.MainMenu);
      else
        windowManager.pushWindow(WindowManager.Window.SelectProfile);

      if (!isFirstInitComplete)
      {
        isFirstInitComplete = true;
        GameManager.S.gpgsManager.Authenticate(false);
      }
    }
    protected override void onDeactivate()
    {
      windowManager.popAllWindows();
      windowManager.pushWindow(WindowManager.Window.Loading);
    }
    protected override void onUpdate(float dt)
    {}
    protected override bool onProcessBack()
    {
      return windowManager.onProcessBack();
    }
  }
}
