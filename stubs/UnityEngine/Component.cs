// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, onEnabled; // onEnabled: OnEnable was sent and OnDisable not yet
        internal virtual bool On => true;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get { return go.name; } set { go.name = value; } }
        /// <summary>
        /// CompareTag only compares the strings, whereas Unity also reports an error for a tag that
        /// is not defined in the project.
        /// </summary>
        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool en = true;
        internal override bool On => en;
        public bool enabled
        {
            get { return en; }
            set { if (en == value) return; en = value; EngineHost.RefreshComp(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine at once up to its first yield; it then resumes after Update: `yield return null` next
        // frame, WaitForSeconds (scaled time), a Coroutine or AsyncOperation when done, a nested IEnumerator inline.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            c.Step();
            if (!c.done) EngineHost.coroutines.Add(c);
            return c;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in EngineHost.coroutines) if (c.owner == this) c.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        internal int frame;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        float until;
        internal Coroutine(MonoBehaviour owner, IEnumerator e) { this.owner = owner; stack.Push(e); }

        internal bool Ready => wait is WaitForSeconds ? Time.time >= until - 1e-5f
            : wait is Coroutine c ? c.done : !(wait is AsyncOperation a) || a.isDone;

        internal void Step()
        {
            frame = Time.frameCount;
            try
            {
                while (stack.Count > 0)
                {
                    var e = stack.Peek();
                    if (!e.MoveNext()) { stack.Pop(); continue; }
                    wait = e.Current;
                    if (wait is IEnumerator n) { stack.Push(n); continue; }
                    if (wait is WaitForSeconds w) until = Time.time + w.seconds;
                    return;
                }
            }
            catch (Exception x) { Debug.LogException(x); }
            done = true;
        }
    }
}
