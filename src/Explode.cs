/*
 * Pooled one-shot sprite explosion. Awake caches the tk2d animator on the first child, each pool
 * lock restarts the clip from frame 0, and the finished clip returns the object to the pool or
 * destroys it when freeing fails.
 */
using UnityEngine;
using ttCore;

class Explode: MonoBehaviour, IPoolObject {

  tk2dSpriteAnimator _anim;
  GameObject _view;

  // Use this for initialization
  void Awake () {
    _view = transform.GetChild(0).gameObject;
    _anim = _view.GetComponent<tk2dSpriteAnimator>();
    _anim.playAutomatically = false;
    _anim.AnimationCompleted += (tk2dSpriteAnimator a, tk2dSpriteAnimationClip c) => {
      if (!this.freePoolObject()) {
        Destroy(gameObject);
      }
    };
  }

  public void  onBeforeLock () {
    gameObject.SetActive (true);
    _anim.PlayFrom (0);
  }

  public void  onBeforeUnlock () {
    _anim.Stop ();
    gameObject.SetActive (false);
  }
}
