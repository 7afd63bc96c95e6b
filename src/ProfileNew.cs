using System;
using UnityEngine;

/// <summary>
/// Slot panel for an empty save slot: creates the profile there.
/// </summary>
class ProfileNew : MonoBehaviour, IProfilePanel {
	public void init(SelectProfileWindow window, int index, GameObject background) {
		throw new NotImplementedException("ProfileNew panel - issue \"Profiles\"");
	}
}
