using GameData;
using GameData.Upgrades;

namespace Core
{
    /// <summary>
    /// What a battle asks of the player's profile: the save-slot rules or child mode.
    /// </summary>
    public interface IBattleProfileStrategy
    {
        bool IsChildMode { get; }
        string[] usedWeapons { get; }
        string[] usedBuildings { get; }

        void changeGold(int delta);
        void changeSilver(int delta);
        int getGold();
        int getSilver();
        ExtraUpgrade getExUpgrade();
        DifficultyData getDifficulty();
        bool checkAchievments();
        UpgradeData[] getCurrentWeapons();
        void incrementWinCounter();
        void save();
        UpgradedData getUpgradedData(IUpgradableItem item);
        void onLevelEnd(bool isWin);
        void onEnemyKilled(Enemy e);
        void onAbilityUsed(AbilityData a);
        bool itemIsUnlocked(AbilityData data);
    }
}

// Imported by DefaultBattleProfile.cs; nothing from it is used.
namespace Core.BattleProfileStrategy {}
