namespace PELNEZA
{
    public class PreviewBuildingInfoPopupRequest : PopupRequest
    {
        /// <summary>
        /// buyWithGold: the building is offered for its gold cost (its cash limit is reached).
        /// </summary>
        public PreviewBuildingInfoPopupRequest(BuildingProperties buildingProps, bool buyWithGold)
            : base(typeof(PreviewBuildingInfoPopup), addToHistory: true, addToBlockingQueue: false)
        {
            BuildingProps = buildingProps;
            BuyWithGold = buyWithGold;
        }

        public BuildingProperties BuildingProps { get; private set; }

        public bool BuyWithGold { get; private set; }
    }
}
