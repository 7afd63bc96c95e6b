/*
 * Adds one for each upgrade of the item whose name matches the condition's upgName.
 */
using GameData.Achievments;
namespace Core.Achievments
{
    class NumUpgrades:AchievmentCheck
    {
        public NumUpgrades()
        {
        }

        public override void onEnemyKilled( GameData.EnemyData data )
        {
        }

        public override void onItemUpgraded( GameData.Upgrades.UpgradeData data, int newLevel )
        {
            ANumUpgrades typed = (ANumUpgrades)_data;
            // The new level is ignored, so each upgrade step counts once, whatever level it
            // reaches.
            if( data.name == typed.upgName )
            {
                _parent.incrementCounter();
            }
        }

        public override void onMissionEnded()
        {
        }

        public override void onAbilityUsed( GameData.AbilityData data )
        {
        }
    }
}
