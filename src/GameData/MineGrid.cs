namespace GameData
{
	/// <summary>
	/// State of one mine grid cell; a new grid is all Empty.
	/// </summary>
	public enum MineGrid
	{
		Empty = 0,
		Mine,
	}
}
