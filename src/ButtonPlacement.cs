using UnityEngine;

/// <summary>
/// A placement holding a button. As a toggle it shows whenOn or whenOff (objects of its control)
/// for the state.
/// </summary>
public class ButtonPlacement : ControlPlacement {
	public GameObject whenOn;
	public GameObject whenOff;

	public bool toggleOn {
		set {
			if ((createFlags & CreateFlags.Toggle) == 0) return;
			if (whenOn != null) whenOn.SetActive(value);
			if (whenOff != null) whenOff.SetActive(!value);
		}
	}
}
