using System;

namespace PELNEZA
{
    /// <summary>
    /// The player's currencies: cash, gold, XP and building materials. Spending takes a cost only
    /// when it is covered in full and changes nothing otherwise; with purchaseMissingCurrencies the
    /// building materials that are short are bought with gold at their purchase cost. Spent cash
    /// and gold are counted in GameStats under the transaction's drain. XP earned goes on to
    /// XPLevel.
    /// </summary>
    public class Balance : ICanSerialize
    {
        public delegate void BalanceChangedEventHandler(Currencies oldBalance, Currencies newBalance, object earnSource);

        public event BalanceChangedEventHandler BalanceChangedEvent;

        private void FireBalanceChangedEvent(Currencies oldBalance, Currencies newBalance, object earnSource)
        {
            if (BalanceChangedEvent != null)
            {
                BalanceChangedEvent(oldBalance, newBalance, earnSource);
            }
        }

        private const string CurrenciesKey = "Currencies";
        private const string LevelKey = "Level";

        private StorageDictionary _storage;
        private Properties _props;
        private GameStats _gameStats;
        private Currencies _currencies;

        /// <summary>
        /// A new game's balance: the start currencies of the game properties.
        /// </summary>
        public Balance(Properties props, GameStats gameStats)
        {
            _props = props;
            _gameStats = gameStats;
            _currencies = props.GameProperties.StartCurrencies ?? new Currencies();
            XPLevel = new XPLevel(props.GameProperties, GetValue(CurrencyType.XP));
        }

        /// <summary>
        /// Properties and stats stay unset until ResolveDependencies.
        /// </summary>
        public Balance(StorageDictionary storage)
        {
            _storage = storage;
            _currencies = new Currencies(storage.GetStorageDict(CurrenciesKey));
            XPLevel = new XPLevel(GetValue(CurrencyType.XP), storage.Get<long>(LevelKey, 1L));
        }

        public XPLevel XPLevel { get; private set; }

        public long GetValue(string name)
        {
            return _currencies.GetValue(name);
        }

        public long GetValue(CurrencyType type)
        {
            return _currencies.GetValue(type);
        }

        public bool CanSpendCurrencies(Currency cost, bool purchaseMissingCurrencies = false)
        {
            return CanSpendCurrencies(new Currencies(cost), purchaseMissingCurrencies);
        }

        public bool CanSpendCurrencies(Currencies cost, bool purchaseMissingCurrencies = false)
        {
            Currencies payment = GetPayment(cost, purchaseMissingCurrencies);
            return payment != null && Shortfall(payment).IsEmpty();
        }

        public bool SpendCurrencies(Currency cost, bool purchaseMissingCurrencies, TransactionTracking tracking)
        {
            return SpendCurrencies(new Currencies(cost), purchaseMissingCurrencies, tracking);
        }

        /// <summary>
        /// Takes the cost, or with purchaseMissingCurrencies the held part of it and gold for the
        /// building materials that are short. Returns false and changes nothing when that is not
        /// covered.
        /// </summary>
        public bool SpendCurrencies(Currencies cost, bool purchaseMissingCurrencies, TransactionTracking tracking)
        {
            if (!CanSpendCurrencies(cost, purchaseMissingCurrencies))
            {
                return false;
            }

            Currencies payment = GetPayment(cost, purchaseMissingCurrencies);
            ChangeCurrencies(_currencies - payment, null);
            _gameStats.CountSpentCurrencies(payment, tracking.Drain);
            return true;
        }

        public bool EarnCurrencies(Currency earned, object earnSource)
        {
            return EarnCurrencies(new Currencies(earned), earnSource);
        }

        /// <summary>
        /// Adds the currencies; a negative amount is refused, and nothing changes. The source is
        /// handed on to the balance's listeners.
        /// </summary>
        public bool EarnCurrencies(Currencies earned, object earnSource)
        {
            for (int i = 0; i < earned.KeyCount; i++)
            {
                if (earned.GetCurrency(i).Amount < 0)
                {
                    return false;
                }
            }

            ChangeCurrencies(_currencies + earned, earnSource);
            return true;
        }

        /// <summary>
        /// The part of the currency that is not held; empty when all of it is.
        /// </summary>
        public Currency MissingCurrency(Currency currency)
        {
            return new Currency(currency, Math.Max(0L, currency.Amount - GetValue(currency.Name)));
        }

        /// <summary>
        /// The part of the cost that is not held, by currency. With purchaseMissingCurrencies, the
        /// part of the payment that is not held once missing building materials are bought with
        /// gold; a cost whose missing part cannot be bought is returned short as without it.
        /// </summary>
        public Currencies MissingCurrencies(Currencies cost, bool purchaseMissingCurrencies)
        {
            Currencies payment = GetPayment(cost, purchaseMissingCurrencies);
            return Shortfall(payment ?? cost);
        }

        /// <summary>
        /// The gold that buys the given amount of a building material, at the purchase cost of its
        /// currency properties. Example: 3 units at 2 gold each cost 6 gold.
        /// </summary>
        public Currencies CalculatePurchaseCost(Currency currency)
        {
            BaseCurrencyProperties currencyProps = _props.GetProperties<BaseCurrencyProperties>(currency.Name);
            return new Currencies(currencyProps.PurchaseCost * currency.Amount);
        }

        public void ResolveDependencies(Properties props, GameStats gameStats)
        {
            _props = props;
            _gameStats = gameStats;
            XPLevel.ResolveDependencies(props.GameProperties);
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
            {
                _storage = new StorageDictionary();
            }

            _storage.Set<Currencies>(CurrenciesKey, _currencies);
            _storage.Set<long>(LevelKey, XPLevel.Level);
            return _storage;
        }

        /// <summary>
        /// What is taken for the cost: the cost itself, or with purchaseMissingCurrencies its held
        /// part plus the gold for what is short. Null when something short cannot be bought: cash,
        /// gold and XP are not for sale.
        /// </summary>
        private Currencies GetPayment(Currencies cost, bool purchaseMissingCurrencies)
        {
            if (!purchaseMissingCurrencies)
            {
                return cost;
            }

            Currencies missing = Shortfall(cost);
            Currencies payment = cost - missing;
            for (int i = 0; i < missing.KeyCount; i++)
            {
                Currency missingCurrency = missing.GetCurrency(i);
                if (missingCurrency.IsEmpty())
                {
                    continue;
                }
                if (IsCurrencyType(missingCurrency.Name))
                {
                    return null;
                }
                payment = payment + CalculatePurchaseCost(missingCurrency);
            }
            return payment;
        }

        /// <summary>
        /// For each currency of the cost, how much more than held it asks; zero when held.
        /// </summary>
        private Currencies Shortfall(Currencies cost)
        {
            var shortfall = new Currencies();
            for (int i = 0; i < cost.KeyCount; i++)
            {
                Currency missing = MissingCurrency(cost.GetCurrency(i));
                shortfall = shortfall + new Currencies(missing);
            }
            return shortfall;
        }

        private static bool IsCurrencyType(string name)
        {
            foreach (CurrencyType type in Enum.GetValues(typeof(CurrencyType)))
            {
                if (type.GetName() == name)
                {
                    return true;
                }
            }
            return false;
        }

        private void ChangeCurrencies(Currencies newBalance, object earnSource)
        {
            Currencies oldBalance = _currencies;
            _currencies = newBalance;
            FireBalanceChangedEvent(oldBalance, newBalance, earnSource);
            if (newBalance.HasChanged(oldBalance, CurrencyType.XP.GetName()))
            {
                XPLevel.SetXP(GetValue(CurrencyType.XP));
            }
        }
    }
}
