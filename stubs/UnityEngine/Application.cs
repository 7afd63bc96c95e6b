// Stand-in for the Unity engine: Application, Debug, Screen, PlayerPrefs, layers and the script attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static string identifier => "com.Company.ProductName"; // Unity's default bundle identifier
        public static string persistentDataPath => EngineHost.data;
        /// <summary>
        /// Quit only sets the flag that makes RunFrames stop, whereas Unity closes the player.
        /// </summary>
        public static void Quit() { EngineHost.quit = true; }
        /// <summary>
        /// OpenURL only logs the address, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size starts at 1280 by 720 and can be set, while Unity's Screen.width and
        /// Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Player", "Enemy", "Bullet", "Ground", "Building", "Air" };
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
    }

    // A file "PlayerPrefs.txt" in the data folder (key TAB value per line), written on every set and on Save.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string File => Path.Combine(EngineHost.data, "PlayerPrefs.txt");
        internal static void Load()
        {
            values.Clear();
            if (System.IO.File.Exists(File))
                foreach (var l in System.IO.File.ReadAllLines(File))
                {
                    int i = l.IndexOf('\t');
                    if (i > 0) values[l.Substring(0, i)] = l.Substring(i + 1);
                }
        }
        public static int GetInt(string key, int defaultValue) =>
            values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        /// <summary>
        /// SetInt writes the file on every call, unlike Unity, which writes PlayerPrefs to disk on
        /// Save or at quit.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); Save(); }
        public static void Save() { System.IO.File.WriteAllLines(File, values.Select(kv => kv.Key + "\t" + kv.Value)); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    // AddComponent adds the required component first when the object has none.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
