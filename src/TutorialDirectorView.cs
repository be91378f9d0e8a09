using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The tutorials' guidance on screen: the city advisor with a text, a pointer at a button and a
    /// mask that darkens all but one spot. It follows the TutorialDirector: the scene's tutorial
    /// view that follows a started tutorial shows it, until the tutorial finishes. A tap on the
    /// screen while the advisor waits for one (OnScreenClicked) raises ScreenClickedEvent.
    /// </summary>
    public class TutorialDirectorView : MonoBehaviour
    {
        public enum TextPositionType
        {
            AdvisorDefault
        }

        public enum PointerType
        {
            ShopMenu,
            ShopMenuCommercialCategory,
            BuildingShopPopupFirstShopItem,
            BuildConfirmPopupOKButton,
            AdvisorButton
        }

        public enum MaskType
        {
            BuildingShopPopupFirstShopItem
        }

        public delegate void ScreenClickedEventHandler();

        public event ScreenClickedEventHandler ScreenClickedEvent;

        private void FireScreenClickedEvent()
        {
            if (ScreenClickedEvent != null)
                ScreenClickedEvent();
        }

        [SerializeField] private TutorialView[] _tutorialViews;
        [SerializeField] private GameObject _cityAdvisor;
        [SerializeField] private LocalizedText _cityAdvisorText;
        [SerializeField] private GameObject _pointer;
        [SerializeField] private GameObject _mask;

        private TutorialDirector _tutorialDirector;
        private PopupManagerView _popupManagerView;
        private TutorialView _currentView;
        private bool _waitsForScreenClick;

        public void Init(TutorialDirector tutorialDirector, GridView gridView, PopupManagerView popupManagerView)
        {
            _tutorialDirector = tutorialDirector;
            _popupManagerView = popupManagerView;

            _tutorialDirector.TutorialStartedEvent += OnTutorialStarted;
            _tutorialDirector.TutorialFinishedEvent += OnTutorialFinished;
            HideAll();
        }

        private void OnDestroy()
        {
            if (_tutorialDirector != null)
            {
                _tutorialDirector.TutorialStartedEvent -= OnTutorialStarted;
                _tutorialDirector.TutorialFinishedEvent -= OnTutorialFinished;
                _tutorialDirector = null;
            }
        }

        /// <summary>
        /// tapToContinue: the advisor waits for a tap on the screen (ScreenClickedEvent).
        /// </summary>
        public void ShowCityAdvisor(TextPositionType position, ILocalizedString text, bool withMask, bool tapToContinue)
        {
            _cityAdvisor.SetActive(true);
            _cityAdvisorText.LocalizedString = text;
            _mask.SetActive(withMask);
            _waitsForScreenClick = tapToContinue;
        }

        public void HideCityAdvisor()
        {
            _cityAdvisor.SetActive(false);
            _waitsForScreenClick = false;
        }

        public void ShowPointer(PointerType pointer)
        {
            _pointer.SetActive(true);
        }

        public void HidePointer()
        {
            _pointer.SetActive(false);
        }

        /// <summary>
        /// blocksTaps: the spot left open takes no taps either.
        /// </summary>
        public void ShowMask(MaskType mask, bool blocksTaps)
        {
            _mask.SetActive(true);
        }

        public void HideAll()
        {
            HideCityAdvisor();
            HidePointer();
            _mask.SetActive(false);
        }

        /// <summary>
        /// A tap on the screen: it reaches the tutorial only while the advisor waits for one.
        /// </summary>
        public void OnScreenClicked()
        {
            if (_waitsForScreenClick)
                FireScreenClickedEvent();
        }

        private void OnTutorialStarted(Tutorial tutorial)
        {
            if (_currentView != null)
                _currentView.Deinit();

            _currentView = null;
            for (int i = 0; i < _tutorialViews.Length; i++)
            {
                if (_tutorialViews[i].Follows(tutorial))
                {
                    _currentView = _tutorialViews[i];
                    _currentView.Init(tutorial, this, _popupManagerView);
                    return;
                }
            }
        }

        private void OnTutorialFinished(Tutorial tutorial)
        {
            if (_currentView != null)
            {
                _currentView.Deinit();
                _currentView = null;
            }
            HideAll();
        }
    }
}
