/*
 * A shield generator building: getData reports addShieldHp as shieldHp and carries the float
 * addShieldSize in the amount field.
 */
using UnityEngine;
using ttSerialize;
using System.Xml.Serialization;
using GameData.Upgrades;

namespace GameData
{							   
    class Building_ShieldGenerator : BuildingData
    {
		private int					addShieldHp;
		private float 				addShieldSize;
		
		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return new UpgradedData()
			{
				shieldHp	= addShieldHp,
				amount 		= addShieldSize,
			};
		}
    }
}
