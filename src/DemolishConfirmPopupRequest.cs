namespace PELNEZA
{
    public class DemolishConfirmPopupRequest : PopupRequest
    {
        /// <summary>
        /// Demolition mode: the island stays in reach and the HUD is hidden while the player marks
        /// what to demolish.
        /// </summary>
        public DemolishConfirmPopupRequest()
            : base(typeof(DemolishConfirmPopup), addToHistory: true, addToBlockingQueue: false, ignoreClosePopup: true, ignoreRegions: HUDRegion.All, resetPopupCameFromButtonFlag: true)
        {
        }
    }
}
