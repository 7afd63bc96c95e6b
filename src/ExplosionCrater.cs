/*
 * A pooled ground crater that keeps its material's full color for startFadeTime seconds, then
 * fades alpha through an envelope and removes itself when the fade ends. onBeforeLock restores
 * color, alpha and the countdown each time an instance is taken from the pool, and onBeforeUnlock
 * stops the countdown and hides it. The spawn helpers take an instance from GameWorld's pool,
 * parent it under the sfx container, and can place it at a fixed height of 0.05 with a scale
 * factor.
 */
using UnityEngine;
using ttCore;

public class ExplosionCrater : MonoBehaviour, IPoolObject
{
    public float startFadeTime = 2f;
    public float fadingTime = 10f;

    /// <summary>
    /// Seconds left before fading starts. Zero or less means no countdown runs, so nothing starts
    /// the fade until onBeforeLock sets it.
    /// </summary>
    private float _startFadeTimer = 0;
    private Material _material;
    private EnvelopeF _alpha = new EnvelopeF();
    private GameObject _view;
    private Color _color;

    void Awake()
    {
        _view = transform.GetChild(0).gameObject;
        // Renderer.material gives this renderer its own material instance, so changing alpha on
        // one crater leaves the others unchanged.
        _material = _view.GetComponent<MeshRenderer>().material;
        // The original color is kept so each reuse can restore it, and the fade only ever replaces
        // the alpha.
        _color = _material.color;
    }

    void Update()
    {
        float dt = GameTime.deltaTime;
        if (_startFadeTimer > 0)
        {
            _startFadeTimer -= dt;
            // The fade is started only on the frame the countdown crosses zero, by giving the
            // envelope a target of 0 and fadingTime.
            if (_startFadeTimer <= 0)
                _alpha.SetWithTime(0, fadingTime);
        }
        if (_alpha.IsFading())
        {
            _alpha.TimePass(dt);
            _material.color = _color.setA(_alpha.Get());
            // Removal happens once, on the frame the envelope reports it has just finished.
            if (_alpha.JustFinished())
                kill();
        }
    }

    public void kill()
    {
        // When freePoolObject reports false, the object is destroyed instead.
        if(!this.freePoolObject())
            Destroy(gameObject);
    }

    public void onBeforeLock()
    {
        gameObject.SetActive(true);

        _material.color = _color;
        // The envelope restarts from the original alpha, so a reused crater does not continue an
        // old fade.
        _alpha.Set(_color.a);
        _startFadeTimer = startFadeTime;
    }

    public void onBeforeUnlock()
    {
        _startFadeTimer = 0;
        gameObject.SetActive(false);
    }

    public GameObject spawnCrater()
    {
        GameObject go = GameWorld.S.pool.lockObj(this.gameObject);
        GameWorld.S.sfx.addChildResetPRS(go);
        return go;
    }

    public GameObject spawnCrater(Vector3 position, float scale)
    {
        GameObject go = spawnCrater();
        go.transform.position = position;
        go.transform.setY(0.05f);
        // This multiplies the current local scale rather than setting it, e.g. a scale of 1 with a
        // factor of 2.5 gives 2.5.
        go.transform.localScale *= scale;
        return go;
    }

    public static GameObject spawnCrater(string craterName)
    {
        GameObject go = GameWorld.S.pool.lockObj(craterName);
        GameWorld.S.sfx.addChildResetPRS(go);
        return go;
    }

    public static GameObject spawnCrater(string craterName, Vector3 position, float scale)
    {
        GameObject go = spawnCrater(craterName);
        go.transform.position = position;
        go.transform.setY(0.05f);
        go.transform.localScale *= scale;
        return go;
    }
}
