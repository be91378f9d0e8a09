/*
 * Reads one starting road piece from balance data, setting its grid cell, road type and variation
 * number once in the constructor.
 */
using UnityEngine;

namespace PELNEZA
{
	[BalancePropertyClass("startRoad")]
	[BalanceHiddenProperty("gridU",typeof(int))]
	[BalanceHiddenProperty("gridV",typeof(int))]
	public class StartRoadProperties : BaseProperties
	{
		public const string GridUKey = "gridU";
		public const string GridVKey = "gridV";
		public const string RoadTypeKey = "roadType";
		public const string VariationKey = "variation";
		
		public StartRoadProperties(CombinedPropertiesDictionary propsDict, string key) : base(propsDict, key)
		{
			Position = new GridIndex(GetProperty(GridUKey, -1), GetProperty(GridVKey, -1));
			// The stored integer is cast straight to RoadType with 0 as its default, and the
			// variation defaults to 1.
			RoadType = (RoadType) GetProperty(RoadTypeKey, 0);
			Variation = GetProperty(VariationKey, 1);
		}

		public GridIndex Position { get; private set; }
		[BalanceProperty(RoadTypeKey)]
		public RoadType RoadType { get; private set; }
		[BalanceProperty(VariationKey)]
		public int Variation { get; private set; }
	}
}
