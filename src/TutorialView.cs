using System;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Shows one running tutorial through the TutorialDirectorView's advisor, pointer and mask.
    /// TutorialDirectorView picks the view that follows the started tutorial and calls Init; the
    /// view ends with Deinit when the tutorial finishes.
    /// </summary>
    public abstract class TutorialView : MonoBehaviour
    {
        /// <summary>
        /// True for the tutorials this view shows.
        /// </summary>
        public abstract bool Follows(Tutorial tutorial);

        public abstract void Init(Tutorial tutorial, TutorialDirectorView tutorialDirectorView, PopupManagerView popupManagerView);

        public abstract void Deinit();
    }

    /// <summary>
    /// A view of the tutorials of type T. Each step change hides the last step's guidance and runs
    /// OnTutorialStepChanged, which shows the new step's. _currentStepPopup names the popup that a
    /// step points into: any other popup that shows covers the tutorial, so the guidance hides,
    /// and shows again when that popup goes.
    /// </summary>
    public abstract class TutorialView<T> : TutorialView where T : Tutorial
    {
        /// <summary>
        /// Scrolling to a building shows it somewhat below the screen's middle, clear of the
        /// advisor.
        /// </summary>
        protected static readonly GridPoint CityAdvisorBuildingScrollToOffset = new GridPoint(-1f, -1f);

        protected T _tutorial;
        protected TutorialDirectorView _tutorialDirectorView;
        protected Type _currentStepPopup;

        private PopupManagerView _popupManagerView;

        public override bool Follows(Tutorial tutorial)
        {
            return tutorial is T;
        }

        public override void Init(Tutorial tutorial, TutorialDirectorView tutorialDirectorView, PopupManagerView popupManagerView)
        {
            _tutorial = (T)tutorial;
            _tutorialDirectorView = tutorialDirectorView;
            _popupManagerView = popupManagerView;

            _tutorial.StepChangedEvent += OnStepChanged;
            _popupManagerView.PopupShownEvent += OnPopupShown;
            _popupManagerView.PopupHiddenEvent += OnPopupHidden;

            OnTutorialStepChanged();
        }

        public override void Deinit()
        {
            if (_tutorial != null)
            {
                Unfollow();
                _tutorialDirectorView.HideAll();
            }
        }

        /// <summary>
        /// The scene went: the handlers go, the guidance went with the scene.
        /// </summary>
        private void OnDestroy()
        {
            if (_tutorial != null)
                Unfollow();
        }

        private void Unfollow()
        {
            _tutorial.StepChangedEvent -= OnStepChanged;
            _popupManagerView.PopupShownEvent -= OnPopupShown;
            _popupManagerView.PopupHiddenEvent -= OnPopupHidden;
            _tutorialDirectorView.ScreenClickedEvent -= OnScreenClickedEvent;
            _tutorial = null;
        }

        private void OnStepChanged(Tutorial tutorial)
        {
            OnTutorialStepChanged();
        }

        /// <summary>
        /// Hides the last step's guidance; the subclass then shows the new step's.
        /// </summary>
        protected virtual void OnTutorialStepChanged()
        {
            _tutorialDirectorView.ScreenClickedEvent -= OnScreenClickedEvent;
            _tutorialDirectorView.HideAll();
            _currentStepPopup = null;
        }

        protected virtual void OnScreenClickedEvent()
        {
        }

        protected virtual void OnPopupShown(Popup popup)
        {
            if (popup.GetType() != _currentStepPopup)
            {
                _tutorialDirectorView.HideAll();
            }
        }

        protected virtual void OnPopupHidden(Popup popup)
        {
            if (popup.GetType() != _currentStepPopup)
            {
                OnTutorialStepChanged();
            }
        }
    }
}
