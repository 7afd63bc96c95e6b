namespace Game
{
	/// <summary>
	/// Marks an ability class (Ability_Defence).
	/// </summary>
	interface IAbility
	{
	}
}
