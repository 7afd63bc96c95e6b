/*
 * Exposes this building's values as upgrade data: getData carries cooldownDecrease in the duration
 * field and silverReward in the amount field.
 */
using UnityEngine;
using ttSerialize;
using System.Xml.Serialization;
using GameData.Upgrades;

namespace GameData
{							   
    class Building_ActionsSpeedUp : BuildingData
    {
		private float 				cooldownDecrease;
		private float 				silverReward;

		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return new UpgradedData()
			{
				duration  	= cooldownDecrease,
				amount		= silverReward,
			};
		}
    }
}
