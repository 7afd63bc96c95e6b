// Stand-in for the Unity engine: Camera (perspective projection only, no rendering).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float aspect => (float)Screen.width / Screen.height;

        // First enabled camera in the scene whose object is active and tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var root in EngineHost.Roots)
                    foreach (var c in root.GetComponentsInChildren<Camera>(true))
                        if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // Screen pixels from the bottom-left corner; the ray starts on the near plane.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var d = new Vector3((2f * pos.x / Screen.width - 1f) * t * aspect, (2f * pos.y / Screen.height - 1f) * t, 1f);
            var rot = transform.rotation;
            return new Ray(transform.position + rot * (d * nearClipPlane), rot * d);
        }
    }
}
