namespace PELNEZA
{
    public class BuildConfirmPopupRequest : PopupRequest
    {
        /// <summary>
        /// Places a new building of the given properties. Like road building, it stays open through
        /// CloseAllOpenPopups, so a popup that requests it may close everything else right after.
        /// </summary>
        public BuildConfirmPopupRequest(BuildingProperties buildingProps)
            : base(typeof(BuildConfirmPopup), addToHistory: true, addToBlockingQueue: false, ignoreClosePopup: true, ignoreRegions: HUDRegion.All, resetPopupCameFromButtonFlag: true)
        {
            BuildingProps = buildingProps;
        }

        /// <summary>
        /// Moves a building that is already placed.
        /// </summary>
        public BuildConfirmPopupRequest(Building building)
            : this(building.Props)
        {
            Building = building;
        }

        public BuildingProperties BuildingProps { get; private set; }

        /// <summary>
        /// The building to move; null when a new one is placed.
        /// </summary>
        public Building Building { get; private set; }
    }
}
