using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Asks the player for a rating of the game at a level up, once the tutorials are done, the
    /// level is at least _minimumLevel and _minimumSecondsPlayed are played. A popup showing then
    /// puts the request off until no popup shows.
    /// </summary>
    public class RatingRequester : MonoBehaviour
    {
        [SerializeField] private long _minimumLevel = 4;
        [SerializeField] private long _minimumSecondsPlayed = 1800;

        private RatingManager _ratingManager;
        private TutorialDirector _tutorialDirector;
        private XPLevel _xpLevel;
        private PopupManager _popupManager;
        private SecondsPlayedCounter _secondsPlayedCounter;

        private bool _pending;

        public void Init(RatingManager ratingManager, TutorialDirector tutorialDirector, XPLevel xpLevel,
            PopupManager popupManager, SecondsPlayedCounter secondsPlayedCounter)
        {
            _ratingManager = ratingManager;
            _tutorialDirector = tutorialDirector;
            _xpLevel = xpLevel;
            _popupManager = popupManager;
            _secondsPlayedCounter = secondsPlayedCounter;

            _xpLevel.LevelChangedEvent += OnLevelChanged;
            _popupManager.PopupClosedEvent += OnPopupClosed;
        }

        private void OnDestroy()
        {
            if (_xpLevel != null)
            {
                _xpLevel.LevelChangedEvent -= OnLevelChanged;
                _popupManager.PopupClosedEvent -= OnPopupClosed;
                _xpLevel = null;
            }
        }

        private void OnLevelChanged(long oldLevel, long newLevel)
        {
            _pending = true;
            TryRequesting();
        }

        private void OnPopupClosed(PopupRequest request)
        {
            TryRequesting();
        }

        private void TryRequesting()
        {
            if (!_pending || _popupManager.IsShowingPopup || !_tutorialDirector.CompletedAllTutorials
                || _xpLevel.Level < _minimumLevel || _secondsPlayedCounter.SecondsPlayed < _minimumSecondsPlayed)
                return;

            _pending = false;
            _ratingManager.RequestRating();
        }
    }
}
