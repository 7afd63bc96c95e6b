using System;

/// <summary>
/// In-app purchases: connects to the store (giving up after connectionTimeout seconds) and buys
/// the bank's items.
/// </summary>
public class PurchaseManager {
	readonly int _connectionTimeout;

	public bool isInit { get; private set; }

	public PurchaseManager(int connectionTimeout) { _connectionTimeout = connectionTimeout; }

	public void init(Action onSuccess, Action<string> onError) {
		throw new NotImplementedException("PurchaseManager store connection - issue \"Intermission shops\"");
	}

	// Nothing to time out until init connects.
	public void Update(float dt) {
	}
}
