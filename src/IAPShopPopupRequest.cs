namespace PELNEZA
{
    public class IAPShopPopupRequest : PopupRequest
    {
        /// <summary>
        /// The store's products, over the popup that asked; that one is shown again when the shop
        /// closes.
        /// </summary>
        public IAPShopPopupRequest()
            : base(typeof(IAPShopPopup), addToHistory: true, addToBlockingQueue: false)
        {
        }
    }
}
