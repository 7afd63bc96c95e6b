// Stand-in for the in-app purchase store: it connects and answers on the next frame, as a store answers later; every
// purchase comes back unpaid (cancelled) unless a test has called ConfirmNextPurchase.
using System;
using UnityEngine;

namespace Store
{
	public static class InAppStore
	{
		static bool confirmNext;

		// Test hook: the next purchase is paid.
		public static void ConfirmNextPurchase() { confirmNext = true; }

		public static void Connect(Action<bool> onConnected) { EngineHost.NextFrame(() => onConnected(true)); }

		public static void Purchase(string productId, Action<bool> onPaid)
		{
			bool paid = confirmNext;
			confirmNext = false;
			Debug.Log("Store: " + productId + (paid ? " paid" : " cancelled"));
			EngineHost.NextFrame(() => onPaid(paid));
		}
	}
}
