namespace Core.Achievments
{
    /// <summary>
    /// Days the player comes back: no battle event counts them, Profile.DoVisitToday does, once a
    /// new calendar day.
    /// </summary>
    class VisitDays:AchievmentCheck
    {
        public VisitDays()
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
        }
    }
}
