// Stand-in for the Unity engine: colliders as world-space shapes, and the Physics queries.
using System;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public abstract class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 center;
        public abstract Bounds bounds { get; }
        public Vector3 worldCenter => transform.TransformPoint(center);
        // World length of a local axis (scale along it).
        protected float AxisScale(Vector3 axis) => (transform.TransformPoint(center + axis) - worldCenter).magnitude;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(worldCenter, Vector3.zero);
                var h = size * 0.5f;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
                return b;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public float worldRadius => radius * MathF.Max(AxisScale(Vector3.right), MathF.Max(AxisScale(Vector3.up), AxisScale(Vector3.forward)));
        public override Bounds bounds => new Bounds(worldCenter, Vector3.one * (2f * worldRadius));
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        public int direction = 1; // 0 = X, 1 = Y, 2 = Z
        static readonly Vector3[] Axes = { Vector3.right, Vector3.up, Vector3.forward };
        public float worldRadius
        {
            get
            {
                float s = 0;
                for (int i = 0; i < 3; i++) if (i != direction) s = MathF.Max(s, AxisScale(Axes[i]));
                return radius * s;
            }
        }
        // The two end points of the segment whose points within worldRadius make the capsule.
        public Vector3 worldEnd(int which)
        {
            var axis = transform.TransformPoint(center + Axes[direction]) - worldCenter;
            float half = MathF.Max(height * 0.5f * axis.magnitude - worldRadius, 0f);
            return worldCenter + axis.normalized * (which == 0 ? -half : half);
        }
        public override Bounds bounds
        {
            get
            {
                var r = Vector3.one * worldRadius;
                var b = new Bounds(worldEnd(0), r * 2f);
                b.Encapsulate(worldEnd(1) - r);
                b.Encapsulate(worldEnd(1) + r);
                return b;
            }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        const string Todo = "Physics queries - issue \"Battle\"";
        public static Collider[] OverlapSphere(Vector3 position, float radius) => throw new NotImplementedException(Todo);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => throw new NotImplementedException(Todo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) => throw new NotImplementedException(Todo);
    }
}
