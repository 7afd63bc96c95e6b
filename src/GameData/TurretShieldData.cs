/*
 * A turret shield's upgrade baseline: shieldHp carries over, and the private restore amount and
 * interval become healHp and duration.
 */
using GameData.Upgrades;

namespace GameData
{
    public class TurretShieldData : NamedData, IUpgradableItem
    {
        public int shieldHp;
        public float shieldSize;

        private float shieldRestore_time;
        private int shieldRestore_amount;

        public UpgradedData getData(ExtraUpgrade ex)
        {
            return new UpgradedData()
            {
                shieldHp = shieldHp,

                healHp = shieldRestore_amount,
                duration = shieldRestore_time,
            };
        }
    }
}
