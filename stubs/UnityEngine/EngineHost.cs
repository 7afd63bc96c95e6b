// Stand-in for the Unity engine: the frame loop and lifecycle messages (EngineHost, the host's controls), Time, Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string resources, data;
        internal static bool inFrame, quit;

        public static Action<string> BuildScene;
        public static event Action FrameStarted;

        // Runs an action once at the start of the next frame, as a service's answer arrives later; a throw is logged.
        public static void NextFrame(Action action)
        {
            Action once = null;
            once = () => { FrameStarted -= once; try { action(); } catch (Exception e) { Debug.LogException(e); } };
            FrameStarted += once;
        }
        public static bool QuitRequested => quit;
        public static IEnumerable<GameObject> Roots => roots.ToArray();

        // Resets all engine state: every scene object is destroyed (OnDisable/OnDestroy), loaded resources, time,
        // input, scene and the quit flag are cleared, PlayerPrefs are read again from dataDir.
        public static void Start(string resourcesDir, string dataDir)
        {
            Stop();
            resources = resourcesDir; data = dataDir;
            Directory.CreateDirectory(dataDir);
            Resources.cache.Clear();
            Time.Reset(); Input.Reset(); SceneManager.Reset(); Physics.Reset();
            quit = false;
            PlayerPrefs.Load();
        }

        // The app ends: every object is destroyed (OnDisable, OnDestroy), as when Unity quits.
        public static void Stop()
        {
            foreach (var g in roots.ToArray()) Kill(g);
            Flush();
            roots.Clear(); coroutines.Clear();
        }

        public static void RunFrames(int n) { for (int i = 0; i < n && !quit; i++) Frame(); }
        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds * 30 - 1e-3));
        public static void PressKey(KeyCode key) => Input.next.Add(key);
        public static void SetTouch(bool down, Vector2 pos) { Input.finger = down; Input.pos = pos; }

        // The app goes to the background (true) or comes back (false): OnApplicationFocus, then OnApplicationPause.
        public static void SetPaused(bool paused)
        {
            foreach (var c in Live()) Send(c, "OnApplicationFocus", !paused);
            foreach (var c in Live()) Send(c, "OnApplicationPause", paused);
        }

        // One frame: Start (for those not started), FixedUpdate, the trigger step, Update, coroutines, LateUpdate, OnGUI,
        // then the Destroy calls of the frame take effect and a pending scene load advances.
        static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            inFrame = true;
            try
            {
                FrameStarted?.Invoke();
                var live = Live();
                foreach (var c in live) if (c.onEnabled && !c.dead && !c.started) { c.started = true; Send(c, "Start"); }
                Pass(live, "FixedUpdate");
                if (Time.timeScale > 0) Physics.Step(); // triggers; physics does not step while time stands still
                Pass(live, "Update");
                foreach (var co in coroutines.ToArray())
                    if (!co.done && (!co.owner || !co.owner.gameObject.activeInHierarchy)) co.done = true;
                    else if (!co.done && co.frame != Time.frameCount && co.Ready) co.Step();
                coroutines.RemoveAll(co => co.done);
                Pass(live, "LateUpdate");
                Pass(live, "OnGUI");
                Flush();
                SceneManager.EndFrame();
            }
            finally { inFrame = false; Input.now.Clear(); }
        }

        static void Pass(List<Component> live, string message)
        {
            foreach (var c in live) if (c.started && c.onEnabled && !c.dead) Send(c, message);
        }

        // Enabled components of active scene objects, in hierarchy order.
        static List<Component> Live()
        {
            var l = new List<Component>();
            foreach (var g in roots.ToArray()) Collect(g, l);
            return l;
        }
        static void Collect(GameObject g, List<Component> l)
        {
            if (!g.self) return;
            foreach (var c in g.comps) if (c.onEnabled) l.Add(c);
            foreach (var k in g.transform.kids) Collect(k.gameObject, l);
        }

        // Brings the lifecycle of an object's tree up to date after it was added, (de)activated or moved.
        internal static void Refresh(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) RefreshComp(c);
            foreach (var k in g.transform.kids.ToArray()) Refresh(k.gameObject);
        }
        internal static void RefreshComp(Component c)
        {
            var g = c.go;
            bool live = !c.dead && g.scene && g.activeInHierarchy;
            if (live && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                live = !c.dead && g.activeInHierarchy;
            }
            bool on = live && c.On;
            if (on != c.onEnabled && !c.dead) { c.onEnabled = on; Send(c, on ? "OnEnable" : "OnDisable"); }
            if (!live && c is MonoBehaviour m) m.StopAllCoroutines();
        }

        internal static void Flush()
        {
            while (doomed.Count > 0)
            {
                var a = doomed.ToArray();
                doomed.Clear();
                foreach (var o in a) Kill(o);
            }
        }
        internal static void Kill(Object o)
        {
            if (o.dead) return;
            if (o is GameObject g)
            {
                var t = g.transform;
                if (t.p != null) t.p.kids.Remove(t); else roots.Remove(g);
                KillTree(g);
            }
            else if (o is Component c) { if (c is Transform) return; c.go.comps.Remove(c); Bye(c); }
            else o.dead = true;
        }
        static void KillTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) Bye(c);
            foreach (var k in g.transform.kids.ToArray()) KillTree(k.gameObject);
            g.dead = true;
        }
        static void Bye(Component c)
        {
            if (c.dead) return;
            if (c.onEnabled) { c.onEnabled = false; Send(c, "OnDisable"); }
            if (c.awoken) Send(c, "OnDestroy");
            c.dead = true;
        }

        // Messages: a method of that name with at most one parameter, private ones and base classes' included.
        // An exception is logged and the frame goes on, as in Unity.
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static void Send(Component c, string name, object arg = null)
        {
            var t = c.GetType();
            if (!methods.TryGetValue((t, name), out var m))
            {
                for (var b = t; m == null && b != typeof(Object); b = b.BaseType)
                    foreach (var x in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (x.Name == name && !x.IsAbstract && x.GetParameters().Length <= 1) { m = x; break; }
                methods[(t, name)] = m;
            }
            if (m == null) return;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException x) { Debug.LogException(x.InnerException); }
        }
    }

    public static class Time
    {
        const float Step = 1f / 30f;
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime => Step;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime; // simulated: frames run as fast as they can
        public static int frameCount { get; private set; }
        internal static void Reset() { timeScale = 1; deltaTime = Step; time = unscaledTime = 0; frameCount = 0; }
        internal static void Advance()
        {
            frameCount++;
            deltaTime = Step * timeScale;
            time += deltaTime;
            unscaledTime += Step;
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    // One finger (touch = left mouse button) and keys pressed by the host for the next frame.
    public static class Input
    {
        internal static HashSet<KeyCode> next = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();
        internal static bool finger;
        internal static Vector2 pos;
        public static bool multiTouchEnabled { get; set; }
        public static bool simulateMouseWithTouches { get; set; }
        public static bool touchSupported => true;
        public static int touchCount => finger ? 1 : 0;
        public static bool GetMouseButton(int button) => button == 0 && finger;
        public static bool GetKeyDown(KeyCode key) => now.Contains(key);
        internal static void Reset() { next.Clear(); now.Clear(); finger = false; pos = new Vector2(0, 0); }
        internal static void BeginFrame() { var t = now; now = next; next = t; next.Clear(); }
    }
}
