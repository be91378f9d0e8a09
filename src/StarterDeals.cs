using System.Collections.Generic;

namespace PELNEZA
{
    /// <summary>
    /// The starter deal: offered once all tutorials are done, as an IAP sale lasting the game
    /// properties' starter deal duration, and sold at most once. A bought deal pays, on top of the
    /// store product's currencies, its bonus percentage of them.
    /// </summary>
    public class StarterDeals : ICanSerialize
    {
        private const string OfferStartedKey = "OfferStarted";
        private const string PurchasedKey = "Purchased";

        private StorageDictionary _storage;
        private Properties _props;
        private Balance _balance;
        private GameStats _gameStats;
        private IAPSales _iapSales;

        private bool _offerStarted;
        private bool _purchased;

        public StarterDeals(Properties props, Balance balance, GameStats gameStats, IAPSales iapSales, PopupManager popupManager)
        {
            ResolveDependencies(props, balance, gameStats, iapSales, popupManager);
        }

        /// <summary>
        /// Restores whether the offer started and whether a deal was bought; ResolveDependencies
        /// must follow.
        /// </summary>
        public StarterDeals(StorageDictionary storage)
        {
            _storage = storage;
            _offerStarted = _storage.Get(OfferStartedKey, false);
            _purchased = _storage.Get(PurchasedKey, false);
        }

        public void ResolveDependencies(Properties props, Balance balance, GameStats gameStats, IAPSales iapSales, PopupManager popupManager)
        {
            _props = props;
            _balance = balance;
            _gameStats = gameStats;
            _iapSales = iapSales;
        }

        private bool IsActive { get; set; }

        public List<StarterDealProperties> Deals
        {
            get { return _props.StarterDeals; }
        }

        /// <summary>
        /// True while the offer runs and no deal was bought.
        /// </summary>
        public bool IsOfferAvailable
        {
            get { return IsActive && _offerStarted && !_purchased && _iapSales.IsSaleActive; }
        }

        public void SetActive(bool active)
        {
            IsActive = active;
        }

        /// <summary>
        /// Activates the deals and starts the offer, once per game.
        /// </summary>
        public void OnCompletedAllTutorials()
        {
            SetActive(true);
            if (_offerStarted)
                return;

            _offerStarted = true;
            _iapSales.StartSale(_props.GameProperties.StarterDealsDuration);
        }

        /// <summary>
        /// Pays a bought deal's bonus and ends the offer; the deal's own currencies are paid with
        /// every bought store product (IAPShopProductConsumer).
        /// </summary>
        public void Consume(StarterDealProperties deal)
        {
            Currencies bought = deal.Currencies * deal.BonusPercentage / 100m;
            _balance.EarnCurrencies(bought, this);
            _gameStats.LevelStats.CountIAPCurrencies(bought);

            _purchased = true;
            _iapSales.EndSale();
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
                _storage = new StorageDictionary();

            _storage.Set(OfferStartedKey, _offerStarted);
            _storage.Set(PurchasedKey, _purchased);
            return _storage;
        }
    }
}
