/*
 * Shows a rate-the-app prompt that pauses game time while it is open. Both choices write the menu
 * profile's win counter and save it. Later resets the counter to 0, while continue sets it to -1,
 * which blocks the prompt from showing again, and opens the store page for this app's identifier.
 */
using UnityEngine;
using ttCore;
using UI;

/// <summary>
/// окошко с приглашением оценить приложение
/// </summary>
internal class GameRateWindow : BaseWindow
{
    protected override bool _onProcessBack()
    {
        onLater();

        return true;
    }

    public void onLater()
    {
        GameManager.menuProfile._winCounter = 0;
        windowManager.popWindow(WindowManager.Window.GameRate);

        GameManager.menuProfile.save();
    }

    public void onContinue()
    {
        windowManager.popWindow(WindowManager.Window.GameRate);

        GameManager.menuProfile._winCounter = -1;//запрещаем отображать оценку приложения в дальнейшем
        MainMenuWindow.OpenAndroidStoreLink(Application.identifier);

        GameManager.menuProfile.save();
    }

    protected override void _onAferShow(params object[] args)
    {
        GameTime.gamePaused = true;
    }

    protected override void _onBeforeHide()
    {
        GameTime.gamePaused = false;
    }
}
