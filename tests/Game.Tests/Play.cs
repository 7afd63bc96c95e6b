using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game the way the host does, in a fresh data folder, and drives it with the host's commands.
static class Play
{
    public static string Start(string dataDir = null)
    {
        dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "td-test-" + Guid.NewGuid().ToString("N"));
        GameHost.Start(dataDir);
        EngineHost.RunSeconds(1);
        return dataDir;
    }

    public static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var c in commands) GameHost.Execute(c, output);
        return output.ToString();
    }

    // What the game and the stand-ins print while the action runs.
    public static string Log(Action action)
    {
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(stdout); }
        return log.ToString();
    }
}
