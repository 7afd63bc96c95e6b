/*
 * Base class for achievement conditions. restore binds the condition's data and its owning profile
 * achievement, and it must be called before any event, because subclasses read both. Each subclass
 * reacts to kill, upgrade, mission-end or ability events and calls the parent's incrementCounter
 * when its condition is met.
 */
using UnityEngine;

namespace Core.Achievments
{
    abstract class AchievmentCheck
    {
        protected GameData.Achievments.ACondition _data;
        protected ProfileAchievment _parent;

        public AchievmentCheck()
        {
        }

        public void restore( GameData.Achievments.ACondition data, ProfileAchievment parent )
        {
            _data = data;
            _parent = parent;
        }

        public abstract void onEnemyKilled( GameData.EnemyData data );
        public abstract void onItemUpgraded( GameData.Upgrades.UpgradeData data, int newLevel );
        public abstract void onMissionEnded();
        public abstract void onAbilityUsed( GameData.AbilityData data );
    }
}
