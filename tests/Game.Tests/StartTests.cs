using System.IO;
using GameData;
using GameData.Upgrades;
using ttSerialize;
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
        Assert.Contains(before ? "Music: Off" : "Music: On", screen);
        Play.Do("key escape");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void MenuLinksOpenTheStoreAndPages()
    {
        Play.Start();
        var log = new StringWriter();
        var stdout = System.Console.Out;
        System.Console.SetOut(log);
        try { Play.Do("tap MainMenuWindow/Rate", "tap MainMenuWindow/Promo", "tap MainMenuWindow/FB"); }
        finally { System.Console.SetOut(stdout); }
        Assert.Contains("OpenURL: market://details?id=" + Application.identifier, log.ToString());
        Assert.Contains("OpenURL: market://details?id=com.", log.ToString().Replace(Application.identifier, ""));
        Assert.Contains("OpenURL: https://www.facebook.com/", log.ToString());
    }

    static object Read(string xml)
    {
        var r = new ObjectReader(false);
        r.register(new Serializer_Reference());
        return r.read(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)), "test.xml");
    }

    [Fact]
    public void ReaderFillsGameDataClasses()
    {
        Data.create();
        var items = (NamedData[])Read(@"<data class=""GameData.NamedData[]"">
  <x class=""GameData.Upgrades.UpgradeDamage"">
    <s_name>dmg</s_name><ref_obj>normal</ref_obj>
    <a_levels><l class=""GameData.Upgrades.UpgradeLevel""><i_cost>7</i_cost><f_multiplier>1.5</f_multiplier></l></a_levels>
  </x>
  <x class=""GameData.DifficultyData""><s_name>hard</s_name><f_hpK>2.5</f_hpK><b_showTutorial>false</b_showTutorial></x>
</data>");
        var up = Assert.IsType<UpgradeDamage>(items[0]);
        Assert.Equal("dmg", up.name);
        Assert.Same(Data.get<DifficultyData>("normal", DataType.Difficulty), up.obj.get<DifficultyData>());
        Assert.Equal(7, up.levels[0].cost);
        Assert.Equal(10, up.levels[0].modify(7));
        var hard = Assert.IsType<DifficultyData>(items[1]);
        Assert.Equal(2.5f, hard.hpK);
        Assert.False(hard.showTutorial);
    }

    [Fact]
    public void MalformedFileThrowsNamingIt()
    {
        var e = Assert.Throws<SerializationException>(() => Read(@"<data class=""GameData.DifficultyData""><f_hpK>two</f_hpK></data>"));
        Assert.Contains("test.xml", e.Message);
        Assert.Throws<SerializationException>(() => Read(@"<data class=""GameData.DifficultyData""><f_hpK>1</data>"));
    }
}
