/*
 * Makes the player base invulnerable for the upgraded duration, then plays the defence data's use
 * sound.
 */
using GameData;
using  GameData.Upgrades;

namespace Game
{
	class Ability_Defence: IAbilityApplier, IAbility{
		public void apply (AbilityData data, GameData.Upgrades.UpgradedData uData)
		{
			PlayerBase.S.setInvulnerable(uData.duration);

			var d = (AbilityDefenceData)data;
			AudioClipExtension.Play(SoundDB.sound.getSound(d.useSound));
		}
	}
}
