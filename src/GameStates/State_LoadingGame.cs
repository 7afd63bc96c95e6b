/*
 * Loads the next Unity scene asynchronously, then switches to the state passed as the first
 * activation argument. A main menu target loads the main menu scene. Any other target reads the
 * current level's data to get its scene name. Progress is reported to the loading window already
 * on top, or to one pushed here.
 */
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Level;

namespace GameStates
{
  class State_LoadingGame : GameState
  {
    AsyncOperation _operation;
    bool _loaded;
    LoadingWindow _window;
    GameManager.State _nextState = GameManager.State.NOTINIT;
    public State_LoadingGame() {}

    // ***** Events *****
    protected override void onActivate(params object[] args)
    {
      _loaded = false;
      // args[0] must be a GameManager.State. It is kept until loading completes and is reset after
      // the switch.
      _nextState = (GameManager.State)args[0];

      _window = windowManager.getTopWindowAs<LoadingWindow>();
      if (_window == null)
        _window = windowManager.pushWindowAs<LoadingWindow>(WindowManager.Window.Loading);
    }
    protected override void onDeactivate()
    {
      _window = null;
    }
    protected override void onUpdate(float dt)
    {
      if (_loaded)
        return;

      // process loading
      if (_operation == null)
      {
        string levelName;
        if (_nextState == GameManager.State.MainMenu)
          levelName = "mainMenu";
        else
        {
          // load level
          GameData.LevelDesc[] levels = GameData.Data.levels;
          // Clamps the index into the level array; for example, nextLevel 7 with 5 levels loads
          // index 4. If the level data cannot be read, the main menu scene is loaded instead.
          int levelIndex = System.Math.Max(0, System.Math.Min(GlobalCtx.S.nextLevel, levels.Length - 1));
          GameData.LevelData data = LevelPlayer.loadLevel(levels[levelIndex]);
          if (data != null)
            levelName = data.location.Trim();
          else
            levelName = "mainMenu";
        }
        Debug.Log("Loading scene: '" + levelName + "'");
        _operation = SceneManager.LoadSceneAsync(levelName);
      }
      if (_operation != null)
        _window.updateProgress(_operation.progress);
      if (_operation.isDone)
      {
        _operation = null;
        _loaded = true;
        GameManager.S.switchState(_nextState);
        _nextState = GameManager.State.NOTINIT;
      }
    }
    protected override bool onProcessBack()
    {
      return true;
    }
  }
}
