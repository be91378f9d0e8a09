using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Decides when a banner of the studio's other games may be offered, by the cross-promotion
    /// properties: its list and pictures are downloaded (asked for at the start and at each
    /// session restart), the total and the session's time played are long enough, the player has
    /// left the popups alone for the idleness time, no popup shows, and the cooldowns after the
    /// last offer and the last interstitial are over. Checked once a second; each time a banner
    /// becomes available, AdPromoAvailableEvent offers it.
    /// </summary>
    public class AdPromoAvailabilityChecker : MonoBehaviour
    {
        private const float CheckIntervalSeconds = 1f;

        public delegate void AdPromoAvailableEventHandler(BannerPromoItem item);

        public event AdPromoAvailableEventHandler AdPromoAvailableEvent;

        private void FireAdPromoAvailableEvent(BannerPromoItem item)
        {
            if (AdPromoAvailableEvent != null)
                AdPromoAvailableEvent(item);
        }

        private BannerPromoItemProvider _itemProvider;
        private SecondsPlayedCounter _secondsPlayedCounter;
        private InterstitialAds _interstitialAds;
        private PopupManager _popupManager;
        private CrossPromoProperties _props;
        private GameStats _gameStats;
        private SessionRestarter _sessionRestarter;

        private float _lastPopupActivityTime;
        private long _lastOfferSecondsPlayed = -1;
        private int _nextItem;
        private float _secondsSinceCheck;

        public void Init(BannerPromoItemProvider itemProvider, SecondsPlayedCounter secondsPlayedCounter, InterstitialAds interstitialAds,
            PopupManager popupManager, CrossPromoProperties props, GameStats gameStats, SessionRestarter sessionRestarter)
        {
            _itemProvider = itemProvider;
            _secondsPlayedCounter = secondsPlayedCounter;
            _interstitialAds = interstitialAds;
            _popupManager = popupManager;
            _props = props;
            _gameStats = gameStats;
            _sessionRestarter = sessionRestarter;

            _lastPopupActivityTime = Time.unscaledTime;
            _popupManager.PopupOpenedEvent += OnPopupActivity;
            _popupManager.PopupClosedEvent += OnPopupActivity;
            _sessionRestarter.SessionRestartEvent += OnSessionRestart;

            _itemProvider.FillItemList();
        }

        private void OnDestroy()
        {
            if (_popupManager != null)
            {
                _popupManager.PopupOpenedEvent -= OnPopupActivity;
                _popupManager.PopupClosedEvent -= OnPopupActivity;
                _sessionRestarter.SessionRestartEvent -= OnSessionRestart;
                _popupManager = null;
            }
        }

        public bool IsAdPromoAvailable
        {
            get
            {
                return _itemProvider.ItemListDownloaded && _itemProvider.AllTexturesDownloaded && _itemProvider.ItemCount > 0
                    && _gameStats.MinutesPlayed >= _props.MinimumTotalPlayedInMinutes
                    && _secondsPlayedCounter.SessionSecondsPlayed >= _props.MinimumSessionPlayTimeInSeconds
                    && Time.unscaledTime - _lastPopupActivityTime >= _props.MimimumUserIdleness
                    && !_popupManager.IsShowingPopup
                    && (_lastOfferSecondsPlayed < 0 || _secondsPlayedCounter.SecondsPlayed - _lastOfferSecondsPlayed >= _props.CooldownBetweenPopups)
                    && _interstitialAds.SecondsSinceLastInterstitial >= _props.CooldownAfterInterstitial;
            }
        }

        private void Update()
        {
            if (_popupManager == null)
                return;

            _secondsSinceCheck += Time.unscaledDeltaTime;
            if (_secondsSinceCheck < CheckIntervalSeconds)
                return;

            _secondsSinceCheck = 0f;
            if (IsAdPromoAvailable)
            {
                _lastOfferSecondsPlayed = _secondsPlayedCounter.SecondsPlayed;
                BannerPromoItem item = _itemProvider.GetPromoItem(_nextItem % _itemProvider.ItemCount);
                _nextItem++;
                FireAdPromoAvailableEvent(item);
            }
        }

        private void OnPopupActivity(PopupRequest request)
        {
            _lastPopupActivityTime = Time.unscaledTime;
        }

        private void OnSessionRestart()
        {
            _itemProvider.FillItemList();
        }
    }
}
