namespace PELNEZA
{
    /// <summary>
    /// A popup that sells the store's products through the PurchaseHandler. Once the store reports
    /// one that it offers paid (the handler has paid it into the balance), the popup closes; an
    /// unpaid purchase leaves it open.
    /// </summary>
    public abstract class StorePopup : Popup
    {
        protected CityIsland _cityIsland;
        PurchaseHandler _purchaseHandler;

        void OnDestroy()
        {
            if (_purchaseHandler != null)
                _purchaseHandler.PurchaseFinishedEvent -= OnPurchaseFinished;
        }

        public void Init(CityIsland cityIsland, PurchaseHandler purchaseHandler)
        {
            _cityIsland = cityIsland;
            _purchaseHandler = purchaseHandler;
            _purchaseHandler.PurchaseFinishedEvent += OnPurchaseFinished;
        }

        public void Purchase(SNOTStoreProduct product)
        {
            _purchaseHandler.Purchase(product);
        }

        protected abstract bool Offers(SNOTStoreProduct product);

        void OnPurchaseFinished(SNOTStoreProduct product, bool success)
        {
            if (success && IsOpen && Offers(product))
                OnCloseClicked();
        }
    }
}
