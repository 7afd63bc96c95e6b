/*
 * Shows a tutorial popup with a localized message and a screenshot, pausing game time while it is
 * open. The message key and image name arrive as two show arguments or through SetMsgAndImage.
 * onContinue always records the press in isContninuePressed but closes the window only when
 * disableContinueClose is false.
 */
using UnityEngine;
using Core;
using ttCore;
using UI;

internal class GameTutorialWindow : BaseWindow
{
    public UITexture smallScreenShot;
    public UILabel labelMessage;

    public bool disableContinueClose    =   false;
    public bool isContninuePressed      =   false;

    protected override bool _onProcessBack()
    {
	    Close();
	
	    return true;
    }

    public void Close()
    {
	    windowManager.popWindow(WindowManager.Window.GameTutorial);
    }

    public void onContinue()
    {
        isContninuePressed  =   true;
        
        if (!disableContinueClose)
        	Close();
    }

    protected override void _onAferShow(params object[] args)
    {
        // Any argument count other than exactly two skips the content update and keeps the
        // previous text and image.
        if (args.Length == 2)
        {
            string message = (string) args[0];
            string image = (string) args[1];

            SetMsgAndImage(message, image);
        }

        GameTime.gamePaused = true;
    }

    public void SetMsgAndImage(string message, string image)
    {
        // The message is a localization key and is looked up here before display.
        labelMessage.text = LocDB.Get(message);
        smallScreenShot.changeTexture(image);
    }

    protected override void _onBeforeHide()
    {
        GameTime.gamePaused = false;
    }
}
