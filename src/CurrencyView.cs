/*
 * Shows a currency's icon and a label built by UpdateAmount. When a balance is given, the view
 * subscribes to its change event and redraws the label only when that currency's held amount
 * changes. Deinit drops the subscription, and both Init and OnDestroy call it.
 */
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    /// <summary>
    /// Shows a currency's icon and amount. Given a balance, it shows what is held over the amount
    /// and follows the balance's changes.
    /// </summary>
    public class CurrencyView : MonoBehaviour
    {
        /// <summary>"held/amount" with a balance, the plain amount without one.</summary>
        public const int TextStylePlainAndXOverY = 0;

        /// <summary>"xN" for amounts of one and more.</summary>
        public const int TextStyleXTimesOnePlus = 1;

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private LocalizedText _amountLabel;

        [SerializeField]
        private CurrencyAnimationSource _animationSource;

        private Currency _currency;
        private Balance _balance;
        private int _textStyle;

        public CurrencyAnimationSource AnimationSource
        {
            get { return _animationSource; }
        }

        private void OnDestroy()
        {
            Deinit();
        }

        public void Init(Currency currency, Balance balance, int textStyle)
        {
            // Deinit comes first so a view initialised again does not stay subscribed to its
            // previous balance or hold two handlers.
            Deinit();

            _currency = currency;
            _balance = balance;
            _textStyle = textStyle;
            // A null balance is allowed; the view then never redraws by itself and shows the plain
            // amount.
            if (_balance != null)
            {
                _balance.BalanceChangedEvent += OnBalanceChanged;
            }

            _icon.sprite = SingletonMonobehaviour<CurrencyAssetCollection>.Instance.GetAsset(currency);
            UpdateAmount();
        }

        /// <summary>
        /// Does nothing when not initialised.
        /// </summary>
        public void Deinit()
        {
            if (_balance != null)
            {
                _balance.BalanceChangedEvent -= OnBalanceChanged;
                // Only the balance is cleared; the currency and text style stay as they were.
                _balance = null;
            }
        }

        private void OnBalanceChanged(Currencies oldBalance, Currencies newBalance, object earnSource)
        {
            // Changes to other currencies, or earnings that leave this one unchanged, leave the
            // label alone.
            if (newBalance.HasChanged(oldBalance, _currency.Name))
            {
                UpdateAmount();
            }
        }

        private void UpdateAmount()
        {
            if (_textStyle == TextStyleXTimesOnePlus)
            {
                // This style ignores the balance. For example, an amount of 3 goes through the
                // "Xtimes" key with 3, and an amount of 0 gives empty text.
                _amountLabel.LocalizedString = _currency.Amount >= 1
                    ? Localization.Format(Localization.Key("Xtimes"), Localization.Integer(_currency.Amount))
                    : Localization.Literal(string.Empty);
            }
            else
            {
                // Any style other than TextStyleXTimesOnePlus lands here. For example, holding 40
                // wood against an amount of 100 shows "40/100".
                _amountLabel.LocalizedString = _balance == null
                    ? Localization.Integer(_currency.Amount)
                    : Localization.Format(Localization.Literal("{0}/{1}"), Localization.Integer(_balance.GetValue(_currency.Name)), Localization.Integer(_currency.Amount));
            }
        }
    }
}
