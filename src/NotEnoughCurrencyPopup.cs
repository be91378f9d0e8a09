using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Tells what currency is missing and offers the way to get it: the first store product that
    /// gives at least that much, bought at once, or the IAP shop. Once the offered product is paid,
    /// the popup closes and the one that asked is shown again.
    /// </summary>
    public class NotEnoughCurrencyPopup : StorePopup
    {
        [SerializeField] LocalizedText _missingText = null;
        [SerializeField] LocalizedText _offerText = null;
        [SerializeField] GameObject _offerButton = null;

        SNOTStoreProduct _offer;

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            Currency missing = GetRequest<NotEnoughCurrencyPopupRequest>().Cost;
            _missingText.LocalizedString = Localization.Format(Localization.Key("not_enough_currency"), Localization.Currency(missing));

            _offer = FindOffer(missing);
            _offerButton.SetActive(_offer != null);
            if (_offer != null)
            {
                _offerText.LocalizedString = Localization.Format(Localization.Key("not_enough_currency_offer"),
                    Localization.Currency(_offer.Currencies.GetCurrency(missing.Name)), Localization.Literal(_offer.Price));
            }
        }

        public void OnOfferClicked()
        {
            Purchase(_offer);
        }

        /// <summary>
        /// This popup closes, so the IAP shop opens over the popup that asked.
        /// </summary>
        public void OnShopClicked()
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            OnCloseClicked();
            _game.PopupManager.RequestPopup(new IAPShopPopupRequest());
        }

        protected override bool Offers(SNOTStoreProduct product)
        {
            return product == _offer;
        }

        SNOTStoreProduct FindOffer(Currency missing)
        {
            IAPStore<SNOTStoreProduct> store = _cityIsland.Store;
            for (int i = 0; i < store.ProductCount; i++)
            {
                SNOTStoreProduct product = store.GetProduct(i);
                if (product.Currencies.GetValue(missing.Name) >= missing.Amount)
                    return product;
            }
            return null;
        }
    }
}
