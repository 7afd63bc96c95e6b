namespace GameData
{
	/// <summary>
	/// An entry of LevelData.waves: WaveData, TutorialData or MessageData.
	/// </summary>
	public interface IWaveData
	{
	}
}
