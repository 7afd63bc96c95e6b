// Stand-in for the Unity engine: scene loading (UnityEngine.SceneManagement) and AsyncOperation.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        internal string scene;
        internal SceneManagement.LoadSceneMode mode;
        internal int frames;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    // A load happens at the end of a frame: single mode destroys every root not marked DontDestroyOnLoad, then the
    // host builds the scene (EngineHost.BuildScene). LoadSceneAsync: progress 0, 0.5 after one frame, done after two.
    // LoadScene: at the end of the current frame, or at once when called between frames.
    public static class SceneManager
    {
        static string active = "";
        static readonly List<AsyncOperation> ops = new List<AsyncOperation>();

        public static Scene GetActiveScene() => new Scene { name = active };
        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(sceneName, LoadSceneMode.Single, 2);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (EngineHost.inFrame) Queue(sceneName, mode, 1); else Load(sceneName, mode);
        }

        static AsyncOperation Queue(string name, LoadSceneMode mode, int frames)
        {
            var op = new AsyncOperation { scene = name, mode = mode, frames = frames };
            ops.Add(op);
            return op;
        }
        internal static void EndFrame()
        {
            foreach (var op in ops.ToArray())
            {
                if (--op.frames > 0) { op.progress = 0.5f; continue; }
                ops.Remove(op);
                Load(op.scene, op.mode);
                op.progress = 1;
                op.isDone = true;
            }
        }
        internal static void Reset() { active = ""; ops.Clear(); }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var g in EngineHost.roots.ToArray()) if (!g.keep) EngineHost.Kill(g);
            EngineHost.Flush();
            active = name;
            EngineHost.BuildScene?.Invoke(name);
        }
    }
}
