using UnityEngine;

/// <summary>
/// The AdMob banner. No AdMob SDK is part of the build: the banner is ready once initialised, and
/// showing or stopping it records and logs the state.
/// </summary>
public class AdMobSystem : MonoBehaviour {
	bool isInit, isShown;

	public void Init() { isInit = true; }

	public bool IsReadyBanner() { return isInit; }

	public void Show() {
		isShown = true;
		Debug.Log("AdMob: banner shown");
	}

	public void Stop() {
		if (isShown) Debug.Log("AdMob: banner stopped");
		isShown = false;
	}
}
