using UnityEngine;

/// <summary>
/// Slot panel for an empty save slot: creates the profile there, then the slot shows it; loads the
/// slot's cloud copy when one exists.
/// </summary>
class ProfileNew : MonoBehaviour, IProfilePanel {
	public UILabel lbName;
	public GameObject btCloudLoad;

	SelectProfileWindow _window;
	int _index;

	public void init(SelectProfileWindow window, int index, GameObject background) {
		_window = window;
		_index = index;
		lbName.text = LocDB.Get("#profile" + (index + 1));
		btCloudLoad.SetActive(GameManager.S.gpgsManager.IsProfileCloudExist(index));
		// A panel rebuilt after the window opened missed the window's own pass.
		BaseWindow.localizeAll(this);
	}

	public void onCreate() {
		if (GameManager.S.profiles.create(_index) != null)
			_window.refreshPanel(_index);
	}

	public void onCloudLoad() { _window.TryLoadProfileFromCloud(_index); }
}
