using GameData;
using UnityEngine;

class Shield : MonoBehaviour, IDamageable
{
    public int hp = 100;

    public GameObject getOnDamageFX() { return null; }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Passes all damage through unchanged; hp is never reduced here.
    /// </summary>
    public int onDamage(int amount, DamageType weaponType = DamageType.None) {
        return amount;
    }

}
