/*
 * Holds bonus values for base HP, turret shields, energy, action cooldown and silver reward, along
 * with a timed damage and fire-rate boost. The do*Changed methods log the change and pass it to
 * any subscriber, together with this instance and a flag for whether the value went up.
 * setTurretPowerUp replaces both multipliers and starts a timer. update(dt) has to be called every
 * frame, which GameWorld.Update does, so the timer runs down and both multipliers return to 1 when
 * it expires.
 */
using UnityEngine;

namespace Game
{
	class Modifiers
    {
        /// <summary>
        /// -1 means no boost is active; a positive value is the seconds left on the boost.
        /// </summary>
        private float _damageMultTimer = -1f;

        public Modifiers()
        {
            damageMult = 1;
            fireRateMult = 1;
        }

		public System.Action<Modifiers, bool> onBaseHpChanged;
		public System.Action<Modifiers, bool> onShieldChanged;
		public System.Action<Modifiers, bool> onEnergyChanged;

		public void doShieldChanged(bool increased)
		{
			Debug.Log("Modifiers changed: onShieldChanged");
			if(onShieldChanged != null) onShieldChanged(this, increased);
		}

		public void doEnergyChanged(bool increased)
		{
			Debug.Log("Modifiers changed: onEnergyChanged");
			if(onEnergyChanged != null) onEnergyChanged(this, increased);
		}
		
		public void doBaseHpChanged(bool increased)
		{
			Debug.Log("Modifiers changed: doBaseHpChanged");
			if(onBaseHpChanged != null) onBaseHpChanged(this, increased);
		}

        public int baseHpAdd;
        public float baseHpRestoreSpeed;
        public float baseHpRestoreAmount;

        public int turretShieldHp;
        public float turretShieldSize;
        public float turretShieldSpeed;
        public float turretShieldAmount;

		public float actionCooldown;

        public int energyAdd;
        public float energyRestoreSpeed;
        public float energyRestoreAmount;
		public float energyRestoreSpeedA;
		public float energyRestoreAmountA;

        /// <summary>
        /// GameWorld multiplies the accumulated silver bonus by this at the end of a won level,
        /// rounding up.
        /// </summary>
        public float mulSilverReward = 1f;

        public float damageMult { get; private set; }
        public float fireRateMult { get; private set; }

        public void setTurretPowerUp(float damageMult, float fireRateMult, float time)
        {
            // A new boost overwrites any running one rather than stacking. A time of 0 or less
            // keeps these multipliers in place with no expiry, because update only counts down
            // positive timers.
            this.damageMult = damageMult ;
            this.fireRateMult = fireRateMult;
            _damageMultTimer = time;
        }

        public void update(float dt)
        {
            if (_damageMultTimer > 0)
            {
                _damageMultTimer -= dt;
                if (_damageMultTimer <= 0)
                {
                    // The timer can overshoot below zero, e.g. 0.05 minus a dt of 0.1 gives -0.05.
                    // It is reset to -1 so the idle value stays consistent.
                    _damageMultTimer = -1;
                    damageMult = 1;
                    fireRateMult = 1;
                }
            }
        }
	}
}
