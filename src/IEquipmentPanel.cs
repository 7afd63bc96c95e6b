using GameData.Upgrades;

/// <summary>
/// A loadout panel: slots with the items in use, and the items available.
/// </summary>
public interface IEquipmentPanel {
	void init(UpgradeData[] current, UpgradeData[] available);
}
