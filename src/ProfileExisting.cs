using System;
using UnityEngine;

/// <summary>
/// Slot panel for a saved profile: shows it, plays it, deletes it.
/// </summary>
class ProfileExisting : MonoBehaviour, IProfilePanel {
	public void init(SelectProfileWindow window, int index, GameObject background) {
		throw new NotImplementedException("ProfileExisting panel - issue \"Profiles\"");
	}
}
