using System;
using UnityEngine;

/// <summary>
/// A place in a window's layout holding one control; obj is the control's main component (set in
/// the prefab). NGUI's touches on the placement's object are raised as onClick / onDragStart when
/// createFlags asks for them; Toggle lets the placement show an on/off state.
/// </summary>
public class ControlPlacement : MonoBehaviour {
	[Flags]
	public enum CreateFlags { Toggle = 1, Click = 2, DragStart = 4 }

	public MonoBehaviour obj;

	public event Action<ControlPlacement> onClick;
	public event Action<ControlPlacement> onDragStart;

	protected virtual CreateFlags createFlags { get { return CreateFlags.Toggle | CreateFlags.Click; } }

	void OnClick() {
		if ((createFlags & CreateFlags.Click) != 0 && onClick != null) onClick(this);
	}

	void OnDragStart() {
		if ((createFlags & CreateFlags.DragStart) != 0 && onDragStart != null) onDragStart(this);
	}
}
