using UnityEngine;

/// <summary>
/// The panel of one save slot in SelectProfileWindow (ProfileNew or ProfileExisting).
/// </summary>
interface IProfilePanel {
	void init(SelectProfileWindow window, int index, GameObject background);
}
