/*
 * Pools a legacy particle effect. At Awake it collects emitters, animators, curve animations and
 * auto-destruct parts from all children and turns off their self-destruction. It swaps each
 * NcAutoDestruct for a pool-aware AutoDestructPool. The pool calls onBeforeLock to play the effect
 * once. Update then polls _isPlaying every frame and frees the object back to the pool on the
 * first frame nothing plays. onBeforeUnlock clears particles and deactivates the object; on its
 * first call it also attaches AttachPrefabPool helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using ttCore;

public class SfxPoolObject : MonoBehaviour, IPoolObject
{
  private List<ParticleAnimator> _pA;
  private List<ParticleEmitter> _pE;
  private List<NcCurveAnimation> _ncCA;
  private List<NcParticleSystem> _ncPS;
  private List<NcAttachPrefab> _ncAP;
  private List<NcAutoDestruct> _ncAD;

  private List<AttachPrefabPool> _aPP = new List<AttachPrefabPool>();
  private List<AutoDestructPool> _aDP = new List<AutoDestructPool>();

  /// <summary>
  /// Tracks, per emitter, whether it has produced any particle since the last unlock. This tells
  /// "not started yet" apart from "finished".
  /// </summary>
  private Dictionary<ParticleEmitter, bool> _firstPlay = new Dictionary<ParticleEmitter, bool>();

  private bool _justCreated = true;

  public bool IsPlaying { get; private set; }

  /// <summary>
  /// This getter has side effects: it updates _firstPlay, stops finished emitters and refreshes
  /// IsPlaying.
  /// </summary>
  private bool _isPlaying
  {
    get
    {
      bool playing = false;

      int _pE_Count = _pE.Count;
      if (_pE_Count > 0)
      {
        for (int i = 0; i < _pE_Count; i++)
        {
          var pe = _pE[i];

          // Example: just after play an emitter has 0 particles and a false flag, so it counts as
          // playing if enabled. Once particles appear the flag sets. When the count drops back to
          // 0, emission stops and the emitter no longer counts.
          _firstPlay[pe] |= pe.particleCount > 0;
          if (_firstPlay[pe] && pe.particleCount == 0)
          {
            pe.emit = false;
          }
          playing |= (!_firstPlay[pe] || pe.particleCount != 0) && pe.enabled;
        }
      }

      int _ncCA_Count = _ncCA.Count;
      if (_ncCA_Count > 0)
      {
        for (int i = 0; i < _ncCA_Count; i++)
        {
          playing |= _ncCA[i].GetAnimationState() == NcCurveAnimation.STATE_TYPE.STATE_PLAY;
        }
      }

      // This list stays empty until the first onBeforeUnlock fills it.
      int _aPP_Count = _aPP.Count;
      if (_aPP_Count > 0)
      {
        for (int i = 0; i < _aPP_Count; i++)
        {
          playing |= _aPP[i].GetAnimationState() == NcCurveAnimation.STATE_TYPE.STATE_PLAY;
        }
      }


      IsPlaying = playing;
      return playing;
    }
  }

  /// <summary>
  /// Restarts every part: auto-destruct timers, Nc particle systems, legacy emitters, curve
  /// animations and re-enabled attach-prefab helpers.
  /// </summary>
  private void _playOnce()
  {
    int _aDP_Count = _aDP.Count;
    if (_aDP_Count > 0)
    {
      for (int i = 0; i < _aDP_Count; i++)
      {
        _aDP[i].reset();
      }
    }

    int _ncPS_Count = _ncPS.Count;
    if (_ncPS_Count > 0)
    {
      for (int i = 0; i < _ncPS_Count; i++)
      {
        _ncPS[i].ResetParticleEmit(true);
      }
    }

    int _pE_Count = _pE.Count;
    if (_pE_Count > 0)
    {
      for (int i = 0; i < _pE_Count; i++)
      {
        _pE[i].emit = true;
      }
    }

    int _ncCA_Count = _ncCA.Count;
    if (_ncCA_Count > 0)
    {
      for (int i = 0; i < _ncCA_Count; i++)
      {
        _ncCA[i].ResetAnimation();
      }
    }

    int _aPP_Count = _aPP.Count;
    if (_aPP_Count > 0)
    {
      for (int i = 0; i < _aPP_Count; i++)
      {
        AttachPrefabPool _pp = _aPP[i];
        _pp.enabled = true;
        _pp.reset();
      }
    }
  }

  void Awake()
  {
    IsPlaying = false;
    _pA = new List<ParticleAnimator>(GetComponentsInChildren<ParticleAnimator>());
    _pE = new List<ParticleEmitter>(GetComponentsInChildren<ParticleEmitter>());
    _ncCA = new List<NcCurveAnimation>(GetComponentsInChildren<NcCurveAnimation>());
    _ncPS = new List<NcParticleSystem>(GetComponentsInChildren<NcParticleSystem>());
    _ncAP = new List<NcAttachPrefab>(GetComponentsInChildren<NcAttachPrefab>());
    _ncAD = new List<NcAutoDestruct>(GetComponentsInChildren<NcAutoDestruct>());

    int _pA_Count = _pA.Count;
    if (_pA_Count > 0)
    {
      for (int i = 0; i < _pA_Count; i++)
      {
        // Autodestruct is turned off so finished particles do not destroy the pooled object.
        _pA[i].autodestruct = false;
      }
    }

    int _pE_Count = _pE.Count;
    if (_pE_Count > 0)
    {
      for (int i = 0; i < _pE_Count; i++)
      {
        var pe = _pE[i];
        pe.emit = false;
        _firstPlay.Add(pe, false);
      }
    }

    int _ncCA_Count = _ncCA.Count;
    if (_ncCA_Count > 0)
    {
      for (int i = 0; i < _ncCA_Count; i++)
      {
        _ncCA[i].m_bAutoDestruct = false;
      }
    }

    int _ncAD_Count = _ncAD.Count;
    if (_ncAD_Count > 0)
    {
      for (int i = 0; i < _ncAD_Count; i++)
      {
        NcAutoDestruct _ad = _ncAD[i];
        // The pooled helper is added next to each NcAutoDestruct, and the original is disabled so
        // it cannot destroy the object.
        _aDP.Add(_ad.gameObject.AddComponent<AutoDestructPool>());
        _ad.enabled = false;
      }
    }
  }

  void Update()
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
    int _pE_Count = _pE.Count;
    if (_pE_Count > 0)
    {
      for (int i = 0; i < _pE_Count; i++)
      {
        var pe = _pE[i];
        // Resetting the flag makes the next play wait for fresh particles before an empty emitter
        // counts as finished.
        _firstPlay[pe] = false;
        pe.ClearParticles();
      }
    }

    // Runs only on the first unlock, so each NcAttachPrefab gets one helper and its prefab is
    // spawned once.
    if (_justCreated)
    {
      int _ncAP_Count = _ncAP.Count;
      if (_ncAP_Count > 0)
      {
        for (int i = 0; i < _ncAP_Count; i++)
        {
          AttachPrefabPool _ap = _ncAP[i].gameObject.AddComponent<AttachPrefabPool>();
          _aPP.Add(_ap);
          _ap.spawnPrefab();
        }
      }
      _justCreated = false;
    }

    gameObject.SetActive(false);
  }
}
