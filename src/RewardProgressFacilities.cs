/*
 * Tracks how many buildings are on the island, or only those matching a predicate. Four static
 * predicates are provided, testing for a residential, commercial, community or decoration part.
 * Added and removed events recount from the island instead of adding or subtracting one.
 */
using System;

namespace PELNEZA
{
	public class RewardProgressFacilities : RewardProgress
	{
		/// <summary>
		/// The predicate is not serialized, so a loaded instance needs the same predicate passed to
		/// its constructor.
		/// </summary>
		private readonly Predicate<Building> _facilitiesPredicate;

		private Island _island;

		public RewardProgressFacilities(StorageDictionary dict, Predicate<Building> predicate) : base(dict)
		{
			_facilitiesPredicate = predicate;
		}

		public RewardProgressFacilities(RewardProperties props, Balance balance, Island island, Predicate<Building> predicate) : base(props, balance)
		{
			_facilitiesPredicate = predicate;
			_island = island;
		}

		public static bool BuildingPredicateResidential(Building b)
		{
			return b.Residential != null;
		}

		public static bool BuildingPredicateCommercial(Building b)
		{
			return b.Commercial != null;
		}

		public static bool BuildingPredicateCommunity(Building b)
		{
			return b.Community != null;
		}

		public static bool BuildingPredicateDecoration(Building b)
		{
			return b.Decoration != null;
		}

		public override void ResolveDependencies(Game game)
		{
			base.ResolveDependencies(game);

			_island = game.Island;
		}

		public override void RegisterForGameEvents()
		{
			_island.BuildingAddedEvent += OnBuildingCountUpdated;
			_island.BuildingRemovedEvent += OnBuildingCountUpdated;
		}

		public override void UnregisterForGameEvents()
		{
			_island.BuildingAddedEvent -= OnBuildingCountUpdated;
			_island.BuildingRemovedEvent -= OnBuildingCountUpdated;
		}

		private void OnBuildingCountUpdated(Building building)
		{
			// Without a predicate, every add or remove recounts all buildings.
			if (_facilitiesPredicate == null)
			{
				CurrentValue = _island.BuildingCount;
			}
			else
			{
				// A building that fails the predicate leaves CurrentValue unchanged. For example,
				// adding a decoration does not touch a residential count.
				if (_facilitiesPredicate.Invoke(building))
				{
					CurrentValue = _island.GetBuildingCount(_facilitiesPredicate);
				}
			}
		}
	}
}
