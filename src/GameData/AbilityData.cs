/*
 * Base for ability settings, including the applier class name that createApplier instantiates by
 * reflection.
 */
using System;
using GameData.Upgrades;

namespace GameData
{
	public abstract class AbilityData : NamedData, IUpgradableItem
	{
		protected int energy;
		public string applier;
		public float cooldown;
		public string useSound;

		public abstract UpgradedData getData(ExtraUpgrade ex);
		
		protected AbilityData ()
		{
		}

		public T createApplier<T>() where T : class
		{
			var className = "Game."+applier;
			try
			{
				// An unknown name gives a null type, so CreateInstance throws; the error is logged
				// and rethrown with the full name. A type not assignable to T yields null.
				var type = System.Type.GetType(className);
				return Activator.CreateInstance(type) as T;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
				throw new Exception("Cannot create ability applier class '" + className + "'", e);
			}
		}
	}
}
