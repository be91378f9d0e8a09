namespace PELNEZA
{
	/// <summary>
	/// The upgrade state that the reward progress classes compare a building's upgrade level with.
	/// </summary>
	public static class BuildingState
	{
		public const UpgradeState Upgrading = UpgradeState.Upgrading;
	}
}
