/*
 * Building settings that can report upgraded values. Turret buildings forward to their weapon's
 * data and ignore the extra upgrade, while DefaultBuilding returns an empty UpgradedData.
 */
using GameData.Upgrades;

namespace GameData
{
	abstract class BuildingData : NamedData, IUpgradableItem
	{
		public string view;

		public abstract UpgradedData getData(ExtraUpgrade ex);
	}
	
	abstract class BuildingTurretData : BuildingData
	{
		public WeaponData weapon;
		
		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return weapon.getData();
		}
		
	}
	class DefaultBuilding : BuildingData
	{
		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return new UpgradedData();
		}
	};
	
	class Building_MinigunTurret : BuildingTurretData
	{
	}
}
