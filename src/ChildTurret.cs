/*
 * Pooled weapon view that reports it can always rotate, shows itself when locked from the pool and
 * hides on release, and tints its child meshes through Enemy.setMeshColor, caching the renderers
 * on first use.
 */
using ttCore;
using UnityEngine;

class ChildTurret: WeaponView, IPoolObject{
  MeshRenderer[] _meshes;
  protected override void Start(){
    if (_meshes == null) {
      _meshes = GetComponentsInChildren<MeshRenderer>();
    }
    base.Start();
  }
  public override bool canRotate {
    get {
      return true;
    }
  }
  public void kill() {
    this.freePoolObject();
  }
  public void onBeforeLock() {
    gameObject.SetActive(true);
  }
  public void onBeforeUnlock() {
    gameObject.SetActive(false);
  }
  public void setColor(Color c) {
    if (_meshes == null) {
      _meshes = GetComponentsInChildren<MeshRenderer>();
    }
    Enemy.setMeshColor(_meshes, c);
  }
}
