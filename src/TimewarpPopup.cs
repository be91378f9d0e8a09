/*
 * Sells a jump forward in game time for gold, and both the jump and the price grow with each
 * purchase in the session. A static counter shared by all instances sets the multiplier. Open
 * shows the time and cost of the next purchase. A yes click either charges the gold, advances the
 * time keeper, increments the counter and requests a confirmation popup, or requests a
 * not-enough-currency popup.
 */
using System;
using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
    public class TimewarpPopup : Popup
    {
        #pragma warning disable 0649
        [SerializeField] private LocalizedText _timeAmountText;
        [SerializeField] private LocalizedText _costAmountText;
        [SerializeField] private Sprite _timewarpSprite;
        #pragma warning restore 0649

        

        private Balance _balance;
        private TimeKeeper _timeKeeper;
        private PopupManager _popupManager;

		/// <summary>
		/// The counter is static, so all instances share it across opens. It starts at 0, so the
		/// first purchase uses a multiplier of 1.
		/// </summary>
		private static int _timewarpsBoughtThisSession = 0;
		private double WARP_MINUTES = 15;
        private long GOLD_COST = 1;
		

        public override void Init(Game game)
        {
            base.Init(game);

            _balance = game.Balance;
            _timeKeeper = game.Time;
            _popupManager = game.PopupManager;
        }

		public override void Open(PopupRequest request)
		{
			base.Open(request);

            // For example, after 2 purchases the multiplier is 3, so the offer shows 45 minutes
            // for 3 gold.
            TimeSpan offset = TimeSpan.FromMinutes(WARP_MINUTES * (_timewarpsBoughtThisSession + 1));
            _timeAmountText.LocalizedString = Translation.Localization.TimeSpan(offset);
            _costAmountText.LocalizedString = Translation.Localization.Integer(GOLD_COST * (_timewarpsBoughtThisSession + 1));
		}

		public void OnYesClicked()
        {
            // The cost is recomputed from the counter, so it matches what Open displayed as long
            // as the counter has not changed since.
            Currency cost = new Currency(CurrencyType.Gold, (GOLD_COST * (_timewarpsBoughtThisSession + 1)));
			if (_balance.CanSpendCurrencies(cost))
			{
                // Gold is spent before the popup closes and time advances, and the purchase is
                // tracked with Drain.None.
                _balance.SpendCurrencies(cost, false, new TransactionTracking(TransactionType.Purchase, GameStats.Drain.None));
                OnCloseClicked();
                
                // Minutes times 60 gives seconds, so the first purchase passes 900 to TickGame.
                double diff = WARP_MINUTES * (_timewarpsBoughtThisSession + 1) * 60d;
                _timeKeeper.TickGame(diff);
                // The counter is incremented only after the tick, so this purchase used the old
                // multiplier and the next Open shows the larger offer.
                _timewarpsBoughtThisSession++;

                ShowExecutedPopup();
            }
            else
            {
                _popupManager.RequestPopup(new NotEnoughCurrencyPopupRequest(cost));
			}
		}

        private void ShowExecutedPopup()
        {
            PopupRequest request = new GenericPopupRequest(
                null, null, null, 
                titleText: Translation.Localization.Key("timewarp_title"),
                messageText: Translation.Localization.Key("timewarp_executed"),
                popupImage: _timewarpSprite, 
                okText: Translation.Localization.Key("ok"),
                cancelText: null,
                closeVisible: true,
                closeable: true);

            _popupManager.RequestPopup(request);
        }
    }
}
