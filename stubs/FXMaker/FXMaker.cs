// Stand-in for FX Maker's Nc* effect scripts and the maker's pool-aware AttachPrefabPool/AutoDestructPool.
using UnityEngine;

public class NcAttachPrefab : MonoBehaviour { }

// Destroys its object m_fLifeTime seconds after Start (0 = never) while enabled.
public class NcAutoDestruct : MonoBehaviour
{
    public float m_fLifeTime;
    float mTime;
    void Update()
    {
        mTime += Time.deltaTime;
        if (m_fLifeTime > 0f && mTime >= m_fLifeTime) Destroy(gameObject);
    }
}

// Plays for m_fDurationTime seconds from Start or ResetAnimation; then destroys its object if m_bAutoDestruct.
public class NcCurveAnimation : MonoBehaviour
{
    public enum STATE_TYPE { NONE, STATE_PLAY, STATE_STOP }
    public bool m_bAutoDestruct = true;
    public float m_fDurationTime = 1f;
    STATE_TYPE mState;
    float mTime;

    void Start() { ResetAnimation(); }

    public void ResetAnimation() { mState = STATE_TYPE.STATE_PLAY; mTime = 0f; }

    public STATE_TYPE GetAnimationState() { return mState; }

    void Update()
    {
        if (mState != STATE_TYPE.STATE_PLAY) return;
        mTime += Time.deltaTime;
        if (mTime < m_fDurationTime) return;
        mState = STATE_TYPE.STATE_STOP;
        if (m_bAutoDestruct) Destroy(gameObject);
    }
}

// Restarts the particle system on its object, if there is one.
public class NcParticleSystem : MonoBehaviour
{
    public void ResetParticleEmit(bool bClearOldParticle)
    {
        var ps = GetComponent<ParticleSystem>();
        if (ps == null) return;
        if (bClearOldParticle) ps.Clear();
        ps.Play();
    }
}

// Pool-aware NcAttachPrefab: playing from reset() until its spawn has run (the stand-in has nothing to attach).
public class AttachPrefabPool : MonoBehaviour
{
    NcCurveAnimation.STATE_TYPE mState;

    public NcCurveAnimation.STATE_TYPE GetAnimationState() { return mState; }
    public void reset() { mState = NcCurveAnimation.STATE_TYPE.STATE_PLAY; }
    public void spawnPrefab() { mState = NcCurveAnimation.STATE_TYPE.STATE_STOP; }

    void Update() { if (mState == NcCurveAnimation.STATE_TYPE.STATE_PLAY) spawnPrefab(); }
}

// Pool-aware NcAutoDestruct: the pooled effect is freed by SfxPoolObject once nothing plays, so there is
// no countdown of its own to restart.
public class AutoDestructPool : MonoBehaviour
{
    public void reset() { }
}
