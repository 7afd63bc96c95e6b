/*
 * Defines upgrades and how they rewrite an UpgradedData baseline. UpgradeData sets the contract:
 * cost and currency per level, a maximum level, and doChange, which applies a level's effect
 * through the protected change. UpgradeSingle covers one-step purchases at a flat price.
 * UpgradeLevels<T> keeps a 1-based table of levels and also copies each level's view and bullet
 * onto the data. Each concrete class picks one UpgradedData field and rewrites it with
 * UpgradeLevel.modify, except the damage table, which swaps in a whole array.
 */
using System.Xml.Serialization;

namespace GameData.Upgrades
{
	public class OpenPrerequsite
	{
		public DataRef name;
		public int level;
	}

    public abstract class UpgradeData : NamedData
    {
        public const int MAX_LEVEL = 1000;

        public DataRef obj;     // upgrade object

		/// <summary>
		/// Stays null when the data lists no prerequisites.
		/// </summary>
		public OpenPrerequsite[]  needOpenAll = null;

		[ttCore.Localized]
        public string locName;
		[ttCore.Localized]
		public string locDesc;
		[ttCore.Localized]
		public string locParamName;

        public string icon;

		public int earlyGoldCost;
		public int minPlayerLevel;

		public bool openItem = false;
		
		public abstract int getCost(int level);
		public abstract string getMoneyType(int level);
        protected abstract void change(int level, UpgradedData data);
        public abstract bool isValueChange();
        public abstract string getValueStr(UpgradedData data);
        public abstract int getMaxLevel();

        public int getMoneyTextId(int level)
        {
			return 0;
        }

        /// <summary>
        /// Public entry point that only forwards to change; UpgradeLevels overrides it to add the
        /// view and bullet overlay.
        /// </summary>
        public virtual void doChange(int level, UpgradedData data)
        {
            change(level, data);
        }
    }

    /// <summary>
    /// Single-step upgrade: the same cost and currency are returned for any level, and the maximum
    /// level is 1.
    /// </summary>
    public abstract class UpgradeSingle : UpgradeData
    {
		public string 	money;
        public int 		cost;

		public override int getCost(int level)
		{
			return cost;
		}

		public override string getMoneyType(int level)
		{
			return money;
		}

        public override int getMaxLevel()
        {
            return 1;
        }
    }

    /// <summary>
    /// view and bullet stay null unless the data sets them, and that null is what lets
    /// UpgradeLevels.doChange skip them.
    /// </summary>
    public abstract class BaseUpgradeLevel
    {
		public 	string 			money;
        public 	int 			cost;
		
        public 	string			view = null;
        public 	string			bullet = null;
 	}

    public class UpgradeLevel : BaseUpgradeLevel
    {
        public float multiplier;
        public float replace;
        public float add;

        /// <summary>
        /// The int overload truncates toward zero through the cast; e.g. 7 with multiplier 1.5
        /// gives 10.5 and returns 10.
        /// </summary>
        public int modify(int value)
        {
            return (int)modify((float)value);
        }

        /// <summary>
        /// Fixed priority: a nonzero multiplier wins, then a nonzero replace, then add; e.g. for
        /// 10, multiplier 1.5 gives 15, multiplier 0 with replace 25 gives 25, and both 0 with add
        /// 3 gives 13. A zero in multiplier or replace counts as unset.
        /// </summary>
        public float modify(float value)
        {
            if (multiplier != 0f)
                return value * multiplier;
			if (replace != 0f)
                return replace;
            return value + add;
        }
    }

    /// <summary>
    /// A level whose values array replaces the target array outright instead of adjusting a number.
    /// </summary>
    public class TableLevel : BaseUpgradeLevel
    {
		public int[] values;
	}

    /// <summary>
    /// Level n reads levels[n-1]; getMaxLevel is the table length, or 0 when the table is null.
    /// </summary>
    public abstract class UpgradeLevels<T> : UpgradeData where T : BaseUpgradeLevel
    {
        public T[] levels;

        public override int getMaxLevel()
        {
            return levels != null ? levels.Length : 0;
        }

        /// <summary>
        /// Returns null for a null table or for level 0 or below, and clamps levels past the end to
        /// the last entry; e.g. with 3 entries, level 5 returns levels[2].
        /// </summary>
        protected T _getLevel(int level)
        {
            if (levels == null || level <= 0)
                return null;

            if (level > levels.Length)
                return levels[levels.Length - 1];

            return levels[level - 1];
        }

        public override int getCost(int level)
        {
            // Any level outside 1 to Length costs 0; e.g. with 3 entries, getCost(0) and
            // getCost(5) both return 0, while _getLevel(5) clamps to the last entry.
            if (levels == null || level <= 0 || level > levels.Length)
                return 0;

            if (level > levels.Length)
                return levels[levels.Length - 1].cost;
            return levels[level - 1].cost;
        }

        public override string getMoneyType(int level)
        {
            // Out of range falls back to Silver.
            if (levels == null || level <= 0 || level > levels.Length)
                return Data.MONEY_SILVER;

            if (level > levels.Length)
                return levels[levels.Length - 1].money;

            return levels[level - 1].money;
        }

        /// <summary>
        /// Runs the subclass change first, then overlays the level's view and bullet when set;
        /// because _getLevel clamps, a level past the table still applies the last entry's view and
        /// bullet.
        /// </summary>
        public override void doChange(int level, UpgradedData data)
        {
			change(level, data);

			var ul = _getLevel(level);
			if(ul != null)
			{
				if(ul.view != null)
					data.view = ul.view;
				
				if(ul.bullet != null)
					data.bullet = ul.bullet;
			}
		}
	}

    /// <summary>
    /// One-time purchase that changes no stats and reports no value change, with an empty value
    /// string.
    /// </summary>
    public class UpgradeAbilityNew : UpgradeSingle
    {
        protected override void change(int level, UpgradedData data)
        {
        }

        public override bool isValueChange()
        {
            return false;
        }

        public override string getValueStr(UpgradedData data)
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Rewrites count through the level's int modify; e.g. count 2 with add 1 becomes 3.
    /// </summary>
    public class UpgradeCount : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.count = ul.modify(data.count);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.count.ToString();
        }
    }

    /// <summary>
    /// Rewrites the float amount with no truncation.
    /// </summary>
    public class UpgradeAmount : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.amount = ul.modify(data.amount);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.amount.ToString();
        }
    }

    /// <summary>
    /// Rewrites damage through the int modify; e.g. damage 40 with multiplier 1.25 becomes 50.
    /// </summary>
    public class UpgradeDamage : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.damage = ul.modify(data.damage);

            // Picks a bullet color by level used directly as an index, not level - 1, so level 2
            // takes bulletColors[2]; when the array has no entry that high, the color set by the
            // UpgradedData constructor stays. Data.globals must already be loaded.
            var globals = Data.globals;
            if(globals.bulletColors != null
				&& globals.bulletColors.Length > level)
            {
                data.bulletColor = globals.bulletColors[level].color;
            }
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.damage.ToString();
        }
    }

    /// <summary>
    /// Rewrites the float piercingPercent.
    /// </summary>
    public class UpgradePiercing : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.piercingPercent = ul.modify(data.piercingPercent);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.piercingPercent.ToString();
        }
    }

    /// <summary>
    /// Rewrites duration and shows it with two decimal places.
    /// </summary>
    public class UpgradeDuration : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.duration = ul.modify(data.duration);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.duration.ToString("0.00");
        }
    }

    /// <summary>
    /// Rewrites energy through the int modify, which truncates fractional results.
    /// </summary>
    public class UpgradeEnergy : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.energy = ul.modify(data.energy);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.energy.ToString();
        }
    }

    /// <summary>
    /// Rewrites fireRate through the int modify; e.g. 3 with multiplier 1.5 gives 4.
    /// </summary>
    public class UpgradeFireRate : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.fireRate = ul.modify(data.fireRate);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.fireRate.ToString();
        }
    }

    /// <summary>
    /// Rewrites fireAcceleration through the int modify.
    /// </summary>
    public class UpgradeFireAcceleration : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.fireAcceleration = ul.modify(data.fireAcceleration);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.fireAcceleration.ToString();
        }
    }

    /// <summary>
    /// Rewrites healHp through the int modify.
    /// </summary>
    public class UpgradeHeal : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.healHp = ul.modify(data.healHp);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.healHp.ToString();
        }
    }

    /// <summary>
    /// Rewrites hp through the int modify; e.g. hp 100 with replace 150 becomes 150.
    /// </summary>
    public class UpgradeHp : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.hp = ul.modify(data.hp);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.hp.ToString();
        }
    }

    /// <summary>
    /// Rewrites the float radius.
    /// </summary>
    public class UpgradeRadius : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.radius = ul.modify(data.radius);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.radius.ToString();
        }
    }

    /// <summary>
    /// Rewrites shieldHp through the int modify.
    /// </summary>
    public class UpgradeShield : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.shieldHp = ul.modify(data.shieldHp);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.shieldHp.ToString();
        }
    }
	
	public class UpgradeDamageTable : UpgradeLevels<TableLevel>
	{
		protected override void change(int level, UpgradedData data)
		{
            // Assigns the level's array itself, so the data shares that array with the level table
            // instead of holding a copy; getValueStr shows only its length, or 0 when null.
            var ul = _getLevel(level);
            if (ul != null)
                data.damageTablePercent = ul.values;
		}

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.damageTablePercent != null ? data.damageTablePercent.Length.ToString() : "0";
        }
    }

    /// <summary>
    /// One-time purchase that changes no stats and reports no value change, with an empty value
    /// string.
    /// </summary>
    public class UpgradeTurretNew : UpgradeSingle
    {
        protected override void change(int level, UpgradedData data)
        {
        }

        public override bool isValueChange()
        {
            return false;
        }

        public override string getValueStr(UpgradedData data)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// One-time purchase that changes no stats and reports no value change, with an empty value
    /// string.
    /// </summary>
    public class UpgradeBuildingNew : UpgradeSingle
    {
        protected override void change(int level, UpgradedData data)
        {
        }

        public override bool isValueChange()
        {
            return false;
        }

        public override string getValueStr(UpgradedData data)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Rewrites the float slowSpeed and shows it with two decimal places.
    /// </summary>
    public class UpgradeSlowSpeed : UpgradeLevels<UpgradeLevel>
    {
        protected override void change(int level, UpgradedData data)
        {
            var ul = _getLevel(level);
            if (ul != null)
                data.slowSpeed = ul.modify(data.slowSpeed);
        }

        public override bool isValueChange()
        {
            return true;
        }

        public override string getValueStr(UpgradedData data)
        {
            return data.slowSpeed.ToString("0.00");
        }
    }
}
