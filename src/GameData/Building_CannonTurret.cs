/*
 * A cannon turret building that adds no members to BuildingTurretData.
 */
using UnityEngine;
using ttSerialize;
using System.Xml.Serialization;
using GameData.Upgrades;

namespace GameData
{
    class Building_CannonTurret : BuildingTurretData
    {

    }
}
