using System;
using Core;
using UI;
using UnityEngine;

/// <summary>
/// Slot panel for a saved profile: shows its level and money, plays it, deletes it, saves it to
/// the cloud once the slot's saved game is open and loads it back when a cloud copy exists.
/// </summary>
class ProfileExisting : MonoBehaviour, IProfilePanel {
	public UILabel lbName;
	public UILabel lbLevel;
	public UILabel lbGold;
	public UILabel lbSilver;
	public GameObject btCloudSave;
	public GameObject btCloudLoad;

	SelectProfileWindow _window;
	int _index;

	public void init(SelectProfileWindow window, int index, GameObject background) {
		_window = window;
		_index = index;
		Profile p = GameManager.S.profiles.get(index);
		lbName.text = LocDB.Get("#profile" + (index + 1));
		// Shown one-based, as the intermission shows it.
		lbLevel.text = (p.getCurrentLevel() + 1).ToString();
		lbGold.text = p.getGold().ToString();
		lbSilver.text = p.getSilver().ToString();
		btCloudSave.SetActive(GameManager.S.gpgsManager.IsProfileCloudConnected(index));
		btCloudLoad.SetActive(GameManager.S.gpgsManager.IsProfileCloudExist(index));
		// A panel rebuilt after the window opened missed the window's own pass.
		BaseWindow.localizeAll(this);
	}

	public void onPlay() {
		if (!GameManager.S.profiles.select(_index))
			return;
		GlobalCtx.S.nextLevel = GameManager.menuProfile.getCurrentLevel();
		GameManager.battleProfile = new Core.BattleProfile.DefaultBattleProfile(GameManager.menuProfile);
		GameManager.S.switchState(GameManager.State.LoadingGame, GameManager.State.Intermission);
	}

	// The delete window removes the selected profile, then rebuilds this slot.
	public void onDelete() {
		GameManager.S.profiles.select(_index);
		_window.windowManager.pushWindow(WindowManager.Window.ProfileDelete, (Action<int>)_window.refreshPanel);
	}

	public void onCloudSave() { _window.TrySaveProfileToCloud(_index); }

	public void onCloudLoad() { _window.TryLoadProfileFromCloud(_index); }
}
