/*
 * Holds the child-mode settings that Data reads from data/game/child_mode: two time limits and two
 * lists of upgrade name and level pairs, each list starting empty rather than null.
 */
namespace GameData
{
	class UnlockedUpgradeData
	{
		public string 	name;
		public int 		level;
	}

    sealed class ChildModeData
    {
		public float 				maxAliveTime 	= 0f;
		public float 				nearBaseAliveTime 	= 0f;

		public UnlockedUpgradeData[] upgrades 			= new UnlockedUpgradeData[0];
		public UnlockedUpgradeData[] upgradeEachLevel 	= new UnlockedUpgradeData[0];
    }
}
