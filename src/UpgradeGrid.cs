using UnityEngine;

/// <summary>
/// UpgradePanel をパネルでまとめて管理するオブジェクト
/// </summary>
public class UpgradeGrid : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		// ignore if when not play mode
		if (!Application.isPlaying){
			return;
		}

		// Children are collected once, so placements added later are not refreshed.
		_upgrades = GetComponentsInChildren<UpgradePlacement>();

		// The event is subscribed to only in play mode.
		GlobalCtx.S.onUpgrade += _onUpgrade;
	}

    void OnDestroy(){
        GlobalCtx.S.onUpgrade -= _onUpgrade;
    }

	//upgradeできたときのコールバック
	void _onUpgrade(string itemName){
		updateView(true);
    }

	public void updateView(bool isUpgradedNow){

		// An inactive grid skips the refresh.
		if (!this.gameObject.activeSelf){
			return;
		}

		foreach (var p in _upgrades)
        {
			p.updateState(isUpgradedNow);
		}
	}

	private UpgradePlacement[] _upgrades;
}
