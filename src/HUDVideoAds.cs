namespace PELNEZA
{
    /// <summary>
    /// The HUD's video offer: while a video is available and the cooldown since the last paid one
    /// (in real time) has passed, watching one to the end pays the balance's video reward.
    /// </summary>
    public class HUDVideoAds : ICanSerialize
    {
        private const string NextOfferRealTimeKey = "NextOfferRealTime";

        private StorageDictionary _storage;
        private VideoAdsProperties _props;
        private VideoAds _videoAds;
        private Balance _balance;
        private PopupManager _popupManager;
        private TimeKeeper _time;

        private double _nextOfferRealTime;

        public delegate void AvailabilityChangedEventHandler(HUDVideoAds hudVideoAds);

        /// <summary>Raised when IsAvailable may have changed.</summary>
        public event AvailabilityChangedEventHandler AvailabilityChangedEvent;

        private void FireAvailabilityChangedEvent()
        {
            if (AvailabilityChangedEvent != null)
                AvailabilityChangedEvent(this);
        }

        public HUDVideoAds(VideoAdsProperties props, VideoAds videoAds, Balance balance, PopupManager popupManager, TimeKeeper time)
        {
            ResolveDependencies(props, videoAds, balance, popupManager, time);
        }

        /// <summary>
        /// Restores when the next video is offered; ResolveDependencies must follow.
        /// </summary>
        public HUDVideoAds(StorageDictionary storage)
        {
            _storage = storage;
            _nextOfferRealTime = _storage.Get(NextOfferRealTimeKey, 0d);
        }

        public void ResolveDependencies(VideoAdsProperties props, VideoAds videoAds, Balance balance, PopupManager popupManager, TimeKeeper time)
        {
            _props = props;
            _videoAds = videoAds;
            _balance = balance;
            _popupManager = popupManager;
            _time = time;

            _videoAds.AvailabilityChangedEvent += OnVideoAvailabilityChanged;
        }

        public Currencies Reward
        {
            get { return _props.Reward; }
        }

        /// <summary>
        /// Real-time seconds until the next video is offered; 0 when the cooldown is over.
        /// </summary>
        public double CooldownRemainingSeconds
        {
            get { return System.Math.Max(0d, _nextOfferRealTime - _time.RealTime); }
        }

        public bool IsAvailable
        {
            get { return CooldownRemainingSeconds <= 0d && _videoAds.IsVideoAvailable; }
        }

        /// <summary>
        /// Plays a video when one is offered; returns whether it started. A video watched to the
        /// end pays Reward and starts the cooldown.
        /// </summary>
        public bool WatchVideo()
        {
            if (!IsAvailable)
                return false;

            return _videoAds.ShowVideo(OnVideoFinished);
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
                _storage = new StorageDictionary();

            _storage.Set(NextOfferRealTimeKey, _nextOfferRealTime);
            return _storage;
        }

        private void OnVideoFinished(bool completed)
        {
            if (!completed)
                return;

            _nextOfferRealTime = _time.RealTime + _props.CooldownSeconds;
            _balance.EarnCurrencies(_props.Reward, this);
            FireAvailabilityChangedEvent();
        }

        private void OnVideoAvailabilityChanged(VideoAds videoAds)
        {
            FireAvailabilityChangedEvent();
        }
    }
}
