/*
 * Acts as a singleton that lends trail ParticleSystems made from trailPrefabPS. AddTrail takes one
 * from the pool or instantiates it, parents it under the reference point, and starts it emitting.
 * ReleaseTrail finds a particle system under that point, stops it and reparents it to this manager
 * for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailsManager2 : MonoBehaviour
{
  public static TrailsManager2 S { get; private set; }

  public ParticleSystem trailPrefabPS;
  protected List<ParticleSystem> pool = new List<ParticleSystem>();

  void Awake()
  {
    if (!Application.isPlaying)
      return;

    Debug.Log("TrailsManager2: initialize instance");

    S = this;
  }

  void OnDestroy()
  {
    S = null;
  }

  ParticleSystem GetPS()
  {
    ParticleSystem ps = null;
    if (pool.Count > 0)
    {
      // The pool is used first-in, first-out, taking from the front.
      ps = pool[0];
      pool.RemoveAt(0);
    }
    else
    {
      ps = Object.Instantiate<ParticleSystem>(trailPrefabPS);
    }
    return ps;
  }

  void SetEmission(ParticleSystem ps, bool emissionEnabled)
  {
    ParticleSystem.EmissionModule em = ps.emission;
    em.enabled = emissionEnabled;
  }

  void ReturnPS(ParticleSystem ps)
  {
    ps.transform.SetParent(transform);
    pool.Add(ps);
  }

  public void AddTrail(TrailRef refPoint)
  {
    ParticleSystem ps = GetPS();
    refPoint.transform.addChildResetPRS(ps);
    refPoint.transform.rotation = Quaternion.identity;
    ps.Play();
    SetEmission(ps, true);
  }

  public void ReleaseTrail(TrailRef refPoint)
  {
    // Looks up the system through the hierarchy rather than storing it. If none is found, nothing
    // happens.
    ParticleSystem ps = refPoint.GetComponentInChildren<ParticleSystem>();
    if (ps != null)
    {
      SetEmission(ps, false);
      ps.Stop();
      ReturnPS(ps);
    }
  }

}
