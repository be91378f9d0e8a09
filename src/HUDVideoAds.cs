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
        private TimeKeeper _time;

        private double _nextOfferRealTime;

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
            _time = time;
        }

        public bool IsAvailable
        {
            get { return _time.RealTime >= _nextOfferRealTime && _videoAds.IsVideoAvailable; }
        }

        /// <summary>
        /// Plays a video when one is offered. A video watched to the end pays the balance's video
        /// reward and starts the cooldown.
        /// </summary>
        public void WatchVideo()
        {
            if (IsAvailable)
                _videoAds.ShowVideo(OnVideoFinished);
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
        }
    }
}
