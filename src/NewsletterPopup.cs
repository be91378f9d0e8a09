/*
 * Registers an email address for the newsletter through the social manager and reports the outcome
 * in a generic popup. Init caches the popup manager and the social manager and subscribes to the
 * registration result event, which OnDestroy removes. A click sends the trimmed address. If the
 * manager accepts it, the field and button lock until the result arrives. Otherwise an
 * invalid-address popup appears and input stays enabled. The result handler closes this popup,
 * shows a confirmation or an error message, and then unlocks the input.
 */
using PELNEZA.Translation;
using PELNEZA.TutorialSystem;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    public class NewsletterPopup : Popup
    {
        #pragma warning disable 0649
        [SerializeField] private InputField _emailField;
        [SerializeField] private Button _registerButton;
        [SerializeField] Sprite _newsletterSprite;
        #pragma warning restore 0649


        private PopupManager _popupManager;
        private SocialManager _newsletterRegistration;


        protected virtual void OnDestroy()
        {
            // the Game object that owns the newsletter registration might have been destroy already
            if (_newsletterRegistration != null)
            {
                _newsletterRegistration.NewsletterRegistrationResultEvent -= OnRegistrationResult;
            }
        }
        
        public override void Init(Game game)
        {
            base.Init(game);
            
            _popupManager = game.PopupManager;
            _newsletterRegistration = game.SocialManager;
            _newsletterRegistration.NewsletterRegistrationResultEvent += OnRegistrationResult;
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);
            
            _emailField.interactable = true;
            _registerButton.interactable = true;
        }

        public void OnRegisterClicked()
        {
            // A false return is treated as an invalid address, and the field and button stay
            // enabled for another try.
            var inputSuccessful = _newsletterRegistration.RegisterNewsletter(_emailField.text.Trim());
            if (inputSuccessful)
            {
                // input can only be send once
                _emailField.interactable = false;
                _registerButton.interactable = false;
            }
            else
            {
                // Unlike the result popup, this popup is requested with closeable set to false.
                _popupManager.RequestPopup(new GenericPopupRequest(
                    null, null, null,
                    titleText: Localization.Key("quanotro.newsletter"),
                    messageText: Localization.Key("register_newsletter_emailaddress_invalid"),
                    popupImage: _newsletterSprite,
                    okText: Localization.Key("ok"),
                    cancelText: null,
                    closeVisible: true,
                    closeable: false));
            }
        }
        
        private void OnRegistrationResult(string email, bool success)
        {
            OnCloseClicked();
            
            ILocalizedString popupMessage;
            if (success)
            {
                // The confirmation is formatted with the address that the result event reports,
                // not with the current field text.
                popupMessage = Localization.Format(Localization.Key("register_success_confirmation"), Localization.Literal(email));
            }
            else
            {
                popupMessage = Localization.Key("register_error");
            }
            
            _popupManager.RequestPopup(new GenericPopupRequest(
                null, null, null,
                titleText: Localization.Key("quanotro.newsletter"),
                messageText: popupMessage,
                popupImage: _newsletterSprite,
                okText: Localization.Key("ok"),
                cancelText: null, 
                closeVisible: true,
                closeable: true));
            
            // Input is unlocked only after this popup is closed and the result popup is requested,
            // so reopening allows a new registration.
            _emailField.interactable = true;
            _registerButton.interactable = true;
        }
    }
}
