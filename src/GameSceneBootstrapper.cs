/*
 * Connects a loaded game scene to its game model. Awake takes the CityIsland from the scene
 * loader's last request, spawns the singleton prefabs and prepares the two purchase popups. Start,
 * which Unity runs after the Awake calls, then initializes the views and services with parts of
 * that island. Pausing or quitting ends the save session and schedules notifications, and resuming
 * cancels them again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PELNEZA
{

    public class GameSceneBootstrapper : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector; most are used in Awake and Start without null checks, so each must
        /// be assigned.
        /// </summary>
        [SerializeField] private AutoSaver _autoSaver;
        [SerializeField] private AutoServerSync _serverSync;
        [SerializeField] private TimeTicker _timeTicker;
        [SerializeField] private SecondsPlayedCounterView _secondsPlayedCounter;
        [SerializeField] private GameQuitter _gameQuitter;
        [SerializeField] private PopupManagerView _popupManagerView;
        [SerializeField] private HUDView _hudView;
        [SerializeField] private IslandView _islandView;
        [SerializeField] private BuilderView _builderView;
        [SerializeField] private DemolisherView _demolisherView;
        [SerializeField] private GridView _gridView;
        [SerializeField] private CameraOperator2DView _cameraOperator;
        [SerializeField] private IAPShopPopup _iapShopPopup;
        [SerializeField] private NotEnoughCurrencyPopup _notEnoughCurrencyPopup;
        [SerializeField] private IAPButtonView _iapButtonView;
        [SerializeField] private PurchaseHandler _purchaseHandler;
        [SerializeField] private ServerGiftConsumer _serverGiftsConsumer;
        [SerializeField] private EventSystem _eventSystem;
        [SerializeField] private TutorialDirectorView _tutorialDirectorView;
        [SerializeField] private BackgroundMusicChanger _backgroundMusicChanger;
        [SerializeField] private SessionRestarterView _sessionRestarter;
        [SerializeField] private RatingRequester _ratingRequester;
        [SerializeField] private AdPromoAvailabilityChecker _adPromoChecker;
        [SerializeField] private InterstitialAdsTriggersView _interstitialAdsTriggersView;
        [SerializeField] private GameObject[] _singletonPrefabs;

        /// <summary>
        /// Set only in Awake. It stays null if the request or its island is missing, and then Start
        /// skips all initialization.
        /// </summary>
        private CityIsland _cityIsland;

        private void Awake()
        {
            // The as cast gives null when the last request was of another type or there was none.
            GameSceneRequest request = Loader.LastSceneRequest as GameSceneRequest;
            if( request == null)
            {
                Debug.LogError( "Scene was not loaded using Scene Loader!");
                // Returning here leaves the singleton prefabs unspawned and the popups
                // uninitialized, and Start then does nothing.
                return;
            }

            if ( request.CityIsland != null )
            {
                _cityIsland = request.CityIsland;
            }
            else
            {
                // A missing island only logs; the rest of Awake still runs, so the popups are
                // given a null island.
                Debug.LogError( "CityIsland in GameSceneRequest is null.");
            }

            SetDragThreshold( _eventSystem);



            for( int i = 0; i < _singletonPrefabs.Length; i++ )
            {
                GameObject instance = Instantiate( _singletonPrefabs[i] );
                // Parenting the instances under this object places them in its part of the
                // hierarchy.
                instance.transform.SetParent( transform);
            }

            // Both popups receive _purchaseHandler here in Awake, before Start calls its own Init.
            _iapShopPopup.Init( _cityIsland, _purchaseHandler);
            _notEnoughCurrencyPopup.Init( _cityIsland, _purchaseHandler);

            // Notifications are cleared on entering the scene and again on each resume; pause and
            // quit schedule them.
            Notifier.CancelAllNotifications();
        }

        private void Start()
        {
            if (_cityIsland != null)
            {
                // The game clock starts ticking before any view is initialized.
                _cityIsland.Game.Time.AutoTick();

                _popupManagerView.Init(_cityIsland.Game);

                _autoSaver.Init(_cityIsland);
                _timeTicker.Init(_cityIsland.Game.Time);
                _secondsPlayedCounter.Init(_cityIsland.Game.SecondsPlayedCounter);
                _serverSync.Init(_cityIsland.Forever.GameServer, _cityIsland.Game);

                _gameQuitter.Init(_cityIsland);

                SingletonMonobehaviour<AudioPlayer>.Instance.Init(_cityIsland.Forever.Settings);
                // The override is false only while the island, HUD, camera, builder, demolisher
                // and currency animator initialize, then reset to null.
                SingletonMonobehaviour<AudioPlayer>.Instance.SFXOnOverride = false;
                _islandView.Init(_cityIsland.Game.Island, _cityIsland.Game.RoadBuilder, _cityIsland.Game.Island.Expander);
                _hudView.Init(_cityIsland, _gridView, _cameraOperator);
                _cameraOperator.Init(_cityIsland.Game.FPSLimiter);
                _builderView.Init(_cityIsland.Game);
                _demolisherView.Init(_cityIsland.Game);
                SingletonMonobehaviour<CurrencyAnimator>.Instance.Init(_cityIsland.Game.Balance);
                SingletonMonobehaviour<AudioPlayer>.Instance.SFXOnOverride = null;

                _tutorialDirectorView.Init(_cityIsland.Game.TutorialDirector, _gridView, _popupManagerView);

                _backgroundMusicChanger.Init();

                _purchaseHandler.Init(_cityIsland);

                _serverGiftsConsumer.Init(_cityIsland);

                _sessionRestarter.Init(_cityIsland.Game.SessionRestarter);
                _ratingRequester.Init(_cityIsland.Forever.GameServer.PeldadorServer.RatingManager,
                    _cityIsland.Game.TutorialDirector, _cityIsland.Game.Balance.XPLevel, _cityIsland.Game.PopupManager,
                    _cityIsland.Game.SecondsPlayedCounter);
                _iapButtonView.Init(_cityIsland.Game.IAPSales);
                _adPromoChecker.Init(_cityIsland.Game.CrossPromo.AdItemProvider, 
                    _cityIsland.Game.SecondsPlayedCounter, _cityIsland.Game.InterstitialAds, _cityIsland.Game.PopupManager,
                    _cityIsland.Props.CrossPromoProperties, _cityIsland.Game.GameStats, 
                    _cityIsland.Game.SessionRestarter);
                _interstitialAdsTriggersView.Init( _cityIsland.Game.InterstitialAdsTriggers);

                // Called only after every view, including the tutorial director view, has been
                // initialized.
                _cityIsland.Game.TutorialDirector.TryStartingATutorial();

                _cityIsland.Game.VideoAds.StartCaching();
                _cityIsland.Game.InterstitialAds.StartCaching();
            }
        }

        private void OnApplicationPause(bool pause)
        {
            // Vungle is paused or resumed on every change, even when the session restarter below
            // takes over.
            if (pause)
            {
                Vungle.onPause();
            }
            else
            {
                Vungle.onResume();
                Notifier.CancelAllNotifications();
            }

            // A true result from the session restarter skips the save and the notification
            // scheduling below.
            if (_sessionRestarter.ApplicationPause(pause))
                return;

            if (pause)
            {
                if (_autoSaver != null)
                    _autoSaver.EndSession();
                if (_cityIsland != null)
                    _cityIsland.Game.NotificationScheduler.ScheduleNotifications();
            }
        }

        private void OnApplicationQuit()
        {
            // Does the same work as a pause, but without asking the session restarter first.
            if (_autoSaver != null)
                _autoSaver.EndSession();
            if (_cityIsland != null)
                _cityIsland.Game.NotificationScheduler.ScheduleNotifications();
        }

        private void SetDragThreshold(EventSystem eventSystem)
        {
            // Converts a threshold of 7 units at 72 units per inch into screen pixels. At 326 dpi,
            // 7 / 72 * 326 = 31.7, which rounds to 32 pixels; a dpi of 0 gives a threshold of 0.
            float unitsPerInch = 72;
            float dragThreshold = 7f;
            int pixelDragThreshold = Mathf.RoundToInt(dragThreshold / unitsPerInch * Screen.dpi);
            eventSystem.pixelDragThreshold = pixelDragThreshold;
        }
    }
}
