/*
 * Adds one at the end of each mission that the player won. A loss leaves the counter unchanged,
 * and kills, upgrades and ability use are ignored.
 */
namespace Core.Achievments
{
    class WinMissions:AchievmentCheck
    {
        public WinMissions()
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
            if ( GlobalCtx.S.g_playerWin )
            {
                _parent.incrementCounter();
            }
        }

        public override void onAbilityUsed( GameData.AbilityData data )
        {
        }
    }
}
