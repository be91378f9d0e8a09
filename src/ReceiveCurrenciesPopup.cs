/*
 * Shows a list of received currencies and runs a collect callback once, either when the player
 * clicks collect or when the popup closes. Open creates one row view per currency key in the
 * request, under the rewards parent. Each row shows itself only when the currencies contain its
 * key. Close collects if that has not happened yet, then deinitializes and destroys the rows.
 */
using System;
using PELNEZA.Translation;
using PELNEZA.Extensions;

namespace PELNEZA
{
    using UnityEngine;
    using UnityEngine.UI;

    public class CollectCurrencyRowView : MonoBehaviour
    {
        [SerializeField] LocalizedText _amountLabel;
        [SerializeField] CurrencyAnimationSource _animator;
        [SerializeField] Image _icon;

        /// <summary>
        /// The icon is looked up under the currency key with "_small" appended. A key missing from
        /// currencies hides the row instead of showing zero.
        /// </summary>
        public void Init(ILocalizedString currencyName, Currencies currencies, string currencyKey)
        {
            // Only show row if data contained
            if (currencies.Contains(currencyKey))
            {
                gameObject.SetActive(true);
                _amountLabel.LocalizedString = Localization.Integer((int) currencies.GetValue(currencyKey));
                _animator.Init(currencyKey);
                _icon.sprite = PELNEZA.SingletonMonobehaviour<CurrencyAssetCollection>.Instance.GetAsset(currencyKey + "_small");
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void Deinit()
        {
            _animator.Deinit();
        }
    }

    public class ReceiveCurrenciesPopup : Popup
    {
        [SerializeField] CollectCurrencyRowView _currencyRewardPrefab;
        [SerializeField] Transform _currencyRewardsParent;

        Currencies _toReceive;
        CollectCurrencyRowView[] _views;
        /// <summary>
        /// Guards the callback: CollectCurrencies runs it only while this is false and sets it
        /// first, so the collect click and the later Close call it once in total. It is reset to
        /// false on each Open.
        /// </summary>
        bool _collected;
        Action _collectCallback;

        public override void Open(PopupRequest request)
        {
            base.Open(request);
            var req = GetRequest<ReceiveCurrenciesPopupRequest>();
            _toReceive = req.ToReceive;
            _collectCallback = req.CollectCallback;
            _views = new CollectCurrencyRowView[req.ToReceive.KeyCount];

            int count = _toReceive.KeyCount;
            for (int i = 0; i < count; ++i)
            {
                string currencyKey = _toReceive.GetKey(i);

                var currencyName = new LocalizedCurrencyName(_toReceive.GetCurrency(i), _game.Props);
                var view = _currencyRewardPrefab.InstantiatePrefab(_currencyRewardsParent);
                view.Init(currencyName, _toReceive, currencyKey);

                _views[i] = view;
            }

            _collected = false;
        }

        public override void Close()
        {
            // Closing without clicking collect still runs the collect callback.
            if (!_collected)
            {
                CollectCurrencies();
            }

            for (int i = 0, count = _views.Length; i < count; ++i)
            {
                if (_views[i] != null)
                {
                    _views[i].Deinit();
                    Destroy(_views[i].gameObject);
                }
            }

            base.Close();
        }

        public void OnCollectClicked()
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);

            CollectCurrencies();
            // Close runs after the collect here and finds _collected true, so it does not call the
            // callback again.
            _game.PopupManager.ClosePopup(_request);
        }

        private void CollectCurrencies()
        {
            if (!_collected)
            {
                _collected = true;
                _collectCallback();
            }
        }
    }
}
