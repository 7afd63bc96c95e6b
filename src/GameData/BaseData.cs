/*
 * Supplies a base's upgrade baseline: getData adds the ExtraUpgrade bonuses to the stored hp and
 * energy, e.g. hp 500 plus extraBaseHp 50 gives 550, and sets duration to 1.
 */
using GameData.Upgrades;

namespace GameData
{
    public class BaseData : NamedData, IUpgradableItem
    {
		private int hp;
		private int energy;
		
		public int 	energyRestoreCost	;
		public int 	energyRestoreAmount	;

		public UpgradedData getData(ExtraUpgrade ex)
		{
			return new UpgradedData()
			{
				hp = hp + ex.extraBaseHp,
				energy = energy + ex.extraEnergy,
				duration = 1f
			};
		}
	}
}
