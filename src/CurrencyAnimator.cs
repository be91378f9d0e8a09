/*
 * Listens to the balance's change event once Init has run. CurrencyAnimationSource objects
 * register by their earn-source object, and targets register by currency name. When a change names
 * a registered source, each currency whose amount grew and has a target gets its own coroutine.
 * That coroutine moves a pooled icon from the source to the target, then hands the earned amount
 * to the target.
 */
using System.Collections;
using System.Collections.Generic;
using ObjectPool;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    /// <summary>
    /// Lets earned currencies fly: when the balance grows with an earn source that a
    /// CurrencyAnimationSource stands for, an icon of each earned currency flies from that source
    /// to the currency's target, which hears of the amount once it has arrived.
    /// </summary>
    public class CurrencyAnimator : SingletonMonobehaviour<CurrencyAnimator>
    {
        [SerializeField]
        private Image _flyingCurrencyPrefab;

        [SerializeField]
        private float _flightDuration = 0.8f;

        /// <summary>
        /// Stays null until Init runs, so Animates returns false before then and no flight can ask
        /// for the pool before it exists.
        /// </summary>
        private Balance _balance;

        private ComponentPool<Image> _flyingCurrencies;

        /// <summary>
        /// One source per earn-source object; registering the same object again replaces the
        /// earlier source.
        /// </summary>
        private Dictionary<object, CurrencyAnimationSource> _sources = new Dictionary<object, CurrencyAnimationSource>();

        /// <summary>
        /// One target per currency name; a later AddTarget for the same name replaces the earlier
        /// one.
        /// </summary>
        private Dictionary<string, CurrencyTweenHelper> _targets = new Dictionary<string, CurrencyTweenHelper>();

        protected override void OnDestroy()
        {
            // Unsubscribes so the balance no longer calls into a destroyed animator.
            if (_balance != null)
            {
                _balance.BalanceChangedEvent -= OnBalanceChanged;
                _balance = null;
            }

            base.OnDestroy();
        }

        public void Init(Balance balance)
        {
            _balance = balance;
            _balance.BalanceChangedEvent += OnBalanceChanged;
            _flyingCurrencies = new ComponentPool<Image>(_flyingCurrencyPrefab, transform);
        }

        public void AddSource(object reference, CurrencyAnimationSource source)
        {
            _sources[reference] = source;
        }

        public void RemoveSource(object reference)
        {
            _sources.Remove(reference);
        }

        public void AddTarget(string currencyName, CurrencyTweenHelper target)
        {
            _targets[currencyName] = target;
        }

        public void RemoveTarget(string currencyName)
        {
            _targets.Remove(currencyName);
        }

        /// <summary>
        /// Whether currencies earned with this source reach their targets by flight.
        /// </summary>
        public bool Animates(object earnSource)
        {
            return _balance != null && earnSource != null && _sources.ContainsKey(earnSource);
        }

        private void OnBalanceChanged(Currencies oldBalance, Currencies newBalance, object earnSource)
        {
            if (!Animates(earnSource))
            {
                return;
            }

            // The start point is read once, when the change happens, while the target's position
            // is read every frame during the flight.
            Vector3 start = _sources[earnSource].transform.position;
            for (int i = 0; i < newBalance.KeyCount; i++)
            {
                Currency current = newBalance.GetCurrency(i);
                // Only names in the new balance are visited, and a name missing from the old
                // balance counts from 0. For example, 100cash growing to 130cash flies 30cash,
                // while a drop or no change is skipped.
                long earned = current.Amount - oldBalance.GetValue(current.Name);
                CurrencyTweenHelper target;
                if (earned > 0 && _targets.TryGetValue(current.Name, out target))
                {
                    StartCoroutine(Fly(start, target, new Currency(current, earned)));
                }
            }
        }

        private IEnumerator Fly(Vector3 start, CurrencyTweenHelper target, Currency earned)
        {
            Image flyingCurrency = _flyingCurrencies.Get();
            flyingCurrency.sprite = SingletonMonobehaviour<CurrencyAssetCollection>.Instance.GetAsset(earned);

            float time = 0.0f;
            while (time < _flightDuration)
            {
                // The fraction climbs from 0 toward 1. With a duration of 0.8 the icon is halfway
                // at 0.4 seconds, and the loop ends once the summed frame times reach 0.8.
                flyingCurrency.transform.position = Vector3.Lerp(start, target.transform.position, time / _flightDuration);
                yield return null;
                time += Time.deltaTime;
            }

            _flyingCurrencies.Release(flyingCurrency);
            // The target learns of the amount only after the icon has been returned to the pool,
            // that is, after the flight.
            target.FlyingCurrencyFinishedPlaying(earned);
        }
    }
}
