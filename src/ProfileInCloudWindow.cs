/*
 * Shows a cloud profile slot's silver, gold and level and asks the user to confirm a cloud load or
 * save. Show arguments come in a fixed order: callback, profile, save mode and slot index, and the
 * slot index picks both the caption and the window position. Every exit path runs CloseWithResult,
 * which pops the window and only then passes true or false to the callback.
 */
using System;
using Core;
using UI;
using UnityEngine;

internal class ProfileInCloudWindow : BaseWindow
{
    public UILabel caption;

    public UILabel _lbSilver;

    public UILabel _lbGold;

    public UILabel _lbLevel;

    public ButtonPlacement buttnCloudPlaceLoad;

    public ButtonPlacement buttnCloudPlaceSave;

    public Vector3[] indexedPositions = new Vector3[ProfileManager.NUM_PROFILES];

    private Action<bool> _onConfirm;

    private Profile _profile;

    private int profileIndex;

    private void Start()
    {
        // indexedPositions holds one position per profile slot, so profileIndex must be below
        // ProfileManager.NUM_PROFILES.
        base.transform.localPosition = indexedPositions[profileIndex];
    }

    public void onOk()
    {
        CloseWithResult(true);
    }

    public void onBack()
    {
        CloseWithResult(false);
    }

    private void CloseWithResult(bool res)
    {
        windowManager.popWindow(this, delegate
        {
            if (_onConfirm != null)
            {
                _onConfirm(res);
            }
        });
    }

    protected override bool _onProcessBack()
    {
        onBack();
        return true;
    }

    protected override void _onAferShow(params object[] args)
    {
        _onConfirm = (Action<bool>)args[0];
        _profile = (Profile)args[1];
        bool saveMode = (bool)args[2];
        profileIndex = (int)args[3];
        // The slot index is zero-based, so slot 0 reads the key #profile1.
        caption.text = LocDB.Get("#profile" + (profileIndex + 1));
        buttnCloudPlaceSave.obj.gameObject.SetActive(saveMode);
        buttnCloudPlaceLoad.obj.gameObject.SetActive(!saveMode);
        if (_profile != null)
        {
            _lbSilver.text = _profile.getSilver().ToString();
            _lbGold.text = _profile.getGold().ToString();
            // Levels are stored zero-based and shown one-based.
            _lbLevel.text = (_profile.getCurrentLevel() + 1).ToString();
        }
        else if (saveMode)
        {
            // With no cloud profile a save is confirmed at once; a load with no cloud profile
            // stays open with the labels unchanged.
            CloseWithResult(true);
        }
        UIEventListener listener = base.gameObject.AddComponent<UIEventListener>();
        listener.onClick += delegate
        {
            // A click on the window's own object counts as a cancel.
            CloseWithResult(false);
        };
    }
}
