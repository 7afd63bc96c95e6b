// Stand-in for the Unity engine: Resources.Load over the Resources folder, TextAsset, and the prefab loader.
//
// Resources.Load(path) looks for Resources/<path> + .prefab, .xml, .txt, .png, .wav, .mat (in that order) and keeps
// what it loaded per path until EngineHost.Start. .xml/.txt -> TextAsset (text); .png -> Texture (width and height
// from the PNG header), .wav -> AudioClip, .mat -> Material: blank placeholders. The asset is named after the file.
// Nothing found: null.
//
// Prefab rules (Resources/<path>.prefab, one XML tree):
// 1. A <GameObject> element is an object, a <GameObject> inside it a child. Its attributes: name, tag, layer (a name
//    from LayerMask's table, or a number), active ("false" = inactive), localPosition or position, localScale ("x,y,z").
// 2. Any other element inside a <GameObject> is a component, added in file order; the element name is the type's
//    name (simple, or full) among the Component types of the loaded assemblies. No Awake and no RequireComponent
//    additions (list required components yourself): the result is a template outside the scene; Object.Instantiate
//    clones it into the scene.
// 3. A component's attributes set its members by name: a field (any access, base classes included), else a settable
//    property. The value is parsed by the member's type:
//    string as is; numbers and bool (invariant culture); enum member names, `|` between flags;
//    structs (Vector2/3/4, Color, ...) from comma-separated numbers, by the constructor taking that many floats;
//    arrays and List<T>: items separated by `;`, each parsed by the element type ("" = empty);
//    a type with a public constructor (MonoBehaviour, string) (NGUI's EventDelegate): "Type.method", the target being
//    the component of that type name on the element's object, else on its ancestors, else anywhere in the prefab;
//    a reference to an Object: "" = null; "res:<path>" = Resources.Load(path); otherwise a path in this prefab:
//    "." = the root, "A/B" = the root's child A, its child B; a path not found is taken as the name of an object
//    anywhere in the prefab (first in file order). For a Component type: that object's component of the type.
// 4. A child element of a component sets the member of its name to a new object of the member's class, filled from
//    the child's attributes and children by rules 3-4; for an array or List member, each child element of the
//    child (any element name) is one such item.
// 5. Any error (unknown type, member or object, bad value) throws an InvalidDataException naming the file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var o) && o) return o;
            var b = Path.Combine(EngineHost.resources, path);
            if (File.Exists(b + ".prefab")) o = new PrefabReader(b + ".prefab").Read();
            else if (File.Exists(b + ".xml")) o = new TextAsset(File.ReadAllText(b + ".xml"));
            else if (File.Exists(b + ".txt")) o = new TextAsset(File.ReadAllText(b + ".txt"));
            else if (File.Exists(b + ".png"))
            {
                var h = new byte[24];
                using (var s = File.OpenRead(b + ".png")) s.ReadAtLeast(h, 24, false);
                o = new Texture { width = h[16] << 24 | h[17] << 16 | h[18] << 8 | h[19], height = h[20] << 24 | h[21] << 16 | h[22] << 8 | h[23] };
            }
            else if (File.Exists(b + ".wav")) o = new AudioClip();
            else if (File.Exists(b + ".mat")) o = new Material();
            else return null;
            o.name = Path.GetFileName(path);
            return cache[path] = o;
        }
    }

    class PrefabReader
    {
        readonly string file;
        readonly List<(object, XElement, GameObject)> fills = new List<(object, XElement, GameObject)>();
        GameObject root;
        public PrefabReader(string file) { this.file = file; }

        public GameObject Read()
        {
            try
            {
                root = Build(XDocument.Load(file).Root, null);
                foreach (var (o, e, g) in fills) Fill(o, e, g);
                return root;
            }
            catch (Exception x) when (!(x is InvalidDataException)) { throw new InvalidDataException(file + ": " + x.Message, x); }
        }

        GameObject Build(XElement e, Transform parent)
        {
            if (e.Name.LocalName != "GameObject") throw new FormatException("<GameObject> expected, found <" + e.Name + ">");
            var g = new GameObject((string)e.Attribute("name") ?? "GameObject", false);
            var t = g.transform;
            if (parent != null) t.Attach(parent);
            foreach (var a in e.Attributes())
            {
                string v = a.Value;
                switch (a.Name.LocalName)
                {
                    case "name": break;
                    case "tag": g.tag = v; break;
                    case "layer":
                        g.layer = int.TryParse(v, out var l) ? l : LayerMask.NameToLayer(v);
                        if (g.layer < 0) throw new FormatException("unknown layer '" + v + "'");
                        break;
                    case "active": g.self = v != "false"; break;
                    case "localPosition": t.localPosition = (Vector3)Parse(v, typeof(Vector3), g); break;
                    case "position": t.position = (Vector3)Parse(v, typeof(Vector3), g); break;
                    case "localScale": t.localScale = (Vector3)Parse(v, typeof(Vector3), g); break;
                    default: throw new FormatException("unknown GameObject attribute '" + a.Name + "'");
                }
            }
            foreach (var c in e.Elements())
                if (c.Name.LocalName == "GameObject") Build(c, t);
                else fills.Add((g.Add(FindType(c.Name.LocalName)), c, g));
            return g;
        }

        void Fill(object o, XElement e, GameObject g)
        {
            foreach (var a in e.Attributes())
            {
                var m = Member(o.GetType(), a.Name.LocalName);
                Set(o, m, Parse(a.Value, TypeOf(m), g));
            }
            foreach (var c in e.Elements())
            {
                var m = Member(o.GetType(), c.Name.LocalName);
                Type t = TypeOf(m), et = Element(t);
                Set(o, m, et == null ? New(t, c, g) : Collection(t, et, c.Elements().Select(i => New(et, i, g))));
            }
        }
        object New(Type t, XElement e, GameObject g)
        {
            var o = Object.Create(t);
            Fill(o, e, g);
            return o;
        }

        object Parse(string v, Type t, GameObject g)
        {
            var et = Element(t);
            if (et != null) return Collection(t, et, v.Length == 0 ? new object[0] : v.Split(';').Select(s => Parse(s.Trim(), et, g)));
            if (t == typeof(string)) return v;
            if (t.IsEnum) return Enum.Parse(t, v.Replace('|', ','), true);
            if (t.IsPrimitive) return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            var dc = t.GetConstructor(new[] { typeof(MonoBehaviour), typeof(string) });
            if (dc != null)
            {
                int i = v.LastIndexOf('.');
                if (i < 0) throw new FormatException("'" + v + "' is not Type.method");
                return dc.Invoke(new object[] { Target(g, v.Substring(0, i)), v.Substring(i + 1) });
            }
            if (t.IsValueType)
            {
                var n = v.Split(',');
                var c = t.GetConstructors().FirstOrDefault(k => k.GetParameters().Length == n.Length && k.GetParameters().All(p => p.ParameterType == typeof(float)))
                    ?? throw new FormatException("'" + v + "' is not a " + t.Name);
                return c.Invoke(n.Select(s => (object)float.Parse(s, CultureInfo.InvariantCulture)).ToArray());
            }
            if (v.Length == 0) return null;
            Object o = v.StartsWith("res:") ? Resources.Load(v.Substring(4)) : Find(v);
            if (o == null) throw new FormatException("'" + v + "' not found");
            if (t.IsInstanceOfType(o)) return o;
            if (o is GameObject go && go.GetComponent(t) is Component r) return r;
            throw new FormatException("'" + v + "' has no " + t.Name);
        }

        GameObject Find(string v)
        {
            if (v == ".") return root;
            var t = root.transform.Find(v);
            if (t == null) t = root.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == v);
            return t == null ? null : t.gameObject;
        }

        MonoBehaviour Target(GameObject g, string type)
        {
            bool Is(Component c) => c is MonoBehaviour && (c.GetType().Name == type || c.GetType().FullName == type);
            for (var t = g.transform; t != null; t = t.p)
                foreach (var c in t.gameObject.comps) if (Is(c)) return (MonoBehaviour)c;
            return root.GetComponentsInChildren<MonoBehaviour>(true).FirstOrDefault(Is) ?? throw new FormatException("no " + type + " in the prefab");
        }

        static MemberInfo Member(Type t, string n)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var b = t; b != null; b = b.BaseType)
            {
                var f = b.GetField(n, all | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            var p = t.GetProperty(n, all);
            if (p != null && p.CanWrite) return p;
            throw new FormatException(t.Name + " has no member '" + n + "'");
        }
        static Type TypeOf(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
        static void Set(object o, MemberInfo m, object v)
        {
            if (m is FieldInfo f) f.SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v);
        }

        static Type Element(Type t) => t.IsArray ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        static object Collection(Type t, Type et, IEnumerable<object> items)
        {
            var a = items.ToArray();
            if (t.IsArray)
            {
                var r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(a[i], i);
                return r;
            }
            var l = (IList)Activator.CreateInstance(t);
            foreach (var x in a) l.Add(x);
            return l;
        }

        // Component types by simple or full name, from the assemblies that use the engine stand-in (loading the
        // assemblies those reference when a name is not found, as the game's may not be loaded yet).
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static Type FindType(string n)
        {
            if (types.TryGetValue(n, out var t)) return t;
            for (int pass = 0; pass < 2; pass++)
            {
                if (pass == 1)
                    foreach (var a in Ours())
                        foreach (var r in a.GetReferencedAssemblies()) try { Assembly.Load(r); } catch (Exception) { }
                foreach (var a in Ours())
                    foreach (var x in a.GetTypes())
                        if ((x.Name == n || x.FullName == n) && typeof(Component).IsAssignableFrom(x)) return types[n] = x;
            }
            throw new FormatException("unknown component type <" + n + ">");
        }
        static IEnumerable<Assembly> Ours()
        {
            var me = typeof(Object).Assembly;
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => a == me || a.GetReferencedAssemblies().Any(r => r.Name == me.GetName().Name));
        }
    }
}
