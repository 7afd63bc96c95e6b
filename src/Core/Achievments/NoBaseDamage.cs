/*
 * At the end of a mission, counts a win in which the base's total damage stayed within the allowed
 * maximum.
 */
namespace Core.Achievments
{
    class NoBaseDamage:AchievmentCheck
    {
        public NoBaseDamage()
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
            // The comparison is inclusive, so damage exactly equal to the maximum still counts,
            // while a loss never counts.
            if( GlobalCtx.S.g_playerWin && GlobalCtx.S.g_baseTotalDamage <= GlobalCtx.S.g_baseMaxDamage )
            {
                _parent.incrementCounter();
            }
        }

        public override void onAbilityUsed( GameData.AbilityData data )
        {
        }
    }
}
