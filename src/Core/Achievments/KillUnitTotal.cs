/*
 * Adds one to the achievement counter for every enemy killed, whatever the enemy's type. All other
 * events are ignored.
 */
namespace Core.Achievments
{
    class KillUnitTotal:AchievmentCheck
    {
        public KillUnitTotal()
        {
        }

        public override void onEnemyKilled( GameData.EnemyData data )
        {
            _parent.incrementCounter();
        }

        public override void onItemUpgraded( GameData.Upgrades.UpgradeData data, int newLevel )
        {
        }

        public override void onMissionEnded()
        {
        }

        public override void onAbilityUsed( GameData.AbilityData data )
        {
        }
    }
}
