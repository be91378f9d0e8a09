/*
 * Opens the BuildingMaterialsPopup for a construction site whose materials a tap found short. It
 * is kept in history and not queued.
 */
namespace PELNEZA
{
    public class BuildingMaterialsPopupRequest : PopupRequest
    {
        public BuildingMaterialsPopupRequest(ConstructionSite construction)
            : base(typeof(BuildingMaterialsPopup), addToHistory: true, addToBlockingQueue: false)
        {
            Construction = construction;
        }

        public ConstructionSite Construction { get; private set; }
    }
}
