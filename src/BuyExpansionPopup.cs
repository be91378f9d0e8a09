using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    /// <summary>
    /// Offers a locked expansion for cash or for gold, with the XP it gives. Cash buys it once the
    /// island has the population that the expansion requires; gold buys it at any time. Missing
    /// currency opens the not-enough-currency popup over this one.
    /// </summary>
    public class BuyExpansionPopup : Popup
    {
        [SerializeField] LocalizedText _cashCostText = null;
        [SerializeField] LocalizedText _goldCostText = null;
        [SerializeField] LocalizedText _requiredPopulationText = null;
        [SerializeField] LocalizedText _rewardText = null;
        [SerializeField] Button _cashButton = null;

        Expansion _expansion;

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _expansion = GetRequest<BuyExpansionPopupRequest>().Expansion;
            ExpansionProperties props = _expansion.Props;

            _cashCostText.LocalizedString = Localization.Currency(_expansion.GetCost(CurrencyType.Cash));
            _goldCostText.LocalizedString = Localization.Currency(_expansion.GetCost(CurrencyType.Gold));
            _requiredPopulationText.LocalizedString = Localization.Format(Localization.Key("expansion_required_population"),
                Localization.Integer(props.RequiredPopulation));
            _rewardText.LocalizedString = Localization.Currency(props.Rewards);

            bool populationReached = HasRequiredPopulation();
            _requiredPopulationText.gameObject.SetActive(!populationReached);
            _cashButton.interactable = populationReached;
        }

        public void OnBuyWithCashClicked()
        {
            Buy(CurrencyType.Cash);
        }

        public void OnBuyWithGoldClicked()
        {
            Buy(CurrencyType.Gold);
        }

        bool HasRequiredPopulation()
        {
            return _game.Island.Population.CurrentPopulation >= _expansion.Props.RequiredPopulation;
        }

        void Buy(CurrencyType currencyType)
        {
            if (_expansion.State != ExpansionState.Locked ||
                (currencyType == CurrencyType.Cash && !HasRequiredPopulation()))
                return;

            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);

            Currency cost = _expansion.GetCost(currencyType);
            if (!_game.Balance.CanSpendCurrencies(cost))
            {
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
