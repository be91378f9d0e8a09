/*
 * Reward counter that adds one each time any building on the island enters the Upgrading state,
 * whatever level it is heading for. The island comes from the constructor or, after loading from
 * storage, from ResolveDependencies.
 */
namespace PELNEZA
{
    public class RewardProgressUpgradeBuildings : RewardProgress
    {
        private Island _island;

        public RewardProgressUpgradeBuildings(StorageDictionary dict)
                : base(dict)
        {
        }

        public RewardProgressUpgradeBuildings(RewardProperties props, Balance balance, Island island)
                : base(props, balance)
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
            _island.UpgradeStateChangedEvent += OnBuildingStateChanged;
        }

        public override void UnregisterForGameEvents()
        {
            _island.UpgradeStateChangedEvent -= OnBuildingStateChanged;
        }

        private void OnBuildingStateChanged(Building building)
        {
            // Only entering Upgrading counts; other upgrade state changes have no effect.
            if ( building.UpgradeLevel.State == BuildingState.Upgrading)
            {
                CurrentValue++;
            }
        }
    }
}
