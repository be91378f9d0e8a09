/*
 * Reads one tutorial building placement from the combined balance dictionary under a base key,
 * filling grid position, building name, flip flag and construction time once in the constructor.
 */
using UnityEngine;

namespace PELNEZA
{
	[BalancePropertyClass("commercialTutorial", true)]
	[BalancePropertyClass("residentialTutorial", true)]
	[BalancePropertyClass("decorationTutorial", true)]
	[BalanceHiddenProperty("gridU",typeof(int))]
	[BalanceHiddenProperty("gridV",typeof(int))]
	public class BuildingTutorialProperties : BaseProperties
	{
		private const string GridUKey = "gridU";
		private const string GridVKey = "gridV";
		private const string BuildingNameKey = "buildingName";
		private const string IsFlippedKey = "isFlipped";
		private const string ConstructionTimeSecondsKey = "constructionSeconds";

		public BuildingTutorialProperties(Properties properties, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
		{
			// The grid coordinates are declared as hidden properties rather than balance
			// properties, and -1 is passed as the default for each axis.
			BuildingPosition = new GridPoint(GetProperty(GridUKey, -1), GetProperty(GridVKey, -1));
			BuildingName = GetProperty(BuildingNameKey, "unknown");
			IsBuildingFlipped = GetProperty(IsFlippedKey, false);
			// Construction time defaults to the value in the BuildingProperties entry named by
			// buildingName, so a tutorial entry only needs this key to override that building's
			// own time; the float read is widened to double.
			ConstructionTimeSeconds = GetProperty<float>(ConstructionTimeSecondsKey, properties.GetProperties<BuildingProperties>(GetProperty(BuildingNameKey, string.Empty)).ConstructionTimeSeconds, true);
		}
		
		public GridPoint BuildingPosition { get; private set; }
		[BalanceProperty(BuildingNameKey, ParseType = typeof(BuildingProperties))]
		public string BuildingName { get; private set; }
		[BalanceProperty(IsFlippedKey)]
		public bool IsBuildingFlipped { get; private set; }
		[BalanceProperty(ConstructionTimeSecondsKey, RequiredKey = false)]
		public double ConstructionTimeSeconds { get; private set; }
	}
}
