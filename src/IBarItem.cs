using UnityEngine;

/// <summary>
/// Something BarManager draws a bar over: where, and how full (0..1).
/// </summary>
public interface IBarItem {
	Vector3 getBarPosition();
	float getBarProgress();
}
