/*
 * Describes player turrets and their weapons. PlayerTurretData.getData delegates to its weapon, so
 * a turret's upgrade baseline comes only from the WeaponData subclass's getData. WeaponData also
 * turns its damage-type and layer strings into enums on first access and caches the results.
 */
using System.Xml.Serialization;
using GameData.Upgrades;

namespace GameData
{
    public class PlayerTurretData : NamedData, IUpgradableItem
    {
        public WeaponData       weapon;
        
        public bool             showReload = false;

        public string           prefabName;

        /// <summary>
        /// Each call builds a fresh UpgradedData through the weapon, so upgrades applied to one
        /// result do not touch another.
        /// </summary>
        public UpgradedData getData(ExtraUpgrade ex)
        {
            return weapon.getData();
        }
    }

    public abstract class WeaponData
    {
        public string view;     // view of turret

        public string refPoint;     // position of rotor
        public int turnSpeed;

        public float playSoundPeriodSec;
        public float playFXPeriodSec;
        public float bulletSpeed;
        public string shotSound;

        public abstract UpgradedData getData();


        protected string damageType = null;
        DamageType? weaponType = null;

        public DamageType WeaponType
        {
            get
            {
                // An empty or missing damageType falls back to Human; any other text must match a
                // DamageType name exactly, or Enum.Parse throws on first access.
                if (!weaponType.HasValue)
                    weaponType = string.IsNullOrEmpty(damageType) ? DamageType.Human : (DamageType)System.Enum.Parse(typeof(DamageType), damageType);
                return weaponType.Value;
            }
        }

        protected string layer = null;
        protected LayerType? layerT = null;


        public LayerType layerType
        {
            get
            {
                // An empty layer is first replaced with the text of LayerType.None, so the parse
                // then always gets a name; e.g. layer null becomes "None" and layerType is None.
                if (string.IsNullOrEmpty(layer))
                    layer = LayerType.None.ToString();
                if (!layerT.HasValue)
                    layerT = string.IsNullOrEmpty(layer)
                        ? LayerType.None
                        : (LayerType)System.Enum.Parse(typeof(LayerType), layer);
                return layerT.Value;
            }
        }
    }
}
