/*
 * Queues UI effect prefabs and plays them one at a time under the object tagged UIFX_Pivot, moving
 * sfxTexture to each request's position. spawnFx only enqueues. Update counts down the running
 * effect and destroys it when its timer runs out or its instance is gone, then starts the next
 * queued one. Pausing only stops new effects from starting; a running effect still finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIに表示するエフェクトを再生するマネージャー
/// </summary>

public class UiSfxManager : MonoBehaviour
{

    public GameObject sfxTexture;

    private GameObject _fxPivot;


    private class TextureInfo
    {
        public Vector2 position;
        public GameObject prefab;
        public GameObject instance;
        public float timer; //effect 再生時間を指定する
    }
    private TextureInfo _currentFx;
    private Queue<TextureInfo> _requestPool = new Queue<TextureInfo>();
    private bool _isPaused;

    public float maxEffectTime = 3f;

    void Start(){
        _fxPivot = GameObject.FindGameObjectWithTag("UIFX_Pivot");
    }

    public void spawnFx(GameObject fxPrefab, Vector2 position)
    {
        if (fxPrefab == null){
            return;
        }

        // The timer of -1 is replaced with maxEffectTime once the request starts playing.
        _requestPool.Enqueue(new TextureInfo(){ position = position, prefab = fxPrefab, timer = -1});
    }

    // Update is called once per frame
    void Update () {
        if (_currentFx != null){
            // Unscaled time lets effects expire even when Time.timeScale is zero.
            _currentFx.timer -= Time.unscaledDeltaTime;
            if (_currentFx.timer <= 0 || !_currentFx.instance){
                if (_currentFx.instance){
                    Destroy(_currentFx.instance);
                }

                sfxTexture.SetActive(false);

                _currentFx = null;
            }

        }

        // sfxTexture appears one frame after an effect starts, because _TryPlayNext runs after
        // this check.
        if (_currentFx != null && !sfxTexture.activeSelf){
            sfxTexture.SetActive(true);
        }

        _TryPlayNext();
	}

    void _TryPlayNext(){
        if (_isPaused || _currentFx != null || _requestPool.Count == 0){
            return;
        }

        // If no pivot was found at Start, requests stay queued indefinitely.
        if (_fxPivot == null){
            return;
        }

        _currentFx = _requestPool.Dequeue();
        Debug.Log("Play uiFX: " + _currentFx.prefab.name);

        _currentFx.instance = Instantiate(_currentFx.prefab);
        if (_currentFx.instance == null){
            Debug.LogError("Cannot instantiate uiFX: " + _currentFx.prefab.name);
            _currentFx = null;
            return;
        }

        _fxPivot.addChildResetPRS(_currentFx.instance);
        sfxTexture.transform.position = _currentFx.position;

        _currentFx.timer = maxEffectTime;
    }

    public void resumePlay()
    {
        _isPaused = false;
    }

    public void pausePlay()
    {
        _isPaused = true;
    }

}
