/*
 * Confirmation dialog for deleting the menu profile. OK deletes it through the profile manager,
 * pops the window, then passes the profile's id to the callback given as the first show argument;
 * cancel, back, or a click on the window's own object just pops it.
 */
using System;
using Core;
using UI;
using UnityEngine;

internal class ProfileDeleteWindow : BaseWindow
{
    private Action<int> _onDeleteProfile;

    public void onOk()
    {
        GameManager.S.profiles.delete(GameManager.menuProfile.getId());
        windowManager.popWindow(this, delegate
        {
            if (_onDeleteProfile != null)
            {
                _onDeleteProfile(GameManager.menuProfile.getId());
            }
        });
    }

    protected override bool _onProcessBack()
    {
        onCancel();
        return true;
    }

    public void onCancel()
    {
        windowManager.popWindow(this, null);
    }

    protected override void _onAferShow(params object[] args)
    {
        // args[0] must be an Action<int> or null, or the cast throws; a null callback is skipped
        // in onOk.
        _onDeleteProfile = (Action<int>)args[0];
        UIEventListener listener = base.gameObject.AddComponent<UIEventListener>();
        listener.onClick += delegate
        {
            windowManager.popWindow(this, null);
        };
    }
}
