/*
 * Checks the main menu right after start: the version label, the music toggle, escape requesting
 * quit, and the link buttons, whose opened URLs are caught from console output.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsMainMenuWithVersion()
    {
        Play.Start();
        Assert.Equal(UI.WindowManager.Window.MainMenu, GameManager.S.windowManager.topWindowId);
        var screen = Play.Do("screen");
        Assert.Contains("windows: MainMenuWindow", screen);
        Assert.Contains("Version: " + BuildVersion.Get(), screen);
    }

    [Fact]
    public void MusicToggleFlipsAndEscapeQuits()
    {
        Play.Start();
        bool before = GlobalPrefabs.S.musicEnabled;
        var screen = Play.Do("tap MainMenuWindow/Music", "screen");
        Assert.Equal(!before, GlobalPrefabs.S.musicEnabled);
        // The label shows the new state, so music that was on now reads Off.
        Assert.Contains(before ? "Music: Off" : "Music: On", screen);
        Play.Do("key escape");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void MenuLinksOpenTheStoreAndPages()
    {
        Play.Start();
        var log = Play.Log(() => Play.Do("tap MainMenuWindow/Rate", "tap MainMenuWindow/Promo", "tap MainMenuWindow/FB"));
        Assert.Contains("OpenURL: market://details?id=" + Application.identifier, log);
        // With the game's own identifier removed, a store link must still remain, so the Promo
        // button opens another app's page.
        Assert.Contains("OpenURL: market://details?id=com.", log.Replace(Application.identifier, ""));
        Assert.Contains("OpenURL: https://www.facebook.com/", log);
    }
}
