/*
 * Lets the player type a gift code, redeems it through the shared social manager, and reports the
 * outcome in a follow-up popup. Init must run before Open or a click. It caches the popup manager
 * and the social manager and subscribes to the redeem result event, and OnDestroy removes that
 * subscription. A click sends the trimmed text. If the manager accepts it, the field and button
 * stay locked until the result event arrives. The result handler unlocks the input, closes this
 * popup, and requests either a reward popup or an error popup whose message depends on the result.
 */
using PELNEZA.Translation;
using PELNEZA.TutorialSystem;
using UnityEngine;
using UnityEngine.UI;


namespace PELNEZA
{
    public class GiftsPopup : Popup
    {
        #pragma warning disable 0649

        [SerializeField] private InputField _giftcodeField;
        [SerializeField] private Button _redeemButton;
        [SerializeField] Sprite _giftSprite;

        #pragma warning restore 0649


        private PopupManager _popupManager;
        private SocialManager _socialManager;


        protected virtual void OnDestroy()
        {
            // the Game object that owns the social manager might have been destroy already
            if (_socialManager != null)
            {
                _socialManager.RedeemGiftResultEvent -= OnRedeemGiftResult;
            }
        }
        
        public override void Init(Game game)
        {
            base.Init(game);
            
            _popupManager = game.PopupManager;
            _socialManager = game.SocialManager;
            // The handler stays attached for the component's whole life, not just while the popup
            // is open, so a result that arrives after closing still runs OnRedeemGiftResult.
            _socialManager.RedeemGiftResultEvent += OnRedeemGiftResult;
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);
            
            // Open re-enables input, so the popup is usable again even if it was closed while a
            // request was still waiting for its result.
            _giftcodeField.interactable = true;
            _redeemButton.interactable = true;
        }

        public void OnRedeemClicked()
        {
            // A false return leaves the field and button enabled and shows nothing, so the player
            // can edit the code and try again.
            var inputSuccessful = _socialManager.RedeemGiftCode(_giftcodeField.text.Trim());
            if (inputSuccessful)
            {
                // input can only be send once until a new response is received
                _giftcodeField.interactable = false;
                _redeemButton.interactable = false;
            }
        }
        
        private void OnRedeemGiftResult(string code, RedeemGiftResult result, Currencies rewardedGift)
        {
            // input possible after response
            _giftcodeField.interactable = true;
            _redeemButton.interactable = true;

            // The popup closes before the follow-up popup is requested, on both success and
            // failure.
            OnCloseClicked();

            if (result == RedeemGiftResult.Success)
            {
                // The reward popup gets an empty callback, so nothing else happens here after it
                // is dismissed.
                _popupManager.RequestPopup(new ReceiveCurrenciesPopupRequest(rewardedGift, () => {}));
            }
            else
            {
                ILocalizedString localizedErrorMessage;
                switch (result)
                {
                    case RedeemGiftResult.FriendcodeLimit: localizedErrorMessage = Localization.Key("quanotro.redeem_giftcode.social_code_maximum_reached"); break; 
                    case RedeemGiftResult.FriendcodeUsed: localizedErrorMessage = Localization.Key("quanotro.redeem_giftcode.social_code_already_used_friendcode"); break; 
                    case RedeemGiftResult.GiftcodeExpired: localizedErrorMessage = Localization.Key("quanotro.redeem_giftcode.social_code_expired"); break; 
                    case RedeemGiftResult.GiftcodeUsed: localizedErrorMessage = Localization.Key("quanotro.redeem_giftcode.social_code_already_used_giftcode"); break; 
                    case RedeemGiftResult.UnknownCode: localizedErrorMessage = Localization.Key("quanotro.redeem_giftcode.social_code_unknown"); break; 
                    // Error falls through to the default branch, so any result value not listed
                    // also gets the generic error message.
                    case RedeemGiftResult.Error: 
                    default: localizedErrorMessage = Localization.Key("quanotro.redeem_giftcode.social_code_error"); break;
                }

                // The error popup reuses the gift sprite and has only an OK button, because
                // cancelText is null.
                _popupManager.RequestPopup(new GenericPopupRequest(
                    null, null, null,
                    titleText: Localization.Key("quanotro.redeem_giftcode.title"),
                    messageText: localizedErrorMessage,
                    popupImage: _giftSprite,
                    okText: Localization.Key("ok"),
                    cancelText: null, 
                    closeVisible: true,
                    closeable: true));
            }
        }
    }
}
