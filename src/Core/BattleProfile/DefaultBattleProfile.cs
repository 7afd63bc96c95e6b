/*
 * Wraps a Profile supplied by the caller and forwards each battle profile call to it, so gold,
 * silver, upgrade and mission changes all land in that shared instance. Only a few calls adapt
 * their input or result. Achievement checks become a bool, level end drops the win flag, and kill
 * events pass only the enemy's data.
 */
using GameData;
using GameData.Upgrades;
using Core;
using Core.BattleProfileStrategy;

namespace Core.BattleProfile
{
    public class DefaultBattleProfile : IBattleProfileStrategy
    {
        private readonly Profile profile;

        public DefaultBattleProfile(Profile profile)
        {
            this.profile = profile;
        }

        public bool IsChildMode { get { return false;} }

        public string[] usedWeapons { get { return profile.usedWeapons; } }
        public string[] usedBuildings { get { return profile.usedBuildings; } }

        public void changeGold(int delta)
        { profile.changeGold(delta); }
        public void changeSilver(int delta)
        { profile.changeSilver(delta); }
        /// <summary>
        /// True when the profile's check returns any non-null result.
        /// </summary>
        public bool checkAchievments()
        { return (profile.checkAchievments() != null); }
        public UpgradeData[] getCurrentWeapons()
        { return profile.getCurrentWeapons(); }
        public ExtraUpgrade getExUpgrade()
        { return profile.getExUpgrade(); }
        public int getGold()
        { return profile.getGold(); }
        public int getSilver()
        { return profile.getSilver(); }
        public void incrementWinCounter()
        {
            // A counter of -1 is never incremented; for example, 0 becomes 1 while -1 stays -1.
            if (profile._winCounter != -1)
                profile._winCounter++;
        }
        public void save()
        { profile.save(); }
        public DifficultyData getDifficulty()
        { return profile.getDifficulty(); }
        public UpgradedData getUpgradedData(GameData.IUpgradableItem item)
        { return profile.getUpgradedData(item); }

        /// <summary>
        /// isWin is not used; only onMissionEnded is called.
        /// </summary>
        public void onLevelEnd(bool isWin)
        {
            profile.onMissionEnded();
        }

        public void onEnemyKilled(Enemy e)
        {
            // Only e.data is passed on, so a null enemy throws here.
            profile.onEnemyKilled(e.data);
        }

        public void onAbilityUsed(GameData.AbilityData a)
        {
            profile.onAbilityUsed(a);
        }
        public bool itemIsUnlocked(GameData.AbilityData data)
        {
            return profile.itemIsUnlocked(data);
        }
    }
}
