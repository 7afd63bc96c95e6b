using GameData;
using GameData.Upgrades;

namespace Game
{
	/// <summary>
	/// Applies an area ability where its target pointer is released: before, per enemy in the area, after.
	/// </summary>
	interface IAreaAbilityApplier
	{
		void beforeApply(TargetPointer pointer, AreaAbilityData data, UpgradedData uData);
		void applyToEnemy(TargetPointer pointer, AreaAbilityData data, UpgradedData uData, Enemy enemy);
		void afterApply(TargetPointer pointer, AreaAbilityData data, UpgradedData uData);
	}
}
