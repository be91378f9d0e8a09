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

        public SNOTStoreProduct Product { get; private set; }

        public void Init(IAPShopPopup popup, SNOTStoreProduct product)
        {
            _popup = popup;
            Product = product;
            name = product.ProductId;

            var parts = new List<ILocalizedString>();
            for (int i = 0; i < product.Currencies.KeyCount; i++)
            {
                if (i > 0)
                    parts.Add(Localization.Literal(", "));
                parts.Add(Localization.Currency(product.Currencies.GetCurrency(i)));
            }
            _currenciesText.LocalizedString = Localization.Concat(parts.ToArray());
            _priceText.LocalizedString = Localization.Literal(product.Price);
        }

        public void OnBuyClicked()
        {
            _popup.OnBuyClicked(Product);
        }
    }

    /// <summary>
    /// The store's products. Buying one goes through the PurchaseHandler; once the store reports
    /// it paid (the handler has paid it into the balance), the shop closes. An unpaid purchase
    /// leaves the shop open.
    /// </summary>
    public class IAPShopPopup : Popup
    {
        [SerializeField] IAPShopItemView _itemPrefab = null;
        [SerializeField] Transform _itemsParent = null;

        CityIsland _cityIsland;
        PurchaseHandler _purchaseHandler;
        List<IAPShopItemView> _items = new List<IAPShopItemView>();

        void Awake()
        {
            _itemPrefab.gameObject.SetActive(false);
        }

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

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            IAPStore<SNOTStoreProduct> store = _cityIsland.Store;
            for (int i = 0; i < store.ProductCount; i++)
            {
                IAPShopItemView item = _itemPrefab.InstantiatePrefab(_itemsParent);
                item.gameObject.SetActive(true);
                item.Init(this, store.GetProduct(i));
                _items.Add(item);
            }
        }

        public override void Close()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                Destroy(_items[i].gameObject);
            }
            _items.Clear();

            base.Close();
        }

        public void OnBuyClicked(SNOTStoreProduct product)
        {
            if (IsOpen)
                _purchaseHandler.Purchase(product);
        }

        void OnPurchaseFinished(SNOTStoreProduct product, bool success)
        {
            if (success && IsOpen)
                OnCloseClicked();
        }
    }
}
