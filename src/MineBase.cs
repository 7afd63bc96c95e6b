/*
 * Base for pooled mines. While alive, a trigger from a ground Enemy makes it explode, spawn an
 * optional crater and kill itself. kill runs the onKill callback, then returns the object to the
 * pool or destroys it.
 */
using UnityEngine;

abstract class MineBase : MonoBehaviour, ttCore.IPoolObject {

    public ExplosionCrater explosionCraterPrefab;
    
    /// <summary>
    /// Set only between lock and unlock, so a freed mine ignores triggers.
    /// </summary>
    private bool _isAlive = false;

    public System.Action onKill;

    void OnTriggerEnter(Collider c) {
        //если коллайдер убитый, нас это не волнует
        if (!_isAlive)
            return;
        Enemy e = c.GetComponent<Enemy>();

        if (e != null) {
            //только наземные юниты могут взорваться на мине
            if (e.data.layerType == GameData.LayerType.Air)
                return;

            explode();
            if (explosionCraterPrefab != null) {
                explosionCraterPrefab.spawnCrater(transform.position, explosionCraterScale);
            }
            kill();
        }
    }

    protected abstract void explode();
    public float explosionCraterScale = 5.0f;

    void OnKill() {
        if (onKill != null) onKill();
    }
    
    /// <summary>
    /// The callback runs before unlocking, because unlocking clears it.
    /// </summary>
    public void kill() {
        OnKill();
 
        // Destroys the object when it cannot go back to the pool.
        if (!this.freePoolObject())
            Destroy(gameObject);
    }

    public void onBeforeLock() {
        _isAlive = true;
        gameObject.SetActive(true);
    }

    public void onBeforeUnlock() {
        _isAlive = false;
        gameObject.SetActive(false);
        // Clears the previous owner's callback, so whoever locks the mine next sets a fresh one.
        onKill = null;
    }
}
