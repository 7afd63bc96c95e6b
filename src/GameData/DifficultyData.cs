/*
 * Holds one difficulty setting: localized name and opening message, an image, armor, hp and spawn
 * factors, and a tutorial flag that defaults to on.
 */
namespace GameData
{
    public class DifficultyData : NamedData
    {
		[ttCore.Localized]
		public string 	locName;
		[ttCore.Localized]
		public string 	startingMessage;
		public string 	startingImage;	
		public float 	armorK;
		public float 	hpK;
		public float 	spawnK;
		public bool		showTutorial	= true;
    }
}
