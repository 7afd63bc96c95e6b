/*
 * Describes enemies as loaded data: stats, resistances, weapons, an AI controller name and a spawn
 * power. Enum values arrive as strings and are converted lazily: the first read of resistance or
 * layerType parses the stored name and caches the result, so a bad name surfaces only at that
 * first read.
 */
using System.Xml.Serialization;

namespace GameData
{
    public class ResistData
    {
        DamageType? _resistance = null;
        string resName;
        public int percent;

        public DamageType resistance
        {
            get
            {
                // Enum.Parse is case-sensitive and throws on an unknown or null name; the cache is
                // filled only after a successful parse, so a failing name throws again on every
                // read.
                if (!_resistance.HasValue)
                    _resistance = (DamageType)System.Enum.Parse(typeof(DamageType), resName);
                return _resistance.Value;
            }
        }
    }

    public class EnemyData : NamedData
    {
        public const string TRACE_NONE = "None";
        public const string TRACE_JEEP = "Jeep";
        public const string TRACE_TANK = "Tank";

        public string prefab;
        public string color;
        
        public int hp;
        public int armor;
        public float speed;
        public int turnSpeed;
        public float acceleration;


        public ResistData[] resistance;
        public WeaponData[] weapons;

        public string aiController;

        public bool isBoss = false;

        string layer = null;
        LayerType? layerT = null;

        public LayerType layerType
        {
            get
            {
                // Same lazy parse-and-cache as ResistData.resistance; layer starts null, so it
                // must come from the data before layerType is read.
                if (!layerT.HasValue)
                    layerT = (LayerType)System.Enum.Parse(typeof(LayerType), layer);
                return layerT.Value;
            }

        }

        public int spawnPower;
    }
}
