/*
 * An energy generator building: getData reports addEnergy as energy and restoreSpeed_amount as
 * amount, while restoreSpeed_time is read directly from its public field.
 */
using UnityEngine;
using ttSerialize;
using System.Xml.Serialization;
using GameData.Upgrades;

namespace GameData
{							   
    class Building_EnergyGenerator : BuildingData
    {
		private int					addEnergy;
		public float				restoreSpeed_time;
		private float 				restoreSpeed_amount;

		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return new UpgradedData()
			{
				energy 		= addEnergy,
				amount		= restoreSpeed_amount,
			};
		}
    }
}
