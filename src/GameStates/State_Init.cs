/*
 * Shows the loading window. The first update then initializes localization and game data
 * synchronously, and the next update switches to the loading state with the main menu as its
 * target.
 */
using UI;

namespace GameStates
{
  class State_Init : GameState
  {
    bool _isLoading;
    bool _isLoaded;
    public State_Init() {}
    protected override void onActivate(params object[] args)
    {
      windowManager.pushWindow(WindowManager.Window.Loading);
      _isLoaded = false;
    }
    protected override void onDeactivate()
    {
    }
    protected override void onUpdate(float dt)
    {
      if (_isLoaded)
        GameManager.S.switchState(GameManager.State.LoadingGame, GameManager.State.MainMenu);
      else if (!_isLoading)
      {
        _isLoading = true;
        LocDB.Instance();
        GameData.Data.create();
        _isLoaded = true;
      }
    }
    protected override bool onProcessBack()
    {
      return true;
    }
  }
}
