// Stand-in for the Unity engine: renderers, meshes, materials, textures, audio clips and lights (state only, nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }


    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Renderer owner;
        public Material() { }
        public Material(Material source)
        {
            name = source.name; color = source.color; mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
        }
        /// <summary>
        /// HasProperty answers from two fixed names and the colours set so far, and SetColor stores
        /// any name, whereas Unity asks the material's shader for both.
        /// </summary>
        public bool HasProperty(string name) => name == "_Color" || name == "_MainTex" || colors.ContainsKey(name);
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; else colors[name] = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices, normals;
        public Vector2[] uv;
        public Vector4[] tangents;
        public Color32[] colors32;
        public int[] triangles;
        public void Clear() { vertices = normals = null; uv = null; tangents = null; colors32 = null; triangles = null; }
        public void MarkDynamic() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        // One blank material, as a renderer of an imported model holds (Enemy.SetSecondMaterial keeps materials[0]).
        [SerializeField] Material[] _materials = { new Material() };
        /// <summary>
        /// isVisible is true for any enabled renderer on an active object, whereas Unity's
        /// isVisible needs some camera to render it.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set => _materials = new[] { value };
        }
        public Material[] sharedMaterials { get => (Material[])_materials.Clone(); set => _materials = value ?? new Material[0]; }
        // Reading material(s) gives this renderer its own copies, made once (as Unity does).
        public Material material { get { Own(); return sharedMaterial; } set => sharedMaterial = value; }
        public Material[] materials { get { Own(); return sharedMaterials; } set => sharedMaterials = value; }
        void Own()
        {
            for (int i = 0; i < _materials.Length; i++)
                if (_materials[i] != null && _materials[i].owner != this)
                    _materials[i] = new Material(_materials[i]) { name = _materials[i].name + " (Instance)", owner = this };
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Clear does nothing here, whereas Unity removes the trail's points.
        /// </summary>
        public void Clear() { }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }
}
