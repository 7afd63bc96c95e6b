/*
 * Defines level data: a list entry with a power multiplier, a level's reward and waves, and three
 * wave kinds sharing IWaveData, which are spawn waves, tutorial popups and timed messages.
 */
using UnityEngine;

namespace GameData
{
    public class LevelDesc
    {
        public string name;
        public float powerMult;
    }

    public class LevelData
    {
        public int maxVisible;
        public string location;

        public LevelRewardData reward;

        /// <summary>
        /// Different wave kinds share one array through IWaveData, so reading their fields requires
        /// checking each element's concrete type.
        /// </summary>
        public IWaveData[] waves;
    }

    public class LevelRewardData
    {
        public int silver;
        public int gold;

        public int minBasePercent;
        public int baseSilver;
        public int baseGold;
        public int addBaseHP;
    }

    public class WaveData : IWaveData
    {
        public float time;
        public int power;
        public string pattern;
        public string[] randomEnemies;
        /// <summary>
        /// Holds -1 whenever the data gives no fixed place.
        /// </summary>
        public int fixedPlace = -1;
    }

    public class TutorialData : IWaveData
    {
        public float time;
        [ttCore.Localized]
        public string message;
        public string image;
    }

    public class MessageData : IWaveData
    {
        public float time;
        public float delay = 0f;
        [ttCore.Localized]
        public string message;
    }
}
