using System;
using Store;

/// <summary>
/// In-app purchases: connects to the store (giving up after connectionTimeout seconds) and buys
/// the bank's items.
/// </summary>
public class PurchaseManager {
	readonly int _connectionTimeout;
	float _timer = -1;	// seconds left while connecting
	Action<string> _onError;

	public bool isInit { get; private set; }

	public PurchaseManager(int connectionTimeout) { _connectionTimeout = connectionTimeout; }

	// An answer after the timeout is ignored.
	public void init(Action onSuccess, Action<string> onError) {
		_timer = _connectionTimeout;
		_onError = onError;
		InAppStore.Connect(ok => {
			if (_timer < 0) return;
			_timer = -1;
			isInit = ok;
			if (ok) { if (onSuccess != null) onSuccess(); }
			else if (onError != null) onError("store connection failed");
		});
	}

	public void Update(float dt) {
		if (_timer < 0) return;
		_timer -= dt;
		if (_timer < 0 && _onError != null) _onError("store connection timed out");
	}

	// A paid item credits its gold and silver to the menu profile and marks real money spent,
	// which stops automatic ads.
	internal void buy(GameData.ShopItemData item, Action<bool> onDone) {
		InAppStore.Purchase(item.nameGooglePlay, paid => {
			if (paid) {
				Core.Profile p = GameManager.menuProfile;
				p.changeGold(item.gold);
				p.changeSilver(item.silver);
				p.setRealMoneySpent();
				p.save();
				GameManager.S.UpdateMoneySpendStatus();
			}
			if (onDone != null) onDone(paid);
		});
	}
}
