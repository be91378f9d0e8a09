using System.Collections.Generic;
using PELNEZA.Ads;

namespace PELNEZA
{
    /// <summary>
    /// Full-screen ads shown between moments of play: inactive until all tutorials are done, not
    /// before the player has played the balance's minimum time, and not again until its cooldown
    /// (in seconds played) has passed.
    /// </summary>
    public class InterstitialAds : ICanSerialize
    {
        private const string InterstitialPlacement = "interstitial";
        private const string LastShownSecondsPlayedKey = "LastShownSecondsPlayed";

        private StorageDictionary _storage;
        private InterstitialAdsProperties _interstitialAdsProperties;
        private SecondsPlayedCounter _secondsPlayedCounter;
        private List<AdProvider> _providers = new List<AdProvider>();
        private bool _caching;

        // Seconds played when the last interstitial was shown; -1 for never.
        private long _lastShownSecondsPlayed = -1;

        public InterstitialAds(GameProperties gameProperties, InterstitialAdsProperties interstitialAdsProperties, GameStats gameStats, SecondsPlayedCounter secondsPlayedCounter)
        {
            ResolveDependencies(gameProperties, interstitialAdsProperties, gameStats, secondsPlayedCounter);
        }

        /// <summary>
        /// Restores when the last interstitial was shown; ResolveDependencies must follow.
        /// </summary>
        public InterstitialAds(StorageDictionary storage)
        {
            _storage = storage;
            _lastShownSecondsPlayed = _storage.Get(LastShownSecondsPlayedKey, -1L);
        }

        public void ResolveDependencies(GameProperties gameProperties, InterstitialAdsProperties interstitialAdsProperties, GameStats gameStats, SecondsPlayedCounter secondsPlayedCounter)
        {
            _interstitialAdsProperties = interstitialAdsProperties;
            _secondsPlayedCounter = secondsPlayedCounter;
            _providers = AdProvider.Create(gameProperties.InterstitialAdProviderSequence, InterstitialPlacement);
        }

        public bool IsActive { get; private set; }

        public void SetActive(bool active)
        {
            IsActive = active;
            if (IsActive && _caching)
                Cache();
        }

        /// <summary>
        /// From now on ads are kept loaded while interstitials are active.
        /// </summary>
        public void StartCaching()
        {
            _caching = true;
            if (IsActive)
                Cache();
        }

        /// <summary>
        /// Seconds played since the last interstitial; long.MaxValue if none was shown.
        /// </summary>
        public long SecondsSinceLastInterstitial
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
                    && _providers.Exists(p => p.IsAdAvailable);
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
            _providers.Find(p => p.IsAdAvailable).Show(true, (completed) =>
            {
                if (_caching)
                    Cache();
            });
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
                _storage = new StorageDictionary();

            _storage.Set(LastShownSecondsPlayedKey, _lastShownSecondsPlayed);
            return _storage;
        }

        private void Cache()
        {
            AdProvider.Cache(_providers);
        }
    }
}
