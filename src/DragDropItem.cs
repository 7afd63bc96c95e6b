using System;
using UnityEngine;

/// <summary>
/// The dragged copy of an item: follows the touch and hands itself to the IDragDropTarget it is
/// dropped on; userData is the item it was started from.
/// </summary>
public class DragDropItem : MonoBehaviour {
	public object userData;

	public void init(Transform from, object data) {
		throw new NotImplementedException("DragDropItem drag - issue \"Intermission shops\"");
	}
}
