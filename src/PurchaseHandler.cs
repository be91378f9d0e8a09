using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Buys the store's products for the IAP shop and the not-enough-currency popup. It asks the
    /// island's store; a paid answer is paid into the balance through the game's
    /// IAPShopProductConsumer and saved at once, so that a paid purchase is not lost. One purchase
    /// runs at a time.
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
        private SNOTStoreProduct _purchasing;

        public void Init(CityIsland cityIsland)
        {
            _cityIsland = cityIsland;
            _cityIsland.Store.PurchaseFinishedEvent += OnPurchaseFinished;
        }

        private void OnDestroy()
        {
            if (_cityIsland != null)
            {
                _cityIsland.Store.PurchaseFinishedEvent -= OnPurchaseFinished;
                _cityIsland = null;
            }
        }

        /// <summary>
        /// True from Purchase until the store answers.
        /// </summary>
        public bool IsPurchasing
        {
            get { return _purchasing != null; }
        }

        /// <summary>
        /// Asks the store to sell the product; returns false, asking nothing, while another
        /// purchase runs or before Init.
        /// </summary>
        public bool Purchase(SNOTStoreProduct product)
        {
            if (_cityIsland == null || product == null || IsPurchasing)
                return false;

            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            _purchasing = product;
            _cityIsland.Store.Purchase(product);
            return true;
        }

        private void OnPurchaseFinished(SNOTStoreProduct product, bool success)
        {
            _purchasing = null;
            if (success)
            {
                _cityIsland.Game.IAPShopProductConsumer.Consume(product);
                _cityIsland.SaveAll();
            }
            else
            {
                Debug.LogFormat("PurchaseHandler: '{0}' was not bought", product.ProductId);
            }
            FirePurchaseFinishedEvent(product, success);
        }
    }
}
