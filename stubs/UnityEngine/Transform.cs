// Stand-in for the Unity engine: Transform (the hierarchy, local and world position, rotation and scale).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the hierarchy as a parent link and a child list and derives world pose on each read up
    /// the parent chain; SetParent saves the world pose, reattaches, then writes it back.
    /// </summary>
    public class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return p == null ? localPosition : p.TransformPoint(localPosition); }
            set { localPosition = p == null ? value : p.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return p == null ? localRotation : p.rotation * localRotation; }
            set { localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
        }
        /// <summary>
        /// Internal in this stub, whereas Unity's Transform.lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale => p == null ? localScale : Vector3.Scale(p.lossyScale, localScale);
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 v)
        {
            v = localPosition + localRotation * Vector3.Scale(localScale, v);
            return p == null ? v : p.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (p != null) v = p.InverseTransformPoint(v);
            return Div(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
        }
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public Transform parent { get { return p; } set { SetParent(value); } }
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if ((object)parent == p) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Attach(parent);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                localScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            EngineHost.Refresh(gameObject);
        }
        // Moves between parents (or the scene's roots) without keeping the world pose or running lifecycle.
        internal void Attach(Transform np)
        {
            if (p != null) p.kids.Remove(this); else EngineHost.roots.Remove(gameObject);
            p = np;
            if (p != null) p.kids.Add(this); else if (gameObject.scene) EngineHost.roots.Add(gameObject);
        }

        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        // A child by name, or a path of names separated by '/'.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var s in n.Split('/'))
                if ((t = t.kids.Find(k => k.name == s)) == null) return null;
            return t;
        }
    }
}
