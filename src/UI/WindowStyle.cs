namespace UI {
	/// <summary>
	/// StayOnTopZ keeps the prefab's panel depth; TransparentInput adds no input-blocking collider.
	/// </summary>
	[System.Flags]
	public enum WindowStyle {
		Default = 0,
		StayOnTopZ = 1,
		TransparentInput = 2,
	}
}
