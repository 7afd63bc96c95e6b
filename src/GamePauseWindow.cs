/*
 * Runs the pause menu during a battle. Showing it pauses game time, saves the battle profile,
 * picks the visible navigation button by child mode and shows a banner ad; hiding it unpauses and
 * stops the banner. onContinue resumes by popping the window, while the other actions mark the
 * game as terminating and then leave for another state or restart the battle.
 */
using UnityEngine;
using ttCore;
using UI;


/// <summary>
/// окошко, отображаемое при выборе в игре пункта "пауза".
/// </summary>
internal class GamePauseWindow : BaseWindow
{
    [SerializeField]
    private ButtonPlacement btToShop;

    [SerializeField]
    private ButtonPlacement btToMenu;


    protected override bool _onProcessBack()
    {
        onContinue();

        return true;
    }

    public void onMainMenu()
    {
        GameTime.gameTerminating = true;

        // Child mode returns to the main menu and normal mode to the intermission screen, both
        // through the loading state.
        if (GameManager.battleProfile.IsChildMode)
        {
            GameManager.S.switchState(GameManager.State.LoadingGame, new object[] {GameManager.State.MainMenu});
        }
        else
        {
            GameManager.S.switchState(GameManager.State.LoadingGame, new object[] { GameManager.State.Intermission });
        }
    }

    public void onRestart()
    {
        GameTime.gameTerminating = true;

        if (GameManager.battleProfile.IsChildMode)
        {
            // Both branches amount to passing IsChildMode straight to startBattle.
            GameManager.S.startBattle(true);
        }
        else
        {
            GameManager.S.startBattle(false);
        }
    }

    public void onContinue()
    {
        windowManager.popWindow(WindowManager.Window.GamePause);
    }

    protected override void _onAferShow(params object[] args)
    {
        GameTime.gamePaused = true;

        // The shop button is offered only outside child mode, and the menu button only in it.
        btToShop.obj.gameObject.SetActive(!GameManager.battleProfile.IsChildMode);
        btToMenu.obj.gameObject.SetActive(GameManager.battleProfile.IsChildMode);

        //сохраняем
        if (GameManager.battleProfile != null)
            GameManager.battleProfile.save();

        AdManager.S.ShowAdMobBanner();
    }

    protected override void _onBeforeHide()
    {
        // Because unpausing happens on hide, it covers the pop from onContinue as well as the back
        // key.
        GameTime.gamePaused = false;

        AdManager.S.StopAdMobBanner();
    }
}
