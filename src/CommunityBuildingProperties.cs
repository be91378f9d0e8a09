using System;

namespace PELNEZA
{
	/// <summary>
	/// A community building: happiness, with the community construction cost multiplier.
	/// </summary>
	[BalancePropertyClassExtension(typeof(BuildingProperties))]
	public class CommunityBuildingProperties : HappinessBuildingProperties
	{
		public CommunityBuildingProperties(CombinedPropertiesDictionary propsDict, String key, MultipliersProperties multipliers)
			: base(propsDict, key)
		{
			ConstructionCostMultiplier = multipliers.CommunityBuildingCostMultiplier;
		}
	}
}
