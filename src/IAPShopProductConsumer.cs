namespace PELNEZA
{
    /// <summary>
    /// Pays a bought product of the IAP shop into the balance and counts what was bought in the
    /// level's stats.
    /// </summary>
    public class IAPShopProductConsumer
    {
        private Balance _balance;
        private GameStats _gameStats;

        public IAPShopProductConsumer(Balance balance, GameStats gameStats)
        {
            _balance = balance;
            _gameStats = gameStats;
        }

        public void Consume(SNOTStoreProduct product)
        {
            _balance.EarnCurrencies(product.Currencies, this);
            _gameStats.LevelStats.CountIAPCurrencies(product.Currencies);
        }
    }
}
