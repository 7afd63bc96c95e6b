// Stand-in for the Unity engine: GameObject, its component list, tag, layer and activation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, scene, keep; // activeSelf, in the scene (not a Resources template), DontDestroyOnLoad
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored in this stub, unlike Unity, which accepts only layers 0 to 31 and logs
        /// an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool scene)
        {
            this.name = name;
            this.scene = scene;
            transform = new Transform { go = this };
            comps.Add(transform);
            if (scene) EngineHost.roots.Add(this);
        }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.p == null || transform.p.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = Add(componentType);
            EngineHost.RefreshComp(c);
            return c;
        }
        internal Component Add(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        // Without includeInactive, objects that are not active in the hierarchy are skipped (with their children).
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(l, includeInactive);
            return l.ToArray();
        }
        void Collect<T>(List<T> l, bool inc)
        {
            if (!inc && !activeInHierarchy) return;
            foreach (var c in comps) if (c is T t) l.Add(t);
            foreach (var k in transform.kids) k.gameObject.Collect(l, inc);
        }
        public T GetComponentInChildren<T>()
        {
            var a = GetComponentsInChildren<T>();
            return a.Length > 0 ? a[0] : default(T);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.p)
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.comps) if (c is T r) return r;
            return default(T);
        }

        // Calls the method of that name (private too) on every component of an active object.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var c in comps.ToArray()) EngineHost.Send(c, methodName, value);
        }

        // First active scene object with the tag.
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (var r in EngineHost.roots.ToArray())
                foreach (var t in r.GetComponentsInChildren<Transform>())
                    if (t.gameObject.tag == tag) return t.gameObject;
            return null;
        }
    }
}
