/*
 * Open reads the expansion from the request and fills both prices and the reward text once. Each
 * buy button goes through Buy with its currency, and Buy checks only that price against the
 * balance before calling Expansion.Purchase. The popup closes only when Purchase returns true, so
 * a false result leaves it open.
 */
using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Offers a locked expansion for cash or for gold, with the XP it gives. Missing currency opens
    /// the not-enough-currency popup over this one.
    /// </summary>
    public class BuyExpansionPopup : Popup
    {
        [SerializeField] LocalizedText _cashCostText = null;
        [SerializeField] LocalizedText _goldCostText = null;
        [SerializeField] LocalizedText _rewardText = null;

        Expansion _expansion;

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _expansion = GetRequest<BuyExpansionPopupRequest>().Expansion;
            // Both prices are shown side by side, whichever currency the player then picks.
            _cashCostText.LocalizedString = Localization.Currency(_expansion.GetCost(CurrencyType.Cash));
            _goldCostText.LocalizedString = Localization.Currency(_expansion.GetCost(CurrencyType.Gold));
            _rewardText.LocalizedString = Localization.Currency(_expansion.Props.Rewards);
        }

        public void OnBuyWithCashClicked()
        {
            Buy(CurrencyType.Cash);
        }

        public void OnBuyWithGoldClicked()
        {
            Buy(CurrencyType.Gold);
        }

        void Buy(CurrencyType currencyType)
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);

            Currency cost = _expansion.GetCost(currencyType);
            if (!_game.Balance.CanSpendCurrencies(cost))
            {
                // Only the shortfall of the chosen currency is passed on, and this popup stays
                // open underneath.
                _game.PopupManager.RequestPopup(new NotEnoughCurrencyPopupRequest(_game.Balance.MissingCurrency(cost)));
                return;
            }

            if (_expansion.Purchase(currencyType))
            {
                OnCloseClicked();
            }
        }
    }
}
