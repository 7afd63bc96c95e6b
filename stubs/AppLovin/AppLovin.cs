// Stand-in for the AppLovin plug-in: ready once initialized; a shown ad ends, watched, on the next frame, its events sent by name to the listener object.
using System;
using UnityEngine;

public static class AppLovin
{
	static bool initialized;
	static string listener;

	public static void InitializeSdk() { initialized = true; }
	public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }
	public static void PreloadInterstitial() { }
	public static void LoadRewardedInterstitial() { }
	public static bool HasPreloadedInterstitial() { return initialized; }
	public static bool IsIncentInterstitialReady() { return initialized; }
	public static void ShowInterstitial() { EngineHost.NextFrame(() => Send("HIDDENINTER")); }
	// The reward amount and currency are set on AppLovin's dashboard, which has none here.
	public static void ShowRewardedInterstitial() { EngineHost.NextFrame(() => { Send("REWARDAPPROVEDINFO|0|none"); Send("HIDDENREWARDED"); }); }

	// Like a message from the native side: onAppLovinEventReceived on the first active object of that name.
	static void Send(string ev)
	{
		foreach (GameObject root in EngineHost.Roots)
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
				if (t.gameObject.name == listener)
				{
					t.gameObject.SendMessage("onAppLovinEventReceived", ev);
					return;
				}
	}
}
