/*
 * A hub popup that leads to the newsletter, gift code and more-games popups or opens an external
 * FAQ page, and closes itself first each time. Init caches the popup manager and the feature flag
 * properties. Open sets whether the gift code and newsletter buttons can be used from those flags,
 * and the matching click handlers check the same flags again.
 */
using PELNEZA.Translation;
using PELNEZA.TutorialSystem;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    public class SocialPopup : Popup
    {
        #pragma warning disable 0649
        [SerializeField] private Button _giftcodeButton;
        [SerializeField] private Button _newsletterButton;
        #pragma warning restore 0649
        
        private PopupManager _popupManager;
        private FeatureFlagsProperties _featureFlagsProperties;

        
        public override void Init(Game game)
        {
            base.Init(game);

            _popupManager = game.PopupManager;
            _featureFlagsProperties = game.Props.FeatureFlagsProperties;
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);
            
            // The flags are read on every Open, so a flag change takes effect the next time the
            // popup opens.
            _giftcodeButton.interactable = _featureFlagsProperties.SocialGiftcodesButtonEnabled;
            _newsletterButton.interactable = _featureFlagsProperties.SocialNewsletterButtonEnabled;
        }

        public void OnNewsletterClicked()
        {
            // Checking the flag again here means the click does nothing while the feature is off,
            // even if the handler is invoked while the button is disabled.
            if (_featureFlagsProperties.SocialNewsletterButtonEnabled) 
            {
                OnCloseClicked();
                _popupManager.RequestPopup(new NewsletterPopupRequest());
            }
        }

        /// <summary>
        /// More games and the FAQ have no feature flag, so these handlers always close this popup
        /// and act.
        /// </summary>
        public void OnMoreGamesClicked()
        {
            OnCloseClicked();
            _popupManager.RequestPopup(new MoreGamesPopupRequest());
        }

        public void OnGiftsClicked()
        {
            if (_featureFlagsProperties.SocialGiftcodesButtonEnabled)
            {
                OnCloseClicked();
                _popupManager.RequestPopup(new GiftsPopupRequest());
            }
        }

        public void OnFAQClicked()
        {
            OnCloseClicked();
            Application.OpenURL(@"https://www.gamestudio.example/gamefaq");
        }
    }
}
