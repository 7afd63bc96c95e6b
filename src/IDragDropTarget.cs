/// <summary>
/// Receives a DragDropItem dropped on it.
/// </summary>
public interface IDragDropTarget {
	void onDragDrop(DragDropItem item);
}
