using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hp bars over buildings and enemies and the reload bar of the player's weapon (prefab core/BarManager).
/// A bar is plain state: its item's getBarProgress(), refreshed every frame; nothing is drawn.
/// </summary>
public class BarManager : MonoBehaviour {
	public class Bar {
		public IBarItem item;
		public float value;
		public void refresh() { value = item.getBarProgress(); }
	}

	public static BarManager S;
	public readonly Dictionary<IBarItem, Bar> hpBars = new Dictionary<IBarItem, Bar>();
	public readonly Dictionary<IBarItem, Bar> reloadBars = new Dictionary<IBarItem, Bar>();

	void Awake() { S = this; }
	void OnDestroy() { if (S == this) S = null; }

	public void showHpBar(IBarItem item) { _show(hpBars, item); }
	public void removeHpBar(IBarItem item) { hpBars.Remove(item); }
	public void setReloadBar(IBarItem item) { _show(reloadBars, item); }
	public void removeReloadBar(IBarItem item) { reloadBars.Remove(item); }

	static void _show(Dictionary<IBarItem, Bar> bars, IBarItem item) {
		Bar b;
		if (!bars.TryGetValue(item, out b)) bars[item] = b = new Bar { item = item };
		b.refresh();
	}

	void LateUpdate() {
		foreach (var b in hpBars.Values) b.refresh();
		foreach (var b in reloadBars.Values) b.refresh();
	}
}
