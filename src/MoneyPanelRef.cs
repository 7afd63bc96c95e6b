/*
 * Spawns the money panel prefab on Awake, applies showBank to it, and places it under this
 * object's parent at this object's local position.
 */
using UnityEngine;

public class MoneyPanelRef:MonoBehaviour {
	public UIPanel moneyPrefab;
	public bool showBank=false;

	MoneyPanel _panel;

	void Awake() {
		GameObject mo=Instantiate(moneyPrefab.gameObject);
		_panel=mo.GetExistingComponent<MoneyPanel>();
		_panel.bankVisible=showBank;
		transform.parent.addChildResetPRS(mo,transform.localPosition);
	}
}
