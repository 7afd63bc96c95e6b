/*
 * Counts kills of any enemy whose name appears in the condition's list of types. Other events are
 * ignored.
 */
using GameData.Achievments;

namespace Core.Achievments
{
    class KillUnitTypes:AchievmentCheck
    {
        public KillUnitTypes()
        {
        }

        public override void onEnemyKilled( GameData.EnemyData data )
        {
            AKillUnitTypes typed = (AKillUnitTypes)_data;
            for( int i = 0, size = typed.types.Length; i < size; i++ )
            {
                string name = typed.types[i];
                if( name == data.name )
                {
                    _parent.incrementCounter();
                    // Stopping at the first match means one kill adds exactly one, even if the
                    // same name is listed twice.
                    break;
                }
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
