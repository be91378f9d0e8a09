using System;
using System.Globalization;
using PELNEZA.Ads;

namespace PELNEZA
{
    /// <summary>
    /// Rewarded video ads: inactive until all tutorials are done, cached through the providers that
    /// the game properties list, and limited to a number of videos per day (a limit of 0 sets none).
    /// What a watched video pays is up to the caller of ShowVideo.
    /// </summary>
    public class VideoAds : PlacementAds, ICanSerialize
    {
        private const string VideoPlacement = "video";
        private const string WatchDayKey = "WatchDay";
        private const string WatchedOnDayKey = "WatchedOnDay";

        private StorageDictionary _storage;
        private GameProperties _gameProperties;
        private Settings _settings;
        private GameStats _gameStats;

        // The UTC day (yyyy-MM-dd) that _watchedOnDay counts.
        private string _watchDay = string.Empty;
        private int _watchedOnDay;

        public VideoAds(GameProperties gameProperties, Settings settings, GameStats gameStats, SessionRestarter sessionRestarter)
            : base(VideoPlacement)
        {
            ResolveDependencies(gameProperties, settings, gameStats, sessionRestarter);
        }

        /// <summary>
        /// Restores the count of videos watched today; ResolveDependencies must follow.
        /// </summary>
        public VideoAds(StorageDictionary storage)
            : base(VideoPlacement)
        {
            _storage = storage;
            _watchDay = _storage.Get(WatchDayKey, string.Empty);
            _watchedOnDay = _storage.Get(WatchedOnDayKey, 0);
        }

        public void ResolveDependencies(GameProperties gameProperties, Settings settings, GameStats gameStats, SessionRestarter sessionRestarter)
        {
            _gameProperties = gameProperties;
            _settings = settings;
            _gameStats = gameStats;

            CreateProviders(_gameProperties.VideoAdProviderSequence);

            // A new session asks the networks for fresh ads.
            sessionRestarter.SessionRestartEvent += OnSessionRestart;
        }

        public bool IsVideoAvailable
        {
            get { return IsActive && !DailyLimitReached && AvailableProvider != null; }
        }

        /// <summary>
        /// Plays a video of the first provider that has one; call it while IsVideoAvailable.
        /// onFinished gets true when the video was watched to the end; only then is it counted.
        /// </summary>
        public void ShowVideo(Action<bool> onFinished)
        {
            AvailableProvider.Show(_settings.SFXOn, (completed) =>
            {
                if (completed)
                {
                    CountWatched();
                }
                onFinished(completed);
                CacheWhileKept();
            });
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
                _storage = new StorageDictionary();

            _storage.Set(WatchDayKey, _watchDay);
            _storage.Set(WatchedOnDayKey, _watchedOnDay);
            return _storage;
        }

        private bool DailyLimitReached
        {
            get { return _gameProperties.VideoAdDailyWatchLimit > 0 && WatchedToday >= _gameProperties.VideoAdDailyWatchLimit; }
        }

        private int WatchedToday
        {
            get { return _watchDay == Today ? _watchedOnDay : 0; }
        }

        private static string Today
        {
            get { return DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
        }

        private void CountWatched()
        {
            if (_watchDay != Today)
            {
                _watchDay = Today;
                _watchedOnDay = 0;
            }
            _watchedOnDay++;
            _gameStats.CountVideoWatched();
        }

        private void OnSessionRestart()
        {
            CacheWhileKept();
        }
    }
}
