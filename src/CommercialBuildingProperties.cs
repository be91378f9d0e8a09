using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// A shop: the jobs it offers and the profit one period yields at each upgrade level (index 0
	/// once built), and the period's length.
	/// </summary>
	[BalancePropertyClassExtension(typeof(BuildingProperties))]
	public class CommercialBuildingProperties : BuildingProperties
	{
		private const string MaxEmployeesKey = "maxEmployees";
		private const string ProfitKey = "profit";
		private const string ProfitTimeSecondsKey = "profitTime";

		public CommercialBuildingProperties(CombinedPropertiesDictionary propsDict, String key, MultipliersProperties multipliers)
			: base(propsDict, key)
		{
			MaxEmployees = GetProperty<List<Int32>>(MaxEmployeesKey, new List<Int32> { 0 }, true);
			ProfitTimeSeconds = GetProperty<double>(ProfitTimeSecondsKey, 60.0, true);

			// One Currencies a level, the levels separated by ';' since a Currencies separates its
			// currencies by commas ("20cash; 30cash,1wood"). A level that does not parse is logged
			// and yields nothing.
			string[] profit = GetProperty<string>(ProfitKey, string.Empty, true).Split(';');
			Profit = new List<Currencies>(profit.Length);
			for (int i = 0; i < profit.Length; i++)
			{
				Currencies levelProfit;
				if (!Currencies.TryParse(profit[i], out levelProfit))
				{
					Debug.LogErrorFormat("Failed to parse '{0}.{1}' level {2}: '{3}'", key, ProfitKey, i, profit[i].Trim());
					levelProfit = new Currencies();
				}
				Profit.Add(levelProfit);
			}

			ConstructionCostMultiplier = multipliers.CommercialBuildingCostMultiplier;
		}

		[BalanceProperty(MaxEmployeesKey)]
		public List<Int32> MaxEmployees { get; private set; }

		[BalanceProperty(ProfitKey, ParseType = typeof(string))]
		public List<Currencies> Profit { get; private set; }

		[BalanceProperty(ProfitTimeSecondsKey)]
		public double ProfitTimeSeconds { get; private set; }
	}
}
