/*
 * Concrete ability settings whose getData methods each ignore the extra upgrade and copy their own
 * fields into a new UpgradedData. Area abilities add a view name and a radius.
 */
using GameData.Upgrades;

namespace GameData
{
	public abstract class AreaAbilityData : AbilityData
	{
		public string view;
		protected float radius;
		
		protected AreaAbilityData ()
		{
		}
	}
	
	public class AbilityAOEData : AreaAbilityData
	{
		public string explosionCrate = string.Empty;
		public float explosionCrateScale;
		private int damage;
		
		public AbilityAOEData ()
		{
			
		}

		/// <summary>
		/// The result carries damage, radius and energy; explosionCrate and its scale are left out.
		/// </summary>
		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return new UpgradedData()
				{
					damage = damage,
					radius = radius,
					energy = energy
				};
		}
	}	
	
	/// <summary>
	/// Grid sizes default to 10 by 10 and are not copied by getData.
	/// </summary>
	public class AbilityMinesData : AbilityData
	{
		public int gridX = 10;
		public int gridZ = 10;
		private int damage;
		private int count;
		private float duration;
		private float radius;
		
		public AbilityMinesData ()
		{
			
		}
		
		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return new UpgradedData()
			{
				damage = damage,
				count = count,
				energy = energy,
				duration = duration,
				radius = radius,
			};
		}
	}	
	
	public class AbilityStunData : AreaAbilityData
	{
		public DataRef specialFx;
		private float duration;
		
		public AbilityStunData ()
		{
			
		}
		
		/// <summary>
		/// Returns duration, radius and energy; specialFx is left out.
		/// </summary>
		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return new UpgradedData()
			{
				duration = duration,
				radius = radius,
				energy = energy
			};
		}
	}	
	
	public class AbilityDefenceData : AbilityData
	{
		
		private float duration;
		
		public AbilityDefenceData ()
		{
			
		}
		
		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return new UpgradedData()
			{
				duration = duration,
				energy = energy
			};
		}
	}
	public class AbilityTurretData : AbilityData
	{
		public float damageMultiplier;
		public float fireRateMultiplier;
		private float duration;
		public AbilityTurretData ()
		{
			
		}
		
		/// <summary>
		/// Only duration and energy are copied; the damage and fire-rate multipliers stay on the
		/// data object.
		/// </summary>
		public override UpgradedData getData(ExtraUpgrade ex)
		{
			return new UpgradedData()
			{
				duration = duration,
				energy = energy
			};
		}
	}
}
