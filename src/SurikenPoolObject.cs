/*
 * Pools one ParticleSystem. Locking plays it once, Update returns it to the pool when it stops,
 * and unlocking clears and deactivates it.
 */
using UnityEngine;
using ttCore;

public class SurikenPoolObject : MonoBehaviour, IPoolObject
{
  private ParticleSystem _pS;
  public bool IsPlaying { get; private set; }

  private bool _isPlaying
  {
    get
    {
      bool playing = false;
      if (_pS != null)
      {
        playing = _pS.isPlaying;
      }
      IsPlaying = playing;
      return playing;
    }
  }

  private void _playOnce()
  {
    // Looping is forced off so the system ends and Update can free it.
    _pS.loop = false;
    _pS.Play();
  }

  private void Awake()
  {
    IsPlaying = false;
    _pS = GetComponent<ParticleSystem>();
    _pS.playOnAwake = false;
  }
  private void Update()
  {
    if (!_isPlaying)
    {
      gameObject.freePoolObject();
    }
  }

  public void onBeforeLock()
  {
    if (gameObject)
    {
      _playOnce();
    }
  }
  public void onBeforeUnlock()
  {
    _pS.Clear();
    gameObject.SetActive(false);
  }

}
