/*
 * Counts speed-ups of construction, demolition and upgrade processes. Registration hooks
 * SpedUpEvent on each matching process running at that moment. Island events then hook processes
 * that start later: new buildings under construction, buildings that begin demolishing, and
 * buildings that begin upgrading. Each SpedUpEvent adds one to CurrentValue, whichever process
 * raised it. The island must be set by the constructor or by ResolveDependencies before
 * registration.
 */
using UnityEngine;

namespace PELNEZA
{
    public class RewardProgressSpeedupCount : RewardProgress
    {
        private Island _island;
        
        public RewardProgressSpeedupCount(RewardProperties props, Balance balance, Island island) 
                : base(props, balance)
        {
            _island = island;
        }

        public RewardProgressSpeedupCount(StorageDictionary dict)
                : base(dict)
        {
        }

        public override void RegisterForGameEvents()
        {
            _island.BuildingAddedEvent += OnBuildingAdded;
            _island.ConstructionStateChangedEvent += OnConstructionStateChanged;
            _island.UpgradeStateChangedEvent += OnUpgradeStateChanged;

            for (int i = 0, count = _island.BuildingCount; i < count; i++)
            {
                var building = _island.GetBuilding(i);

                // Only the process matching the current construction state is hooked; the other
                // process object may be null, as the checks in UnregisterForGameEvents allow.
                if (building.Construction.State == ConstructionState.Building)
                {
                    building.Construction.ConstructionProcess.SpedUpEvent += OnSpeedUp;
                }
                else if (building.Construction.State == ConstructionState.Demolishing)
                {
                    building.Construction.DemolishProcess.SpedUpEvent += OnSpeedUp;
                }

                // Upgrading is checked separately from construction, so one building can have two
                // processes hooked at once.
                if (building.UpgradeLevel.State == BuildingState.Upgrading)
                {
                    building.UpgradeLevel.UpgradeProcess.SpedUpEvent += OnSpeedUp;
                }
            }
        }

        public override void UnregisterForGameEvents()
        {
            _island.BuildingAddedEvent -= OnBuildingAdded;
            _island.ConstructionStateChangedEvent -= OnConstructionStateChanged;
            _island.UpgradeStateChangedEvent -= OnUpgradeStateChanged;

            for (int i = 0, count = _island.BuildingCount; i < count; i++)
            {
                var building = _island.GetBuilding(i);

                // Every non-null process is detached whatever the current state, because a process
                // hooked earlier may have moved on. Removing a handler that was never added has no
                // effect.
                if (building.Construction.ConstructionProcess != null)
                {
                    building.Construction.ConstructionProcess.SpedUpEvent -= OnSpeedUp;
                }
                if (building.Construction.DemolishProcess != null)
                {
                    building.Construction.DemolishProcess.SpedUpEvent -= OnSpeedUp;
                }
                if (building.UpgradeLevel.UpgradeProcess != null)
                {
                    building.UpgradeLevel.UpgradeProcess.SpedUpEvent -= OnSpeedUp;
                }
            }
        }

        private void OnBuildingAdded(Building building)
        {
            // A building placed while still under construction needs its construction process
            // hooked straight away.
            if (building.Construction.State == ConstructionState.Building)
            {
                building.Construction.ConstructionProcess.SpedUpEvent += OnSpeedUp;
            }
        }

        private void OnConstructionStateChanged(Building building)
        {
            // Only a change into Demolishing hooks anything; other construction transitions add
            // nothing.
            if (building.Construction.State == ConstructionState.Demolishing)
            {
                building.Construction.DemolishProcess.SpedUpEvent += OnSpeedUp;
            }
        }

        private void OnUpgradeStateChanged(Building building)
        {
            if (building.UpgradeLevel.State == BuildingState.Upgrading)
            {
                building.UpgradeLevel.UpgradeProcess.SpedUpEvent += OnSpeedUp;
            }
        }

        /// <summary>
        /// The process argument is ignored, so every hooked process counts the same.
        /// </summary>
        private void OnSpeedUp(UpspeedableProcess process)
        {
            CurrentValue++;
        }

        public override void ResolveDependencies(Game game)
        {
            base.ResolveDependencies(game);

            _island = game.Island;
        }
    }
}
