using UnityEngine;

/// <summary>
/// The dragged copy of an item: follows the touch and hands itself to the IDragDropTarget it is
/// dropped on; userData is the item it was started from.
/// </summary>
public class DragDropItem : MonoBehaviour {
	public object userData;
	GameObject _hovered;

	public void init(Transform from, object data) {
		userData = data;
		_hovered = null;
		transform.position = from.position;
		gameObject.SetActive(true);
	}

	// While the finger is down the object under it (UICamera.hoveredObject) is kept; when it lifts,
	// that object or its nearest parent that is an IDragDropTarget takes the drop.
	void Update() {
		if (UICamera.currentTouch != null) {
			transform.position = UICamera.currentTouch.pos;
			_hovered = UICamera.hoveredObject;
			return;
		}
		for (Transform t = _hovered != null ? _hovered.transform : null; t != null; t = t.parent) {
			IDragDropTarget target = t.gameObject.GetComponentI<IDragDropTarget>();
			if (target != null) { target.onDragDrop(this); break; }
		}
		userData = null;
		gameObject.SetActive(false);
	}
}
