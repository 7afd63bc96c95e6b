namespace GameData
{
	/// <summary>
	/// Enemy wave formations: each names its prefab patterns/p&lt;Name&gt; and the pattern strings of
	/// the level files.
	/// </summary>
	public enum SpawnPatternType
	{
		Line,
		Column,
		Wedge,
	}
}
