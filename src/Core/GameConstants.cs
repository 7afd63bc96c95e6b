/*
 * Static game-wide values: layer mask fields, pattern distance, slot and bullet limits, and rating
 * prompt period.
 */
using UnityEngine;

namespace Core {
	static class GameConstants {
		public static int maskPlayer	= 0;
		public static int maskEnemy;
		public static int maskBullet;

		public const float patternDistance = 15.0f;
		public const int maxWeaponSlots = 2;
		public const int maxBuildingSlots = 3;

		public const int maxBullets = 60;

		/// <summary>
		/// IsNeedShowRate returns true once the profile's win counter reaches 9 or more.
		/// </summary>
		public const int rateShowPeriod = 9;
	}
}
