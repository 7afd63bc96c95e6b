/*
 * Counts kills of a single enemy type, matched by the enemy data's name against the condition's
 * typeName.
 */
using GameData.Achievments;

namespace Core.Achievments
{
    class KillUnitType:AchievmentCheck
    {
        public KillUnitType()
        {
        }

        public override void onEnemyKilled( GameData.EnemyData data )
        {
            // The cast requires the restored data to be an AKillUnitType; any other condition type
            // throws InvalidCastException.
            AKillUnitType typed = (AKillUnitType)_data;
            if( data.name == typed.typeName )
            {
                _parent.incrementCounter();
            }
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
