/*
 * Carries an item's combined stats at some upgrade state: item classes create one as a baseline
 * through getData, and UpgradeData.doChange then rewrites its fields level by level. ExtraUpgrade
 * holds flat bonuses that BaseData adds to its hp and energy, and it can write itself out as XML
 * elements.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace GameData.Upgrades
{
    public class UpgradedData
    {
        public int damage;
        public int fireRate;
        public int fireAcceleration;
        public float piercingPercent;
        public int count;
        public float radius;
        public int hp;
        public int energy;
        public int shieldHp;
        public int healHp;

		public int[]		damageTablePercent;
		
		public string bullet = string.Empty;
        public string view = string.Empty;
		
        public Color bulletColor = Color.white;

        public float amount;
        public float duration;

        public float slowSpeed;

        /// <summary>
        /// Reads Data.globals, so data must be loaded before any instance is created; the default
        /// bullet color is the first configured color, or white when none are configured.
        /// </summary>
        public UpgradedData()
        {
            var globals = Data.globals;
            if(globals.bulletColors != null
				&& globals.bulletColors.Length > 0)
            {
                bulletColor = globals.bulletColors[0].color;
            }
        }
    }
	
	public class ExtraUpgrade
	{
		public int extraSilver;
		public int extraBaseHp;
        public int extraEnergy;

        /// <summary>
        /// Writes one i_-prefixed element per line; e.g. extraSilver 5 becomes an i_extraSilver
        /// element whose body is 5.
        /// </summary>
        public void save(System.IO.StreamWriter writer)
        {
            writer.WriteLine("<i_extraSilver>" + extraSilver + "</i_extraSilver>");
            writer.WriteLine("<i_extraBaseHp>" + extraBaseHp + "</i_extraBaseHp>");
            writer.WriteLine("<i_extraEnergy>" + extraEnergy + "</i_extraEnergy>");
        }
    }
}
