using System;

/// <summary>
/// One tile of an upgrade tree: the upgrade's icon, level and lock state; opens its UpgradeDlg.
/// </summary>
public class UpgradePlacement : ControlPlacement {
	public void updateState(bool isUpgradedNow) {
		throw new NotImplementedException("UpgradePlacement.updateState - issue \"Intermission shops\"");
	}
}
