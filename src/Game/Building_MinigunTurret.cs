/*
 * Minigun turret building; all its behaviour comes from Building_TurretBase.
 */
using UnityEngine;
using AI;
using Game;

namespace Game {
    class Building_MinigunTurret : Building_TurretBase {
    }
}
