using PELNEZA.Ads;

namespace PELNEZA
{
    /// <summary>
    /// Full-screen ads shown between moments of play: inactive until all tutorials are done, not
    /// before the player has played the balance's minimum time, and not again until its cooldown
    /// (in seconds played) has passed.
    /// </summary>
    public class InterstitialAds : PlacementAds, ICanSerialize
    {
        private const string InterstitialPlacement = "interstitial";
        private const string LastShownSecondsPlayedKey = "LastShownSecondsPlayed";

        private StorageDictionary _storage;
        private InterstitialAdsProperties _interstitialAdsProperties;
        private SecondsPlayedCounter _secondsPlayedCounter;

        // Seconds played when the last interstitial was shown; -1 for never.
        private long _lastShownSecondsPlayed = -1;

        public InterstitialAds(GameProperties gameProperties, InterstitialAdsProperties interstitialAdsProperties, GameStats gameStats, SecondsPlayedCounter secondsPlayedCounter)
            : base(InterstitialPlacement)
        {
            ResolveDependencies(gameProperties, interstitialAdsProperties, gameStats, secondsPlayedCounter);
        }

        /// <summary>
        /// Restores when the last interstitial was shown; ResolveDependencies must follow.
        /// </summary>
        public InterstitialAds(StorageDictionary storage)
            : base(InterstitialPlacement)
        {
            _storage = storage;
            _lastShownSecondsPlayed = _storage.Get(LastShownSecondsPlayedKey, -1L);
        }

        public void ResolveDependencies(GameProperties gameProperties, InterstitialAdsProperties interstitialAdsProperties, GameStats gameStats, SecondsPlayedCounter secondsPlayedCounter)
        {
            _interstitialAdsProperties = interstitialAdsProperties;
            _secondsPlayedCounter = secondsPlayedCounter;
            CreateProviders(gameProperties.InterstitialAdProviderSequence);
        }

        /// <summary>
        /// Seconds played since the last interstitial; long.MaxValue if none was shown.
        /// </summary>
        private long SecondsSinceLastInterstitial
        {
            get { return _lastShownSecondsPlayed < 0 ? long.MaxValue : _secondsPlayedCounter.SecondsPlayed - _lastShownSecondsPlayed; }
        }

        private bool CanShowInterstitial
        {
            get
            {
                return IsActive
                    && _secondsPlayedCounter.SecondsPlayed >= _interstitialAdsProperties.MinimumSecondsPlayed
                    && SecondsSinceLastInterstitial >= _interstitialAdsProperties.CooldownSeconds
                    && AvailableProvider != null;
            }
        }

        /// <summary>
        /// Shows an interstitial when the rules allow one and an ad is available.
        /// </summary>
        public void TryShowInterstitial()
        {
            if (!CanShowInterstitial)
                return;

            _lastShownSecondsPlayed = _secondsPlayedCounter.SecondsPlayed;
            AvailableProvider.Show(true, (completed) => CacheWhileKept());
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
                _storage = new StorageDictionary();

            _storage.Set(LastShownSecondsPlayedKey, _lastShownSecondsPlayed);
            return _storage;
        }
    }
}
