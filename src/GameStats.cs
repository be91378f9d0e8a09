/*
 * Keeps lifetime counters in one StorageDictionary. The two spend arrays are indexed by Drain
 * value and saved as nested dictionaries keyed by drain name, while the building, video, time and
 * session counts are plain long entries. A loaded instance keeps the dictionary it came from and
 * writes into it again on Serialize, so entries under other keys stay in place; a new instance
 * creates its dictionary on the first save. LevelStats is nested under its own key. The counters
 * have private setters and change only through the Count and Add methods.
 */
using System;

namespace PELNEZA
{
    /// <summary>
    /// What the player has done over the whole game, for analytics: cash (coins) and gold
    /// (diamonds) spent per drain, buildings bought by kind, videos watched, time played and
    /// sessions; and the stats of the current level. Counting bought buildings is in
    /// GameStatsBuildings.cs, built with Building.
    /// </summary>
    public partial class GameStats : ICanSerialize
    {
        /// <summary>
        /// What a spend went to. GetDrainKey gives the name the analytics use.
        /// </summary>
        public enum Drain
        {
            None,
            BuyBuilding,
            BuyExpansion,
            SpeedupConstruction,
            SpeedupDemolish,
            SpeedupUpgrade,
            MissingGoodsConstruction,
        }

        private const string SpentCoinsKey = "SpentCoins";
        private const string SpentDiamondsKey = "SpentDiamonds";
        private const string BoughtCommercialBuildingsKey = "BoughtCommercialBuildings";
        private const string BoughtCommunityBuildingsKey = "BoughtCommunityBuildings";
        private const string BoughtResidentialBuildingsKey = "BoughtResidentialBuildings";
        private const string VideosWatchedKey = "VideosWatched";
        private const string SecondsPlayedKey = "SecondsPlayed";
        private const string SessionsKey = "Sessions";
        private const string LevelStatsKey = "LevelStats";

        /// <summary>
        /// DrainCount sizes both spend arrays. Indexing them by (int)drain works because the Drain
        /// values use the default numbering 0, 1, 2 and so on without gaps. Adding a member
        /// therefore grows the arrays and adds its saved key together.
        /// </summary>
        private static readonly int DrainCount = Enum.GetValues(typeof(Drain)).Length;

        private StorageDictionary _storage;
        /// <summary>
        /// Index i holds the cash spent under the Drain whose value is i; index 0 is None.
        /// </summary>
        private long[] _spentCoins = new long[DrainCount];
        private long[] _spentDiamonds = new long[DrainCount];

        public GameStats()
        {
            LevelStats = new LevelStats();
        }

        public GameStats(StorageDictionary storage)
        {
            _storage = storage;
            StorageDictionary spentCoins = storage.GetStorageDict(SpentCoinsKey);
            StorageDictionary spentDiamonds = storage.GetStorageDict(SpentDiamondsKey);
            foreach (Drain drain in Enum.GetValues(typeof(Drain)))
            {
                // A saved dictionary that lacks a drain's key loads that drain as 0.
                _spentCoins[(int)drain] = spentCoins.Get<long>(GetDrainKey(drain), 0L);
                _spentDiamonds[(int)drain] = spentDiamonds.Get<long>(GetDrainKey(drain), 0L);
            }
            BoughtCommercialBuildings = storage.Get<long>(BoughtCommercialBuildingsKey, 0L);
            BoughtCommunityBuildings = storage.Get<long>(BoughtCommunityBuildingsKey, 0L);
            BoughtResidentialBuildings = storage.Get<long>(BoughtResidentialBuildingsKey, 0L);
            VideosWatched = storage.Get<long>(VideosWatchedKey, 0L);
            SecondsPlayed = storage.Get<long>(SecondsPlayedKey, 0L);
            Sessions = storage.Get<long>(SessionsKey, 0L);
            // LevelStats loads from its own nested dictionary, the same one Serialize writes it
            // under.
            LevelStats = new LevelStats(storage.GetStorageDict(LevelStatsKey));
        }

        public LevelStats LevelStats { get; private set; }

        public long BoughtCommercialBuildings { get; private set; }

        public long BoughtCommunityBuildings { get; private set; }

        public long BoughtResidentialBuildings { get; private set; }

        public long VideosWatched { get; private set; }

        public long SecondsPlayed { get; private set; }

        public long MinutesPlayed
        {
            // Integer division drops the remainder: 119 seconds give 1 minute.
            get { return SecondsPlayed / 60; }
        }

        public long Sessions { get; private set; }

        public long TotalSpentCoins
        {
            // The total covers every drain, None included.
            get { return Sum(_spentCoins); }
        }

        public long TotalSpentDiamonds
        {
            get { return Sum(_spentDiamonds); }
        }

        /// <summary>
        /// The drain's name, e.g. "BuyExpansion".
        /// </summary>
        public static string GetDrainKey(Drain drain)
        {
            return drain.ToString();
        }

        public long GetSpentCoins(Drain drain)
        {
            // A Drain cast from an integer outside the enum's range throws
            // IndexOutOfRangeException here.
            return _spentCoins[(int)drain];
        }

        public long GetSpentDiamonds(Drain drain)
        {
            return _spentDiamonds[(int)drain];
        }

        /// <summary>
        /// Counts the cash and gold of a spend under its drain; other currencies are not counted.
        /// </summary>
        public void CountSpentCurrencies(Currencies spent, Drain drain)
        {
            // Example: spending 100 cash and 5 gold on BuyExpansion adds 100 at index 2 of
            // _spentCoins and 5 at index 2 of _spentDiamonds.
            _spentCoins[(int)drain] += spent.GetValue(CurrencyType.Cash);
            _spentDiamonds[(int)drain] += spent.GetValue(CurrencyType.Gold);
        }

        public void CountVideoWatched()
        {
            VideosWatched++;
        }

        public void CountSession()
        {
            Sessions++;
        }

        public void AddSecondsPlayed(long seconds)
        {
            // SecondsPlayed is the one stored time value; MinutesPlayed is derived from it.
            SecondsPlayed += seconds;
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
            {
                _storage = new StorageDictionary();
            }

            // Fresh nested dictionaries are built on each save, so the spend entries are replaced
            // whole rather than merged with the old ones.
            StorageDictionary spentCoins = new StorageDictionary();
            StorageDictionary spentDiamonds = new StorageDictionary();
            foreach (Drain drain in Enum.GetValues(typeof(Drain)))
            {
                spentCoins.Set<long>(GetDrainKey(drain), _spentCoins[(int)drain]);
                spentDiamonds.Set<long>(GetDrainKey(drain), _spentDiamonds[(int)drain]);
            }
            _storage.Set(SpentCoinsKey, spentCoins);
            _storage.Set(SpentDiamondsKey, spentDiamonds);
            _storage.Set<long>(BoughtCommercialBuildingsKey, BoughtCommercialBuildings);
            _storage.Set<long>(BoughtCommunityBuildingsKey, BoughtCommunityBuildings);
            _storage.Set<long>(BoughtResidentialBuildingsKey, BoughtResidentialBuildings);
            _storage.Set<long>(VideosWatchedKey, VideosWatched);
            _storage.Set<long>(SecondsPlayedKey, SecondsPlayed);
            _storage.Set<long>(SessionsKey, Sessions);
            // LevelStats goes under the same key the loading constructor reads it from.
            _storage.Set<LevelStats>(LevelStatsKey, LevelStats);
            return _storage;
        }

        /// <summary>
        /// A plain running total over the array's DrainCount entries.
        /// </summary>
        private static long Sum(long[] values)
        {
            long sum = 0L;
            for (int i = 0; i < values.Length; i++)
            {
                sum += values[i];
            }
            return sum;
        }
    }
}
