/*
 * Fills the IAP shop with one item per store product each time it opens, and destroys those items
 * when it closes. Each item shows what its product gives and its store price, and its buy button
 * passes the product back to the popup's Purchase. Offers answers true for every product.
 */
using System.Collections.Generic;
using PELNEZA.Extensions;
using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// One product of the IAP shop: what it gives and the store's price.
    /// </summary>
    public class IAPShopItemView : MonoBehaviour
    {
        [SerializeField] LocalizedText _currenciesText = null;
        [SerializeField] LocalizedText _priceText = null;

        IAPShopPopup _popup;
        SNOTStoreProduct _product;

        public void Init(IAPShopPopup popup, SNOTStoreProduct product)
        {
            _popup = popup;
            _product = product;
            name = product.ProductId;

            _currenciesText.LocalizedString = CurrenciesText(product.Currencies);
            _priceText.LocalizedString = Localization.Literal(product.Price);
        }

        public void OnBuyClicked()
        {
            _popup.Purchase(_product);
        }

        /// <summary>
        /// What a product gives: its currencies, separated by commas.
        /// </summary>
        public static ILocalizedString CurrenciesText(Currencies currencies)
        {
            // The parts alternate between currencies and ", " literals; with no keys the array
            // passed to Concat is empty.
            var parts = new List<ILocalizedString>();
            for (int i = 0; i < currencies.KeyCount; i++)
            {
                // A separator goes before every currency except the first, so two currencies read
                // "A, B".
                if (i > 0)
                    parts.Add(Localization.Literal(", "));
                parts.Add(Localization.Currency(currencies.GetCurrency(i)));
            }
            return Localization.Concat(parts.ToArray());
        }
    }

    /// <summary>
    /// The store's products, each with a buy button; the shop closes once a bought one is paid.
    /// </summary>
    public class IAPShopPopup : StorePopup
    {
        [SerializeField] IAPShopItemView _itemPrefab = null;
        [SerializeField] Transform _itemsParent = null;

        List<IAPShopItemView> _items = new List<IAPShopItemView>();

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            IAPStore<SNOTStoreProduct> store = _cityIsland.Store;
            // Products are added in the store's index order, and _items keeps each view so that
            // Close can destroy them.
            for (int i = 0; i < store.ProductCount; i++)
            {
                IAPShopItemView item = _itemPrefab.InstantiatePrefab(_itemsParent);
                item.Init(this, store.GetProduct(i));
                _items.Add(item);
            }
        }

        public override void Close()
        {
            // The item views are destroyed before the base popup closes.
            DestroyItems(_items);
            base.Close();
        }

        protected override bool Offers(SNOTStoreProduct product)
        {
            return true;
        }
    }
}
