/*
 * Adds one each time the ability named by the condition's abilityName is used. Abilities are
 * matched by name, and every other event is ignored.
 */
using GameData.Achievments;

namespace Core.Achievments
{
    class UseAbility:AchievmentCheck
    {
        public UseAbility()
        {
        }

        public override void onEnemyKilled( GameData.EnemyData data )
        {
        }

        public override void onItemUpgraded( GameData.Upgrades.UpgradeData data, int newLevel )
        {
        }

        public override void onMissionEnded()
        {
        }

        public override void onAbilityUsed( GameData.AbilityData data )
        {
            AUseAbility typed = (AUseAbility)_data;
            if(data.name == typed.abilityName )
            {
                _parent.incrementCounter();
            }
        }
    }
}
