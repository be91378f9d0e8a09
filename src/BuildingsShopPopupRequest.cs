namespace PELNEZA
{
    public class BuildingsShopPopupRequest : PopupRequest
    {
        /// <summary>
        /// The shop's list of the buildings of one category.
        /// </summary>
        public BuildingsShopPopupRequest(ShopCategory category)
            : base(typeof(BuildingsShopPopup), addToHistory: true, addToBlockingQueue: false)
        {
            Category = category;
        }

        public ShopCategory Category { get; private set; }
    }
}
