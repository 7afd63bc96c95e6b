using Core;
using GameData;
using GameData.Upgrades;
using UI;
using UnityEngine;

/// <summary>
/// One tile of an upgrade tree, named after its upgrade: the icon, the level out of the maximum,
/// and Lock while prerequisites are unmet. A click opens UpgradeDlg with the UpgradeData.
/// </summary>
public class UpgradePlacement : ControlPlacement {
	UpgradeData _data { get { return Data.get<UpgradeData>(name, DataType.Upgrade); } }

	void Awake() {
		onClick += p => GameManager.S.windowManager.pushWindow(WindowManager.Window.UpgradeDlg, _data);
	}

	// Tiles of a hidden tab are not refreshed by their grid, so showing the tab refreshes them.
	void OnEnable() { updateState(false); }

	public void updateState(bool isUpgradedNow) {
		UpgradeData d = _data;
		Profile prof = GameManager.menuProfile;
		this.GetComponent<UITexture>("icon").changeTexture(d.icon);
		this.GetComponent<UILabel>("Level").text = prof.getUpgradeLevel(d) + "/" + d.getMaxLevel();
		this.GetComponent<UILabel>("Lock").gameObject.SetActive(!prof.canUpgrade(d));
	}
}
