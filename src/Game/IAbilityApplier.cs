using GameData;
using GameData.Upgrades;

namespace Game
{
	/// <summary>
	/// Applies an ability used from its button; created by name from AbilityData.applier.
	/// </summary>
	public interface IAbilityApplier
	{
		void apply(AbilityData data, UpgradedData uData);
	}
}
