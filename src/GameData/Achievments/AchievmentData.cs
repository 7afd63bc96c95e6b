/*
 * Describes achievements as data: each one has a name, an icon, an image and one condition, and
 * each condition holds an array of levels. A level gives a count, reward amounts and a Google id,
 * plus add fields used only by some condition types. The subclasses add filters such as unit type,
 * upgrade name or ability name.
 */
namespace GameData.Achievments
{
	public class AchievmentData : NamedData
	{
		[ttCore.Localized]
		public string locName;
		public string icon;
		public string imageUrl;
		public ACondition condition;
	}

	public class ConditionLevel
	{
		[ttCore.Localized]
		public string locDesc;
		public int count;
		public string googleId;
		public int rewardGold;
		public int rewardSilver;
		
		// for exact a condition type
		public int addSilver;
		public string weaponType;
		public int addDamage;
		public int addBaseHp;
		public int addEnergy;
	}	
	
	public class ACondition
	{
		public ConditionLevel[] levels;
	}
	public class AKillUnitTotal : ACondition
	{
	}
	public class AKillUnitType : ACondition
	{
		public string typeName;
	}
	
	public class AKillUnitTypes : ACondition
	{
		public string[] types;
	}
	
	public class ANumUpgrades : ACondition
	{
		public string upgName;
	}
	
	public class ANoBaseDamage : ACondition
	{

	}
	
	public class AWinMissions : ACondition
	{

	}
	
	public class AUseAbility : ACondition
	{
		public string abilityName;
	}
	
	public class AVisitDays : ACondition
	{

	}
}
