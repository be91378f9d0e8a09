// Stand-in for the app store's billing (not on this machine): it offers a fixed list of products, and
// every purchase is answered unpaid. Only CompletePurchase, which no game code calls (a test's own call),
// makes a purchase succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    public class IAPStore<T> where T : SNOTStoreProduct
    {
        private static readonly Dictionary<string, object>[] Catalogue =
        {
            new Dictionary<string, object> { { "productId", "cash_pack" }, { "price", "0.99 USD" }, { "currencies", "5000cash" } },
            new Dictionary<string, object> { { "productId", "gold_pack" }, { "price", "1.99 USD" }, { "currencies", "50gold" } },
            new Dictionary<string, object> { { "productId", "starter_deal" }, { "price", "2.99 USD" }, { "currencies", "5000cash,50gold" } },
        };

        private readonly User _user;
        private readonly Func<Dictionary<string, string>> _collectGameStats;
        private readonly List<T> _products = new List<T>();

        public delegate void PurchaseFinishedEventHandler(T product, bool success);

        /// <summary>The store's answer to Purchase: success tells whether the product was paid.</summary>
        public event PurchaseFinishedEventHandler PurchaseFinishedEvent;

        private void FirePurchaseFinishedEvent(T product, bool success)
        {
            if (PurchaseFinishedEvent != null)
                PurchaseFinishedEvent(product, success);
        }

        /// <summary>
        /// collectGameStats gives the game's stats sent with each purchase; productFactory builds a
        /// product from the store's properties of it.
        /// </summary>
        public IAPStore(User user, Func<Dictionary<string, string>> collectGameStats, Func<Dictionary<string, object>, T> productFactory)
        {
            _user = user;
            _collectGameStats = collectGameStats;
            for (int i = 0; i < Catalogue.Length; i++)
            {
                _products.Add(productFactory(Catalogue[i]));
            }
        }

        public int ProductCount
        {
            get { return _products.Count; }
        }

        public T GetProduct(int index)
        {
            return _products[index];
        }

        /// <summary>
        /// Asks the store to sell the product; here the answer is always unpaid.
        /// </summary>
        public void Purchase(T product)
        {
            Dictionary<string, string> stats = _collectGameStats();
            Debug.LogWarningFormat("IAPStore: purchase of '{0}' by {1} ({2} stats) not paid: no store on this machine", product.ProductId, _user.Key, stats.Count);
            FirePurchaseFinishedEvent(product, false);
        }

        /// <summary>
        /// Makes a purchase of the product succeed, as a paid store answer would. No game code calls
        /// it; it stands for the store's side in a test.
        /// </summary>
        public void CompletePurchase(T product)
        {
            FirePurchaseFinishedEvent(product, true);
        }
    }
}
