namespace GameData
{
	/// <summary>
	/// Weapon damage kinds, parsed by name from the data (damageType, resName).
	/// </summary>
	public enum DamageType
	{
		None,
		Human,
		EMP,
	}
}
