/*
 * Drives the main menu, where each public handler reacts to one button. Most navigation pops this
 * window first and opens the next screen or starts a battle only in the pop callback. The music
 * and sound toggles flip global flags and then resync the two toggle buttons from those flags.
 * Help runs as a coroutine that gathers tutorial pages from the first two levels plus the global
 * entries, then shows them one at a time in a tutorial window, waiting for each continue press.
 * Back on this screen quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using GameData;
using Level;
using UI;
using UnityEngine;

internal class MainMenuWindow : BaseWindow
{
    public ButtonPlacement btMusic;

    public ButtonPlacement btSound;

    public UILabel lbVersion;

    protected override void _onAwake()
    {
    }

    /// <summary>
    /// Refreshes the version label and the toggle states each time the window is shown, so flags
    /// changed elsewhere appear here.
    /// </summary>
    protected override void _onAferShow(params object[] args)
    {
        lbVersion.text = BuildVersion.Get();
        _updateButtons();
    }

    public void onStart()
    {
        windowManager.popWindow(this, delegate
        {
            windowManager.pushWindow(WindowManager.Window.SelectProfile, new object[0]);
        });
    }

    public void onChildMode()
    {
        windowManager.popWindow(this, delegate
        {
            // Child mode skips profile selection and starts a battle directly once the menu has
            // closed.
            GameManager.S.startBattle(true);
        });
    }

    private void _updateButtons()
    {
        btMusic.toggleOn = GlobalPrefabs.S.musicEnabled;
        btSound.toggleOn = GlobalPrefabs.S.soundEnabled;
    }

    public void onShare()
    {
        Debug.Log("onShare");
    }

    public void onRate()
    {
        Debug.Log("onRate");
        OpenAndroidStoreLink(Application.identifier);
    }

    public void onHelp()
    {
        Debug.Log("onHelp");
        StartCoroutine(ShowHelp());
    }

    public void onPromo()
    {
        Debug.Log("onPromo");
        OpenAndroidStoreLink("com.calvotro.magicsiege");
    }

    public void onFB()
    {
        Debug.Log("onFB");
        Application.OpenURL("https://www.facebook.com/examplegame");
    }

    public void OpenAndroidAchivements()
    {
        GameManager.S.OpenAndroidAchivements();
    }

    public static void OpenAndroidStoreLink(string appId)
    {
        // The market scheme opens the store app's details page for the given package id; onRate
        // passes the app's own identifier.
        string finalUrl = "market://details?id=" + appId;
        Application.OpenURL(finalUrl);
    }

    public static void openIOSStoreLink(string appId)
    {
        Application.OpenURL(string.Format("http://itunes.apple.com/app/id{0}", appId));
    }

    private List<GameData.TutorialData> CollectTutorials()
    {
        List<GameData.TutorialData> list = new List<GameData.TutorialData>();
        // Only levels 0 and 1 are scanned, each loaded in full just to pull out its tutorial
        // waves; global tutorial entries are appended after them, so level pages come first.
        AddTutorsFromLevel(list, 0);
        AddTutorsFromLevel(list, 1);
        foreach (GameData.GlobalTutorialData globalTutorialData in GameData.Data.globals.tutorial)
        {
            list.Add(new GameData.TutorialData
            {
                message = globalTutorialData.text,
                image = globalTutorialData.image
            });
        }
        return list;
    }

    private void AddTutorsFromLevel(List<GameData.TutorialData> tutorials, int level)
    {
        GameData.LevelData levelData = LevelPlayer.loadLevel(GameData.Data.levels[level]);
        foreach (GameData.IWaveData wave in levelData.waves)
        {
            // Waves come back as IWaveData, and only those that are TutorialData are kept, in wave
            // order.
            GameData.TutorialData tutorialData = wave as GameData.TutorialData;
            if (tutorialData != null)
            {
                tutorials.Add(tutorialData);
            }
        }
    }

    private IEnumerator ShowHelp()
    {
        List<GameData.TutorialData> tutorials = CollectTutorials();
        GameTutorialWindow tutorWindow = windowManager.pushWindow(WindowManager.Window.GameTutorial, new object[0]) as GameTutorialWindow;
        // Set before any page is shown; the loop below advances pages on each continue press and
        // closes the window itself at the end.
        tutorWindow.disableContinueClose = true;
        foreach (GameData.TutorialData t in tutorials)
        {
            // Pages missing text or an image are skipped without waiting.
            if (string.IsNullOrEmpty(t.message) || t.image == null)
            {
                continue;
            }
            tutorWindow.SetMsgAndImage(t.message, t.image);
            // The flag is cleared before waiting, so a press left over from the previous page does
            // not skip this one.
            tutorWindow.isContninuePressed = false;
            // Polls once per frame; the null check also ends the wait if the window is destroyed,
            // and in that case the coroutine stops without closing anything.
            while (tutorWindow != null && !tutorWindow.isContninuePressed)
            {
                yield return null;
            }
            if (tutorWindow == null)
            {
                yield break;
            }
        }
        if (tutorWindow != null)
        {
            tutorWindow.Close();
        }
    }

    protected override bool _onProcessBack()
    {
        // Back quits instead of navigating, and returning true reports the back press as handled.
        onQuit();
        return true;
    }

    public void onQuit()
    {
        Debug.Log("QUIT from MainMenu");
        Application.Quit();
    }

    public void onToggleMusic()
    {
        // Flip the global flag, then read it back into the buttons so the UI and the setting stay
        // in step.
        GlobalPrefabs.S.musicEnabled = !GlobalPrefabs.S.musicEnabled;
        _updateButtons();
    }

    public void onToggleSound()
    {
        GlobalPrefabs.S.soundEnabled = !GlobalPrefabs.S.soundEnabled;
        _updateButtons();
    }
}
