/*
 * Builds a separate in-memory Profile for child mode and serves the battle profile strategy from
 * it, forwarding currency, weapon, difficulty, upgrade and unlock queries to that profile. The
 * constructor creates a fresh profile, switches it to child mode and applies the configured
 * starting upgrades. After every level, onLevelEnd raises each listed upgrade by one step until it
 * reaches its max. Saving, win counting, kill and ability tracking do nothing here, and
 * achievement checks always return false.
 */
using GameData;
using GameData.Upgrades;
using UnityEngine;

namespace Core.BattleProfile
{
    public class ChildModeProfile : IBattleProfileStrategy
    {
        private readonly Profile profile;

        /// <summary>
        /// The profile is created here rather than passed in. createNew and setupChildMode run
        /// first, then each upgrade from Data.childMode.upgrades is applied at its configured
        /// level, in list order.
        /// </summary>
        public ChildModeProfile()
        {
            profile = new Profile();
            profile.createNew();
            profile.setupChildMode();
            foreach (var pair in Data.childMode.upgrades)
            {
                profile.doUpgrade(pair.name, pair.level);
            }
        }

        public bool IsChildMode { get { return true; } }

        public string[] usedWeapons { get { return profile.usedWeapons; } }
        public string[] usedBuildings { get { return profile.usedBuildings; } }

        public void changeGold(int delta)
        { profile.changeGold(delta); }
        public void changeSilver(int delta)
        { profile.changeSilver(delta); }
        /// <summary>
        /// Child mode never reports achievements.
        /// </summary>
        public bool checkAchievments()
        { return false; }
        public UpgradeData[] getCurrentWeapons()
        { return profile.getCurrentWeapons(); }
        public ExtraUpgrade getExUpgrade()
        { return profile.getExUpgrade(); }
        public int getGold()
        { return profile.getGold(); }
        public int getSilver()
        { return profile.getSilver(); }
        public void incrementWinCounter()
        { }
        /// <summary>
        /// Nothing from child mode is written through this call.
        /// </summary>
        public void save()
        { }
        public DifficultyData getDifficulty()
        { return profile.getDifficulty(); }

        public UpgradedData getUpgradedData(GameData.IUpgradableItem item)
        { return profile.getUpgradedData(item); }

        /// <summary>
        /// Runs the same way whether isWin is true or false.
        /// </summary>
        public void onLevelEnd(bool isWin)
        {
            foreach (var pair in Data.childMode.upgradeEachLevel)
            {
                var upg = Data.get<UpgradeData>(pair.name, DataType.Upgrade);
                // A name with no UpgradeData is logged and skipped, so the remaining upgrades
                // still advance.
                if (upg == null)
                {
                    Debug.LogError("Upgrade not found: " + pair.name);
                    continue;
                }
                // Example: an upgrade at level 2 with a max of 5 goes to 3, while one already at 5
                // is skipped.
                int currLevel = profile.getUpgradeLevel(pair.name);
                // A level already at the upgrade's max is left as is.
                if (currLevel >= upg.getMaxLevel())
                {
                    continue;
                }
                profile.doUpgrade(pair.name, currLevel + 1);
            }
        }

        public void onEnemyKilled(Enemy e)
        {
            
        }

        public void onAbilityUsed(GameData.AbilityData a)
        {
        }
        public bool itemIsUnlocked(GameData.AbilityData data)
        {
            return profile.itemIsUnlocked(data);
        }
    }
}
