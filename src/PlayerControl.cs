/*
 * Builds the player's turrets from static data and switches which one is visible and takes fire
 * and aim commands. init clears the bars and child objects of any earlier build. It then creates a
 * view, a weapon and an optional reload bar for each entry, leaving all of them hidden and none
 * selected. setCurrentTurret must run before doFire, targetTo or targetToZero, because those use
 * the selected turret without a null check. Update advances every weapon each frame, whether it is
 * selected or not.
 */
using Core;
using GameData;
using UnityEngine;

/// <summary>
/// Управление мультагом
/// </summary>
class PlayerControl : MonoBehaviour
{
    class TurretInfo
    {
        public ChildTurret view;
        public Game.Weapon weapon;
        public PlayerTurretData data;
    }

    TurretShield _shield;
    /// <summary>
    /// Starts as an empty array so Update and the cleanup loop in init have nothing to iterate
    /// before the first init.
    /// </summary>
    TurretInfo[] _turrets = new TurretInfo[0];
    TurretInfo _currentTurrent = null;

    /// <summary>
    /// Starts at 0, so setNextTurret before any selection picks index 1, or index 0 when there is
    /// only one turret.
    /// </summary>
    int _currentTurrentId;


    #region Start - Создание объекта управления
    void Start()
    {
        if ( !Application.isPlaying ) return;
    }

    public void init(PlayerTurretData[] staticData)
    {
        IBattleProfileStrategy profile = GameManager.battleProfile;
        _shield = GetComponentInChildren<TurretShield>();
        _shield.init(Data.get<TurretShieldData>("turret_shield", DataType.Autodetect));

        ttGizmoView parent = GetComponentInChildren<ttGizmoView>();

        // These bars belong to weapons from the previous init and are removed before those weapons
        // are dropped.
        foreach (var t in _turrets)
        {
            BarManager.S.removeReloadBar(t.weapon);
            BarManager.S.removeHpBar(t.weapon);
        }

        // Always takes child 0: SetParent(null) detaches it at once, so childCount falls each
        // pass, while Destroy only takes effect at the end of the frame.
        while ( parent.transform.childCount > 0 )
        {
            Transform ch = parent.transform.GetChild(0);
            ch.SetParent(null);
            Destroy(ch.gameObject);
        }


        int l = staticData.Length;
        _turrets = new TurretInfo[l];


        for ( int i = 0; i < l; i++ )
        {
            TurretInfo info = new TurretInfo { data = staticData[i] };
            _turrets[i] = info;



            // The upgraded values feed both the weapon and the bullet cache below.
            GameData.Upgrades.UpgradedData uData = profile.getUpgradedData(info.data);
            GameObject obj = $"player/{info.data.prefabName}".createInstance();
            parent.gameObject.addChildResetPRS(obj);
            info.view = obj.GetExistingComponent<ChildTurret>();
            info.weapon = Game.Weapon.createWeapon(info.view, info.data.weapon, uData, true);

            if (info.data.showReload)
            {
                BarManager.S.setReloadBar(info.weapon);
            }

            Debug.Log( $"turret created: {staticData[i].name}->{info.weapon.GetType().Name}");

            info.view.gameObject.SetActive(false);
            if ( !string.IsNullOrEmpty(uData.bullet) )
            {
                GameWorld.S.cacheBullet(uData.bullet, info.data.weapon.bulletSpeed, uData.fireRate, uData.count);
            }
        }

        // With no selection, the next setCurrentTurret copies no rotation and raises no switch
        // event.
        _currentTurrent = null;
    }
    #endregion

    #region Смена турели
    public int getCurrentTurret()
    {
        return _currentTurrentId;
    }

    public void setCurrentTurret(int index)
    {
        var old = _currentTurrent;

        _currentTurrent = _turrets[index];
        _currentTurrentId = index;


        if ( old != null )
        {
            if ( _currentTurrent != null )
            {
                // The new turret takes over the old one's rotation, so the aim stays the same
                // across a switch.
                _currentTurrent.view.transform.localRotation = old.view.transform.localRotation;
            }
            old.view.gameObject.SetActive(false);
        }

        if ( _currentTurrent != null )
        {
            _currentTurrent.view.gameObject.SetActive(true);
            Debug.Log($"turret selected: {_currentTurrent.weapon.GetType().Name}");
        }

        if ( old != null && _currentTurrent != null )
        {
            GameWorld.S.doOnWeaponSwitch( old.weapon, _currentTurrent.weapon );
        }
    }

    public void setNextTurret()
    {
        // Wraps around: with 3 turrets, id 2 becomes (2+1)%3 = 0. With no turrets, the modulo by
        // zero throws.
        setCurrentTurret((_currentTurrentId + 1) % _turrets.Length);
    }
    #endregion

    void Update()
    {
        if ( _turrets==null) return;
        float dt = ttCore.GameTime.deltaTime;
        int i = 0;
        int l = _turrets.Length;
        while (i < l)
        {
            var t = _turrets[i];
            t.weapon.update(dt);
            i++;
        }
    }

    public void doFire()
    {
        _currentTurrent.weapon.tryShoot();
    }
    public void targetTo(Vector3 position)
    {
        _currentTurrent.weapon.targetTo(position, false);
    }

    public void targetToZero()
    {
        _currentTurrent.weapon.setDir(0, false);
    }
}
