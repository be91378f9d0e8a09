using System;
using System.Collections.Generic;

namespace PELNEZA
{
	/// <summary>
	/// A home: the population room it gives at each upgrade level (index 0 once built).
	/// </summary>
	[BalancePropertyClassExtension(typeof(BuildingProperties))]
	public class ResidentialBuildingProperties : BuildingProperties
	{
		private const string PopulationIncreaseKey = "populationIncrease";

		public ResidentialBuildingProperties(CombinedPropertiesDictionary propsDict, String key, MultipliersProperties multipliers)
			: base(propsDict, key)
		{
			PopulationIncrease = GetProperty<List<Int32>>(PopulationIncreaseKey, new List<Int32> { 0 }, true);
			ConstructionCostMultiplier = multipliers.ResidentialBuildingCostMultiplier;
		}

		[BalanceProperty(PopulationIncreaseKey)]
		public List<Int32> PopulationIncrease { get; private set; }
	}
}
