/*
 * Reads a building's per-level happiness list from the combined balance properties, falling back
 * to a single level worth 1 when the lookup returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
	public class HappinessBuildingProperties : BuildingProperties
	{
		private const string HappinessIncreaseKey = "envPoints";


		// A list representing the happiness levels provided by this building
		[BalanceProperty(HappinessIncreaseKey)]
		public List<Int32> HappinessIncrease { get; private set;}


		public HappinessBuildingProperties(CombinedPropertiesDictionary propsDict, String key)
			: base(propsDict, key)
		{
			var hiPlaceholder = this.GetProperty<List<Int32>>(HappinessIncreaseKey, null, false);
			// With nothing stored under the key the list becomes [1], so level 0 and the last
			// level both give 1.
			if (hiPlaceholder == null)
				hiPlaceholder = new List<Int32> { 1 };
			HappinessIncrease = hiPlaceholder;
		}
	}
}
