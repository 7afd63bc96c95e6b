using UnityEngine;

/// <summary>
/// util object for make gizmo on editor
/// </summary>
class UIGizmoView : MonoBehaviour{
	public bool wireframe;
	/// <summary>
	/// Size of the layout box drawn in the editor, default 100 by 100.
	/// </summary>
	public float width = 100;
	public float height = 100;
	public string text = string.Empty;
}
