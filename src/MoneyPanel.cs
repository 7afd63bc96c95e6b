/*
 * Shows the menu profile's gold and silver in two labels. It refreshes them once in Start and
 * again each time the global context raises its money-changed event. The bank button can be shown
 * or hidden.
 */
using UnityEngine;
using UI;
using Core;

public class MoneyPanel:MonoBehaviour {
	public UILabel txtGold;
	public UILabel txtSilver;
	public UIWidget btBank;

	public bool bankVisible {
		get { return btBank.gameObject.activeSelf; }
		set {
			if(value!=bankVisible) {
				btBank.gameObject.SetActive(value);
				// When hidden, the button is also shifted right by its own width.
				btBank.transform.setX(value?0:btBank.width);
				updateMoney();
			}
		}
	}

	void Start() {
		updateMoney();
		GlobalCtx.S.onMoneyChanged+=_onMoneyChanged;
	}

	void OnDestroy() {
		if(GlobalCtx.S!=null)
			GlobalCtx.S.onMoneyChanged-=_onMoneyChanged;
	}

	void _onMoneyChanged() {
		updateMoney();
	}

	public void updateMoney() {
		Profile prof=GameManager.menuProfile;
		txtSilver.text=prof.getSilver().ToString();
		txtGold.text=prof.getGold().ToString();
	}

	public void onBank() {
		GameManager.S.windowManager.pushWindow(UI.WindowManager.Window.Bank);
	}
}
