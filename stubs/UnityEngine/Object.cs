// Stand-in for the Unity engine: Object (destroyed objects compare equal to null), Instantiate by cloning, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Flags] public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        string _name = "";
        internal bool dead;
        public virtual string name { get { return _name; } set { _name = value; } }
        public HideFlags hideFlags { get; set; }

        static bool Null(Object o) => (object)o == null || o.dead;
        public static bool operator ==(Object a, Object b) => Null(a) || Null(b) ? Null(a) && Null(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Null(o);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Takes effect at the end of the frame (OnDisable, OnDestroy, then the object reads as null).
        public static void Destroy(Object obj) { if (!Null(obj)) EngineHost.doomed.Add(obj); }

        // Marks the object's root: a single-mode scene load keeps it.
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g == null) return;
            var t = g.transform;
            while (t.p != null) t = t.p;
            t.gameObject.keep = true;
        }

        // A GameObject or Component: clones the object with its children into the scene (a root, at the original's
        // world position), copying serialised fields and remapping references into the cloned tree; Awake/OnEnable
        // run once the whole tree is cloned. Any other Object: a shallow copy.
        public static T Instantiate<T>(T original) where T : Object
        {
            if (Null(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var o = (Object)original.MemberwiseClone(); o.name = original.name + "(Clone)"; return (T)o; }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(src, map);
            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            EngineHost.Refresh(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, self = s.self };
            Transform st = s.transform, t = g.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[s] = g; map[st] = t;
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = g.Add(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).en = b.en;
                map[c] = n;
            }
            foreach (var k in st.kids) CloneTree(k.gameObject, map).transform.Attach(t);
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialized(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var r = (Array)a.Clone();
                for (int i = 0; i < r.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map), i);
                return r;
            }
            var n = Create(v.GetType());
            if (v is IList l) foreach (var x in l) ((IList)n).Add(CloneValue(x, map));
            else CopyFields(v, n, map);
            return n;
        }

        // As Unity deserialises: by the parameterless constructor when there is one, else without any constructor.
        internal static object Create(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        // What Unity serialises: public or [SerializeField] instance fields (base classes' private ones too) of value
        // types, strings, Objects, [Serializable] classes, and arrays / List<> of those.
        static readonly Dictionary<Type, List<FieldInfo>> serialized = new Dictionary<Type, List<FieldInfo>>();
        internal static List<FieldInfo> Serialized(Type t)
        {
            if (serialized.TryGetValue(t, out var l)) return l;
            l = new List<FieldInfo>();
            for (var b = t; b != null; b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Ser(f.FieldType)) l.Add(f);
            return serialized[t] = l;
        }

        static bool Ser(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Ser(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Ser(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }
    }
}
