// The host example: does Unity's part. Starts the engine stand-in on Resources/ and a data folder,
// builds the scenes' objects, and runs the frame loop between commands read one per line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class GameHost
{
    public static string ResourcesDir { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
    public static string DefaultDataDir { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".td-game"); } }

    /// Starts the engine and builds the first scene; the first frames run Init and the later states.
    /// With a level name: the test run, that level's scene started on its own (no GameManager yet).
    public static void Start(string dataDir, string testLevel = null)
    {
        Directory.CreateDirectory(dataDir);
        EngineHost.Start(ResourcesDir, dataDir);
        // A new launch: the Play Games client starts signed out, no game started, no battle profile.
        GooglePlayGames.PlayGamesPlatform.Reset();
        GameManager.isGameStarted = false;
        GameManager.battleProfile = null;
        EngineHost.BuildScene = BuildScene;
        BuildScene(testLevel == null ? "first" : "test");
        if (testLevel == null) return;
        GameData.Data.create();
        int i = Array.FindIndex(GameData.Data.levels, l => l.name == testLevel);
        if (i < 0) throw new ArgumentException("No level '" + testLevel + "' in level_list");
        // GameWorld.Awake finds no GameManager and makes one; the manager's roots outlive scene loads.
        LevelScene.Build(Level.LevelPlayer.loadLevel(GameData.Data.levels[i]).location, i + 1);
        foreach (var o in new Component[] { GameManager.S, GlobalCtx.S, GlobalPrefabs.S })
            UnityEngine.Object.DontDestroyOnLoad(o.gameObject);
    }

    /// Builds, for a scene name, the objects whose scripts the code expects to find there.
    public static void BuildScene(string scene)
    {
        if (scene == "first" || scene == "test")
        {
            if (scene == "first")
            {
                // EntryPoint first: its Awake marks the game as started before GameManager.Awake runs.
                new GameObject("EntryPoint").AddComponent<EntryPoint>();
                new GameObject("Camera").AddComponent<Camera>();
            }
            // The UI lives far above the field, so its colliders never meet the world's.
            var uiRoot = new GameObject("UIRoot") { tag = "UIRoot" };
            uiRoot.transform.position = new Vector3(0, 10000, 0);
            uiRoot.AddComponent<UIRoot>();
            var uiCamera = new GameObject("UICamera");
            uiCamera.transform.SetParent(uiRoot.transform);
            uiCamera.AddComponent<Camera>();
            uiCamera.AddComponent<UICamera>();
            if (scene == "first") ttExtensions.createInstance("core/GameManager");
            foreach (var root in EngineHost.Roots.ToList())
                UnityEngine.Object.DontDestroyOnLoad(root);
        }
        else if (scene != "mainMenu")
            LevelScene.Build(scene);
    }

    static GameObject UIRootObject { get { return GameObject.FindGameObjectWithTag("UIRoot"); } }

    /// Finds an object by a path of names under the UI root; a "(Clone)" suffix is ignored and
    /// active objects win over inactive ones.
    public static GameObject Find(string path)
    {
        Transform t = UIRootObject.transform;
        foreach (var part in path.Split('/'))
        {
            Transform hit = null;
            foreach (var c in Descend(t, part))
                if (hit == null || (!hit.gameObject.activeInHierarchy && c.gameObject.activeInHierarchy)) hit = c;
            if (hit == null) throw new ArgumentException("No object '" + part + "' in path '" + path + "'");
            t = hit;
        }
        return t.gameObject;
    }

    static IEnumerable<Transform> Descend(Transform t, string name)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            var c = t.GetChild(i);
            if (c.name == name || c.name == name + "(Clone)") yield return c;
        }
        for (int i = 0; i < t.childCount; ++i)
            foreach (var d in Descend(t.GetChild(i), name)) yield return d;
    }

    /// Runs one command; returns false when the program should stop.
    public static bool Execute(string line, TextWriter output)
    {
        var a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return !EngineHost.QuitRequested;
        float F(int i) => float.Parse(a[i], System.Globalization.CultureInfo.InvariantCulture);
        // The touch a drag or release names by its number after the other arguments; -1 the first held.
        int touch = a.Length > 1 && int.TryParse(a[a.Length - 1], out int n) && (a[0] == "release" || a.Length > 3) ? n : -1;
        switch (a[0])
        {
            case "wait": EngineHost.RunSeconds(F(1)); break;
            case "tap":
                string path = line.Trim().Substring(4).Trim();
                GameObject hit = null;
                try { hit = Find(path); } catch (ArgumentException) { }
                if (hit != null) UICamera.SimulateTap(hit); else GUI.PressButton(path); // an immediate-mode GUI button by its text
                EngineHost.RunFrames(1);
                if (hit == null && GUI.PressMissed) throw new ArgumentException("No object or GUI button '" + path + "'");
                break;
            case "press": UICamera.SimulatePress(Find(a[1]), new Vector2(F(2), F(3))); EngineHost.RunFrames(1); break;
            case "drag":
                // The device names the object under the finger, when the script says which it is.
                if (a.Length > (touch < 0 ? 3 : 4)) UICamera.hoveredObject = Find(a[3]);
                UICamera.SimulateDrag(new Vector2(F(1), F(2)), touch); EngineHost.RunFrames(1); break;
            case "release": UICamera.SimulateRelease(touch); EngineHost.RunFrames(1); break;
            case "pause": EngineHost.SetPaused(true); break;
            case "resume": EngineHost.SetPaused(false); EngineHost.RunFrames(1); break;
            case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); EngineHost.RunFrames(1); break;
            case "screen": PrintScreen(output); break;
            case "quit": return false;
            default: output.WriteLine("unknown command: " + line); break;
        }
        if (EngineHost.QuitRequested) output.WriteLine("Application.Quit");
        return !EngineHost.QuitRequested;
    }

    /// Prints the window stack, then every active label, button and bar under the UI root.
    public static void PrintScreen(TextWriter output)
    {
        var wm = GameManager.S != null ? GameManager.S.windowManager : null;
        var stack = wm == null ? null : (IList)typeof(UI.WindowManager).GetField("_stack",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(wm);
        output.WriteLine("windows: " + (stack == null ? "" : string.Join(" > ",
            stack.Cast<UI.WindowManager.WindowData>().Select(d => d.name + "Window"))));
        PrintTree(UIRootObject.transform, "", output);
    }

    static void PrintTree(Transform t, string path, TextWriter output)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            var c = t.GetChild(i);
            if (!c.gameObject.activeSelf) continue;
            string p = path + c.name;
            var label = c.GetComponent<UILabel>();
            if (label != null && label.enabled) output.WriteLine("  label  " + p + ": " + label.text);
            var button = c.GetComponent<UIButton>();
            if (button != null) output.WriteLine("  button " + p + (button.isEnabled ? "" : " (disabled)"));
            var bar = c.GetComponent<UIProgressBar>();
            if (bar != null) output.WriteLine("  bar    " + p + ": " + bar.value.ToString("0.##"));
            PrintTree(c, p + "/", output);
        }
    }

    public static int Main(string[] args)
    {
        string data = DefaultDataDir, level = null;
        for (int i = 0; i + 1 < args.Length; ++i)
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--level") level = args[i + 1];
        try { Start(data, level); }
        catch (ArgumentException e) { Console.WriteLine(e.Message); return 1; }
        string line;
        bool running = true;
        while (running && (line = Console.ReadLine()) != null)
            try { running = Execute(line, Console.Out); }
            catch (ArgumentException e) { Console.WriteLine(e.Message); }
        if (running)
        {
            while (!EngineHost.QuitRequested) EngineHost.RunFrames(30);
            Console.WriteLine("Application.Quit");
        }
        EngineHost.Stop();
        return 0;
    }
}
