/*
 * Acts as a singleton that owns a growing pool of TrailData and draws all in-use trails into one
 * dynamic mesh on this object. lockTrail hands out a trail, reusing a free index or creating a new
 * entry. unlockTrail marks it released. LateUpdate advances in-use trails and returns one to the
 * free stack only when it is unlocked and has no points left. The mesh is rebuilt from all in-use
 * trails at most every meshUpdateStepSec.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfx.Landscape;
using ttCore;

class TrailsManager : MonoBehaviour
{
  public static TrailsManager S { get; private set; }

  public float distance = 1f;
  public float fadeTime = 1f;
  public float lifeTime = 5f;

  public Material trailMaterial;

  public float meshUpdateStepSec = 0.05f;

  private float _meshUpdateTimer = 0f;

  private Mesh _mesh;
  private MeshFilter _meshFilter;
  private MeshRenderer _renderer;
  private BetterList<Vector3> _verts = new BetterList<Vector3>();
  private BetterList<Vector4> _tangents = new BetterList<Vector4>();
  private BetterList<Vector3> _normals = new BetterList<Vector3>();
  private BetterList<Vector2> _uvs = new BetterList<Vector2>();
  private BetterList<Color32> _colors = new BetterList<Color32>();
  private BetterList<int> _indices = new BetterList<int>();

  List<TrailData> _trails = new List<TrailData>(32);
  /// <summary>
  /// Holds indices into _trails. Entries are never removed from the list, so indices stay valid.
  /// </summary>
  Stack<int> _freeTrails = new Stack<int>(32);

  void Awake()
  {
    if (!Application.isPlaying)
      return;

    Debug.Log("TrailsManager: initialize instance");

    S = this;
    // Sixteen trails are preallocated; lockTrail adds more when the stack is empty.
    int n = 16;
    for (int i = 0; i < n; ++i)
    {
      TrailData td = _makeTrailData();
      _freeTrails.Push(td._index);
    }

    _mesh = new Mesh();
    _mesh.hideFlags = HideFlags.DontSave;
    _mesh.MarkDynamic();
    _meshFilter = gameObject.AddComponent<MeshFilter>();
    _meshFilter.mesh = _mesh;
    _renderer = gameObject.AddComponent<MeshRenderer>();
    _renderer.material = trailMaterial;
    _renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
  }

  TrailData _makeTrailData()
  {
    TrailData td = new TrailData();

    td._isLocked = false;
    td._isUsed = false;
    // Lifetime includes the fade: with the defaults, 5 + 1 gives 6 seconds.
    td._lifeTime = lifeTime + fadeTime;
    td._fadingTime = fadeTime;
    td._maxDistance = distance;
    td._index = _trails.Count;

    _trails.Add(td);

    return td;
  }

  public TrailData lockTrail(float width)
  {
    TrailData td = null;
    if (_freeTrails.Count > 0)
    {
      int idx = _freeTrails.Pop();
      td = _trails[idx];
    }
    else
    {
      td = _makeTrailData();
    }

    td.doLock(width);
    return td;
  }

  public void unlockTrail(TrailData data)
  {
    if (data == null)
      return;
    if (data._isLocked)
      data.doUnlock();
  }

  void LateUpdate()
  {
    int n = _trails.Count;
    float dt = GameTime.deltaTime;
    for (int i = 0; i < n; ++i)
    {
      TrailData td = _trails[i];
      if (!td._isUsed)
        continue;
      td.update(dt);
      // An unlocked trail keeps drawing until its points run out, so its fade finishes before
      // reuse.
      if (!td._isLocked && td._points.size == 0)
      {
        td._isUsed = false;
        _freeTrails.Push(td._index);
      }
    }

    _meshUpdateTimer += dt;
    // Example: with a 0.05 s step at 60 fps, the mesh rebuilds about every third frame. Resetting
    // to zero drops the leftover time.
    if (_meshUpdateTimer >= meshUpdateStepSec)
    {
      _meshUpdateTimer = 0f;
      _verts.Clear();
      _normals.Clear();
      _uvs.Clear();
      _colors.Clear();
      _tangents.Clear();
      _indices.Clear();
      for (int i = 0; i < n; ++i)
      {
        TrailData td = _trails[i];
        if (!td._isUsed)
          continue;
        td.fillVertices(_verts, _uvs, _colors, _tangents, _indices);
      }

      n = _verts.size;
      // 65535 is the limit of 16-bit mesh indices. Above it the mesh keeps its previous content.
      if (_verts.size <= 65535)
      {
        for (int i = 0; i < n; ++i)
        {
          _normals.Add(new Vector3(0f, 1f, 0f));
        }

        // Clearing first keeps old triangles from referencing vertices beyond the new array
        // length.
        _mesh.Clear();
        _mesh.vertices = _verts.ToArray();
        _mesh.uv = _uvs.ToArray();
        _mesh.colors32 = _colors.ToArray();
        _mesh.normals = _normals.ToArray();
        _mesh.triangles = _indices.ToArray();
        _mesh.tangents = _tangents.ToArray();
      }
    }
  }

  void OnDestroy()
  {
    S = null;
  }
}
