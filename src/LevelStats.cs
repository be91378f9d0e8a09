/*
 * Accumulates per-level counts, which both constructors set up (the parameterless one through
 * Clear). Serialize writes them back into the dictionary they were restored from, or into a new
 * one on the first save.
 */
namespace PELNEZA
{
    /// <summary>
    /// Stats of the level being played, sent and cleared when the level changes: the currencies
    /// bought with real money and the expansions unlocked.
    /// </summary>
    public class LevelStats : ICanSerialize
    {
        private const string IAPCurrenciesKey = "IAPCurrencies";
        private const string UnlockedExpansionsKey = "UnlockedExpansions";

        private StorageDictionary _storage;

        public LevelStats()
        {
            Clear();
        }

        public LevelStats(StorageDictionary storage)
        {
            _storage = storage;
            IAPCurrencies = new Currencies(storage.GetStorageDict(IAPCurrenciesKey));
            // A save without this key starts the count at zero.
            UnlockedExpansions = storage.Get<long>(UnlockedExpansionsKey, 0L);
        }

        public Currencies IAPCurrencies { get; private set; }

        public long UnlockedExpansions { get; private set; }

        public void CountIAPCurrencies(Currencies bought)
        {
            // Replaces the total with the result of the Currencies + operator rather than editing
            // the held value.
            IAPCurrencies = IAPCurrencies + bought;
        }

        public void CountUnlockedExpansion()
        {
            UnlockedExpansions++;
        }

        public void Clear()
        {
            IAPCurrencies = new Currencies();
            UnlockedExpansions = 0L;
        }

        public StorageDictionary Serialize()
        {
            // Reusing the restored dictionary keeps any other keys it held alongside the two
            // written here.
            if (_storage == null)
            {
                _storage = new StorageDictionary();
            }

            _storage.Set<Currencies>(IAPCurrenciesKey, IAPCurrencies);
            _storage.Set<long>(UnlockedExpansionsKey, UnlockedExpansions);
            return _storage;
        }
    }
}
