using GameData.Upgrades;

namespace GameData
{
	/// <summary>
	/// A data entry whose values upgrades change; getData gives them with the extra upgrades applied.
	/// </summary>
	public interface IUpgradableItem
	{
		UpgradedData getData(ExtraUpgrade ex);
	}
}
