/*
 * Two turret building types that take all their behaviour from Building_TurretBase.
 */
using UnityEngine;
using AI;
using Game;

namespace Game
{
    class Building_AntiAirTurret : Building_TurretBase {

    }

    class Building_CannonTurret : Building_TurretBase {

    }
}
