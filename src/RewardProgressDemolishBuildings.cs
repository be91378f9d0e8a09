/*
 * Counts demolitions: every construction-state change that leaves a building Demolishing adds one.
 * The base class saves and restores CurrentValue, so the count keeps growing across loads instead
 * of being read again from the island.
 */
namespace PELNEZA
{
	public class RewardProgressDemolishBuildings : RewardProgress
	{
		private Island _island;

		/// <summary>
		/// A loaded instance gets _island only in ResolveDependencies, which must come before
		/// RegisterForGameEvents.
		/// </summary>
		public RewardProgressDemolishBuildings(StorageDictionary dict) : base(dict)
		{

		}

		public RewardProgressDemolishBuildings(RewardProperties props, Balance balance, Island island) : base(props, balance)
		{
			_island = island;
		}

		public override void ResolveDependencies(Game game)
		{
			base.ResolveDependencies(game);

			_island = game.Island;
		}

		public override void RegisterForGameEvents()
		{
			_island.ConstructionStateChangedEvent += OnBuildingStateChanged;
		}

		public override void UnregisterForGameEvents()
		{
			_island.ConstructionStateChangedEvent -= OnBuildingStateChanged;
		}

		private void OnBuildingStateChanged(Building building)
		{
			if (building.Construction.State == ConstructionState.Demolishing)
			{
				CurrentValue += 1;
			}
		}
	}
}
