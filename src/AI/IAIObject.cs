/*
 * Lets one controller steer any unit through the same calls: position and state queries, speed,
 * move direction and aim setters, and a shooting cycle.
 */
using UnityEngine;

namespace AI
{
    /// <summary>
    /// A unit driven by an AIController: an enemy or a building turret.
    /// </summary>
    public interface IAIObject
    {
        Vector3 getPosition();
        float getX();
        float getZ();
        float getSpeedK();
        GameData.LayerType getWeaponLayer();
        bool isMoveEnabled();
        bool isMoving();
        bool isRotating();
        bool isTargeting();
        bool canShoot();
        bool tryShoot();
        void beginShoot();
        void endShoot();
        void enableMove(bool e);
        void setSpeed(float speedK, bool instant);
        void setMoveDir(float angleDeg, bool instant);
        /// <summary>
        /// Vector form of the overload above, which takes the direction as an angle in degrees.
        /// </summary>
        void setMoveDir(Vector3 dir, bool instant);
        void targetToPos(Vector3 target, bool instant = false);
        void targetToZero(bool instant);
    }
}
