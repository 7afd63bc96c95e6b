using System;
using UnityEngine;

/// <summary>
/// Hp bars over buildings and enemies and the reload bar of the player's weapon (prefab core/BarManager).
/// </summary>
public class BarManager : MonoBehaviour {
	public static BarManager S;

	void Awake() { S = this; }
	void OnDestroy() { if (S == this) S = null; }

	public void showHpBar(IBarItem item) { throw _later(); }
	public void removeHpBar(IBarItem item) { throw _later(); }
	public void setReloadBar(IBarItem item) { throw _later(); }
	public void removeReloadBar(IBarItem item) { throw _later(); }

	static Exception _later() { return new NotImplementedException("BarManager bars - issue \"The level scene and the intermission screen\""); }
}
