namespace GameData
{
	/// <summary>
	/// Enemy layers and the layers a weapon targets, parsed by name from the data. None = no
	/// restriction, Any = a weapon that hits every layer.
	/// </summary>
	public enum LayerType
	{
		None,
		Any,
		Ground,
		Air,
	}
}
