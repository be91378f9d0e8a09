/*
 * Reads the grid cell where a starting expansion sits from the hidden gridU and gridV balance
 * values, passing -1 as the default for each.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

namespace PELNEZA
{	
	[BalancePropertyClass("startExpansion")]
	[BalanceHiddenProperty("gridV",typeof(int))]
	[BalanceHiddenProperty("gridU",typeof(int))]
	public class StartExpansionProperties : BaseProperties
	{
		private const string GridUKey = "gridU";
		private const string GridVKey = "gridV";
		
		public StartExpansionProperties(CombinedPropertiesDictionary propsDict, string key) : base(propsDict, key)
		{
			Index = new GridIndex(GetProperty(GridUKey, -1), GetProperty(GridVKey, -1));
		}

		public GridIndex Index { get; private set; }
	}
}
