using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The starter deal while it is offered: what it gives, its bonus and the store's price. Buying
    /// goes to the store; once the store reports the product paid, the deal pays out and the popup
    /// closes. The deal is the store product that gives the deal's currencies.
    /// </summary>
    public class StarterDealsPopup : Popup
    {
        [SerializeField] LocalizedText _currenciesText = null;
        [SerializeField] LocalizedText _bonusText = null;
        [SerializeField] LocalizedText _priceText = null;

        StarterDealsPopupRequest _req;
        StarterDealProperties _deal;
        SNOTStoreProduct _product;

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _req = GetRequest<StarterDealsPopupRequest>();
            _deal = _req.StarterDeals.Deals[0];
            _product = FindProduct(_req.Store, _deal.Currencies);

            _currenciesText.LocalizedString = IAPShopItemView.CurrenciesText(_deal.Currencies);
            _bonusText.LocalizedString = Localization.Percentage(_deal.BonusPercentage);
            _priceText.LocalizedString = Localization.Literal(_product != null ? _product.Price : string.Empty);

            _req.Store.PurchaseFinishedEvent += OnPurchaseFinished;
        }

        public override void Close()
        {
            _req.Store.PurchaseFinishedEvent -= OnPurchaseFinished;
            base.Close();
        }

        public void OnBuyClicked()
        {
            if (_product == null || !_req.StarterDeals.IsOfferAvailable)
                return;

            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            _req.Store.Purchase(_product);
        }

        void OnPurchaseFinished(SNOTStoreProduct product, bool success)
        {
            if (!success || product != _product)
                return;

            _req.StarterDeals.Consume(_deal);
            OnCloseClicked();
        }

        static SNOTStoreProduct FindProduct(IAPStore<SNOTStoreProduct> store, Currencies currencies)
        {
            for (int i = 0; i < store.ProductCount; i++)
            {
                Currencies offered = store.GetProduct(i).Currencies;
                if ((offered - currencies).IsEmpty())
                    return store.GetProduct(i);
            }
            return null;
        }
    }
}
