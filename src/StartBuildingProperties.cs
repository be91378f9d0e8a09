namespace PELNEZA
{
	/// <summary>
	/// One building that a new island starts with: which building, where, and whether it is
	/// flipped. gridU and gridV are hidden because they only feed Position.
	/// </summary>
	[BalancePropertyClass("startBuilding")]
	[BalanceHiddenProperty("gridU", typeof(int))]
	[BalanceHiddenProperty("gridV", typeof(int))]
	public class StartBuildingProperties : BaseProperties
	{
		private const string GridUKey = "gridU";
		private const string GridVKey = "gridV";
		private const string BuildingNameKey = "buildingName";
		private const string IsFlippedKey = "isFlipped";

		public StartBuildingProperties(CombinedPropertiesDictionary propsDict, string key) : base(propsDict, key)
		{
			Position = new GridIndex(GetProperty<int>(GridUKey), GetProperty<int>(GridVKey));
			BuildingName = GetProperty<string>(BuildingNameKey);
			IsFlipped = GetProperty(IsFlippedKey, false);
		}

		public GridIndex Position { get; private set; }
		[BalanceProperty(BuildingNameKey, ParseType = typeof(BuildingProperties))]
		public string BuildingName { get; private set; }
		[BalanceProperty(IsFlippedKey, RequiredKey = false)]
		public bool IsFlipped { get; private set; }
	}
}
