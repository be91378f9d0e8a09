/*
 * Reward counter that rises by one each time a building starts the upgrade that takes it to
 * MaxUpgradeLevel. It follows the island's upgrade state events, and the island is set by the
 * constructor or by ResolveDependencies.
 */
using UnityEngine;

namespace PELNEZA
{
    public class RewardProgressLevel10Upgrades : RewardProgress
    {
        public const int MaxUpgradeLevel = 10;
        
        private Island _island;

        public RewardProgressLevel10Upgrades(RewardProperties props, Balance balance, Island island) 
                : base(props, balance)
        {
            _island = island;
        }

        public RewardProgressLevel10Upgrades(StorageDictionary dict)
                : base(dict)
        {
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
            // The count happens when the upgrade starts, while Level still holds the old value. A
            // building at level 9 entering Upgrading gives 9 + 1 == 10 and counts.
            if (building.UpgradeLevel.State == BuildingState.Upgrading && building.UpgradeLevel.Level + 1 == MaxUpgradeLevel)
            {
                CurrentValue++;
            }
        }

        public override void ResolveDependencies(Game game)
        {
            base.ResolveDependencies(game);

            _island = game.Island;
        }
    }
}
