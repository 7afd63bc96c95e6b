/*
 * Profile selection screen with one panel per slot, each built from the new-profile prefab when
 * the slot is empty and from the existing-profile prefab otherwise. It subscribes to cloud status
 * changes on awake, unsubscribes only when leaving through onBack, and rebuilds the affected
 * slot's panel on each change. Cloud load and save both first open the confirmation window with
 * the current cloud copy. On confirm they show a loading window and call the cloud manager; on
 * completion they pop the loader and refresh the slot if the operation succeeded.
 */
using System;
using Core;
using UI;
using UnityEngine;

internal class SelectProfileWindow : BaseWindow
{
    public ProfileExisting existingPrefab;

    public ProfileNew newPrefab;

    public GameObject[] refProfile;

    public GameObject[] refProfileBg;

    private IProfilePanel[] _pProfile;

    protected override void _onAwake()
    {
        GameManager.S.gpgsManager.OnCloudProfileStatusChanged += OnProfileCloudStatusChanged;
        Debug.Log("isGameStarted=" + GameManager.isGameStarted);
        ProfileManager profiles = GameManager.S.profiles;
        // The array size and the three initializers must match, which ties this code to
        // NUM_PROFILES being 3; each panel is attached under the matching refProfile anchor.
        _pProfile = new IProfilePanel[ProfileManager.NUM_PROFILES]
        {
            NGUITools.AddChild(refProfile[0], (!profiles.exists(0)) ? newPrefab.gameObject : existingPrefab.gameObject).GetComponentI<IProfilePanel>(),
            NGUITools.AddChild(refProfile[1], (!profiles.exists(1)) ? newPrefab.gameObject : existingPrefab.gameObject).GetComponentI<IProfilePanel>(),
            NGUITools.AddChild(refProfile[2], (!profiles.exists(2)) ? newPrefab.gameObject : existingPrefab.gameObject).GetComponentI<IProfilePanel>()
        };
        for (int i = 0; i < ProfileManager.NUM_PROFILES; i++)
        {
            // init hands each panel this window, its slot index and its background object.
            _pProfile[i].init(this, i, refProfileBg[i]);
        }
    }

    public void refreshPanel(int num)
    {
        ProfileManager profiles = GameManager.S.profiles;
        // Removes the slot's current panel, taken as the anchor's first child; Destroy is deferred
        // to the end of the frame, so old and new panels coexist briefly.
        UnityEngine.Object.Destroy(refProfile[num].transform.GetChild(0).gameObject);
        _pProfile[num] = NGUITools.AddChild(refProfile[num], (!profiles.exists(num)) ? newPrefab.gameObject : existingPrefab.gameObject).GetComponentI<IProfilePanel>();
        _pProfile[num].init(this, num, refProfileBg[num]);
    }

    private void OnProfileCloudStatusChanged(int profileId)
    {
        refreshPanel(profileId);
    }

    protected override bool _onProcessBack()
    {
        onBack();
        return true;
    }

    public void onBack()
    {
        GameManager.S.gpgsManager.OnCloudProfileStatusChanged -= OnProfileCloudStatusChanged;
        windowManager.popWindow(this, delegate
        {
            windowManager.pushWindow(WindowManager.Window.MainMenu, new object[0]);
        });
    }

    public void onFBClick()
    {
        Application.OpenURL("https://www.facebook.com/examplegame");
    }

    protected override void _onAferShow(params object[] args)
    {
        // Showing this screen clears any selected profile.
        GameManager.S.profiles.unselect();
    }

    public void TryLoadProfileFromCloud(int _profileId)
    {
        Action<bool> onLoaded = delegate(bool result)
        {
            // The loader is popped whatever the result, so a failed load still closes it.
            windowManager.popWindow(WindowManager.Window.LoadingData, null);
            if (result)
            {
                // On success the fetched cloud copy is written to local storage and the profile
                // list is reloaded before the panel is rebuilt; a null cloud profile leaves local
                // data unchanged.
                Profile cloudProfile = GameManager.S.gpgsManager.GetCloudProfile(_profileId);
                if (cloudProfile != null)
                {
                    cloudProfile.save();
                    GameManager.S.profiles.load();
                    refreshPanel(_profileId);
                }
            }
        };
        Action<bool> onConfirmation = delegate(bool confirm)
        {
            if (confirm)
            {
                windowManager.pushWindow(WindowManager.Window.LoadingData);
                GameManager.S.gpgsManager.LoadProfileFromCloud(_profileId, onLoaded);
            }
        };
        // Arguments follow ProfileInCloudWindow's order: callback, cloud profile (possibly null),
        // false for load mode, and slot index.
        windowManager.pushWindow(WindowManager.Window.ProfileInCloud, onConfirmation, GameManager.S.gpgsManager.GetCloudProfile(_profileId), false, _profileId);
    }

    public void TrySaveProfileToCloud(int _profileId)
    {
        Action<bool> onSaved = delegate(bool result)
        {
            windowManager.popWindow(WindowManager.Window.LoadingData, null);
            if (result)
            {
                // Unlike loading, success here only rebuilds the panel; nothing is saved or
                // reloaded locally.
                refreshPanel(_profileId);
            }
        };
        Action<bool> onConfirmation = delegate(bool confirm)
        {
            if (confirm)
            {
                windowManager.pushWindow(WindowManager.Window.LoadingData);
                GameManager.S.gpgsManager.SaveProfileToCloud(_profileId, onSaved);
            }
        };
        // Save mode is true here, so if no cloud copy exists the confirmation window confirms
        // itself at once and goes straight to the save.
        windowManager.pushWindow(WindowManager.Window.ProfileInCloud, onConfirmation, GameManager.S.gpgsManager.GetCloudProfile(_profileId), true, _profileId);
    }
}
