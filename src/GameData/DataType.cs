namespace GameData
{
	/// <summary>
	/// The data tables in the order Data._load fills them (also the Autodetect search order).
	/// Count must stay last; Autodetect lies outside the tables.
	/// </summary>
	public enum DataType
	{
		PlayerTurret,
		Enemy,
		Building,
		Upgrade,
		Ability,
		Achievment,
		Base,
		Difficulty,
		Count,

		Autodetect = -1,
	}
}

// Core/Extensions.cs imports this namespace; nothing in it is used.
namespace GameData.Player {}
