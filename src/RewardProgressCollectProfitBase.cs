/*
 * Base for rewards that advance when commercial buildings pay out profit. It hooks
 * ProfitCollectedEvent on every commercial building already on the island and on each commercial
 * building added later. Subclasses decide in OnProfitCollected how a payout counts. The island
 * comes from the constructor or, for a reward restored from storage, from ResolveDependencies,
 * which must run before RegisterForGameEvents.
 */
using UnityEngine;

namespace PELNEZA
{
    public abstract class RewardProgressCollectProfitBase : RewardProgress
    {
        private Island _island;

        public RewardProgressCollectProfitBase(RewardProperties props, Balance balance, Island island) 
                : base(props, balance)
        {
            _island = island;
        }

        /// <summary>
        /// A restored reward has no island until ResolveDependencies supplies one.
        /// </summary>
        public RewardProgressCollectProfitBase(StorageDictionary dict)
                : base(dict)
        {
        }

        public override void RegisterForGameEvents()
        {
            _island.BuildingAddedEvent += OnBuildingAdded;
            
            for (int i = 0, count = _island.BuildingCount; i < count; i++)
            {
                var building = _island.GetBuilding(i);

                if (building.Commercial != null)
                {
                    building.Commercial.ProfitCollectedEvent += OnProfitCollected;
                }
            }
        }

        public override void UnregisterForGameEvents()
        {
            _island.BuildingAddedEvent -= OnBuildingAdded;
            
            // The same set is detached again. Buildings added after registration were hooked
            // through OnBuildingAdded, and they are covered here while they remain in the island's
            // building list.
            for (int i = 0, count = _island.BuildingCount; i < count; i++)
            {
                var building = _island.GetBuilding(i);

                if (building.Commercial != null)
                {
                    building.Commercial.ProfitCollectedEvent -= OnProfitCollected;
                }
            }
        }

        private void OnBuildingAdded(Building building)
        {
            if (building.Commercial != null)
            {
                building.Commercial.ProfitCollectedEvent += OnProfitCollected;
            }
        }

        public override void ResolveDependencies(Game game)
        {
            base.ResolveDependencies(game);

            _island = game.Island;
        }

        protected abstract void OnProfitCollected(CommercialBuilding building, Currencies profit);
    }
}
