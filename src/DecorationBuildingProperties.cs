using System;

namespace PELNEZA
{
	/// <summary>
	/// A decoration: happiness, with the decoration construction cost multiplier.
	/// </summary>
	[BalancePropertyClassExtension(typeof(BuildingProperties))]
	public class DecorationBuildingProperties : HappinessBuildingProperties
	{
		public DecorationBuildingProperties(CombinedPropertiesDictionary propsDict, String key, MultipliersProperties multipliers)
			: base(propsDict, key)
		{
			ConstructionCostMultiplier = multipliers.DecorationBuildingCostMultiplier;
		}
	}
}
