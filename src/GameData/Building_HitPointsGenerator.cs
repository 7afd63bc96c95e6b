/*
 * A hit-point generator building: getData reports addHp as hp and restoreSpeed_amount as amount,
 * while restoreSpeed_time is read directly from its public field.
 */
using UnityEngine;
using ttSerialize;
using System.Xml.Serialization;
using GameData.Upgrades;

namespace GameData
{							   
    class Building_HitPointsGenerator : BuildingData
    {
		private int					addHp;
		public float				restoreSpeed_time;
		private float 				restoreSpeed_amount;

		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return new UpgradedData()
			{
				hp 		= addHp,
				amount	= restoreSpeed_amount,
			};
		}
    }
}
