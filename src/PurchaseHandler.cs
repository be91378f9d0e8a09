using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Buys the store's products for the IAP shop and the not-enough-currency popup. It asks the
    /// island's store; a paid answer is paid into the balance through the game's
    /// IAPShopProductConsumer and saved at once, so that a paid purchase is not lost. It offers the
    /// starter deal while its sale runs.
    /// </summary>
    public class PurchaseHandler : MonoBehaviour
    {
        public delegate void PurchaseFinishedEventHandler(SNOTStoreProduct product, bool success);

        /// <summary>
        /// The store's answer to Purchase, after a paid product has been paid into the balance.
        /// </summary>
        public event PurchaseFinishedEventHandler PurchaseFinishedEvent;

        private void FirePurchaseFinishedEvent(SNOTStoreProduct product, bool success)
        {
            if (PurchaseFinishedEvent != null)
                PurchaseFinishedEvent(product, success);
        }

        private CityIsland _cityIsland;

        public void Init(CityIsland cityIsland)
        {
            _cityIsland = cityIsland;
            _cityIsland.Store.PurchaseFinishedEvent += OnPurchaseFinished;
            _cityIsland.Game.IAPSales.SaleChangedEvent += OnSaleChanged;
            OnSaleChanged(_cityIsland.Game.IAPSales);
        }

        private void OnDestroy()
        {
            if (_cityIsland != null)
            {
                _cityIsland.Store.PurchaseFinishedEvent -= OnPurchaseFinished;
                _cityIsland.Game.IAPSales.SaleChangedEvent -= OnSaleChanged;
                _cityIsland = null;
            }
        }

        public void Purchase(SNOTStoreProduct product)
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            _cityIsland.Store.Purchase(product);
        }

        private void OnPurchaseFinished(SNOTStoreProduct product, bool success)
        {
            if (success)
            {
                _cityIsland.Game.IAPShopProductConsumer.Consume(product);
                _cityIsland.SaveAll();
            }
            FirePurchaseFinishedEvent(product, success);
        }

        /// <summary>
        /// The starter deal is offered when its sale starts and at each start of the game scene
        /// while it runs.
        /// </summary>
        private void OnSaleChanged(IAPSales sales)
        {
            if (_cityIsland.Game.StarterDeals.IsOfferAvailable)
                _cityIsland.Game.PopupManager.RequestPopup(new StarterDealsPopupRequest(_cityIsland.Store, _cityIsland.Game.StarterDeals));
        }
    }
}
