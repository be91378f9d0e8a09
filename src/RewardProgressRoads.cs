/*
 * Tracks the island's road count. Added and removed road events both recount from the island, so
 * after each event the value equals RoadCount.
 */
namespace PELNEZA
{
	public class RewardProgressRoads : RewardProgress
	{
		private Island _island;

		public RewardProgressRoads(RewardProperties props, Balance balance, Island island) : base(props, balance)
		{
			_island = island;
		}

		/// <summary>
		/// A loaded instance gets _island only in ResolveDependencies, which must come before
		/// RegisterForGameEvents.
		/// </summary>
		public RewardProgressRoads(StorageDictionary dict) : base(dict)
		{

		}

		public override void ResolveDependencies(Game game)
		{
			base.ResolveDependencies(game);

			_island = game.Island;
		}

		public override void RegisterForGameEvents()
		{
			_island.RoadAddedEvent += OnRoadsChanged;
			_island.RoadRemovedEvent += OnRoadsChanged;
		}

		public override void UnregisterForGameEvents()
		{
			_island.RoadAddedEvent -= OnRoadsChanged;
			_island.RoadRemovedEvent -= OnRoadsChanged;
		}

		private void OnRoadsChanged(Road road)
		{
			CurrentValue = _island.RoadCount;
		}
	}
}
