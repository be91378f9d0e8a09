using System;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// A timed process (construction, upgrade, demolition) on the game clock that gold can finish
    /// at once. The speed-up costs goldPerMinute gold for each started minute left, at least
    /// minimumGoldCost; paying it finishes the process, pays the speed-up reward and fires
    /// SpedUpEvent. The gold spent is counted under the process's drain.
    /// </summary>
    public class UpspeedableProcess : ICanSerialize
    {
        public delegate void SpedUpEventHandler(UpspeedableProcess process);

        public event SpedUpEventHandler SpedUpEvent;

        private void FireSpedUpEvent()
        {
            if (SpedUpEvent != null)
            {
                SpedUpEvent(this);
            }
        }

        private const string ActionKey = "Action";
        private const string MinimumGoldCostKey = "MinimumGoldCost";
        private const string GoldPerMinuteKey = "GoldPerMinute";
        private const string DrainKey = "Drain";

        private StorageDictionary _storage;
        private Balance _balance;
        private DelayedAction _action;
        private Action _onFinished;
        private int _minimumGoldCost;
        private float _goldPerMinute;
        private GameStats.Drain _drain;
        private bool _finished;
        private Currency _speedupReward;
        private object _speedupRewardSource;

        public UpspeedableProcess(Properties props, Balance balance, TimeKeeper timeKeeper, VideoAds videoAds,
            float seconds, int minimumGoldCost, float goldPerMinute, Action onFinished, GameStats.Drain drain)
        {
            _balance = balance;
            _minimumGoldCost = minimumGoldCost;
            _goldPerMinute = goldPerMinute;
            _onFinished = onFinished;
            _drain = drain;
            _action = new DelayedAction(timeKeeper, seconds, 1.0, false, Finish);
        }

        /// <summary>
        /// Nothing runs until ResolveDependencies.
        /// </summary>
        public UpspeedableProcess(StorageDictionary storage)
        {
            _storage = storage;
            _action = new DelayedAction(storage.GetStorageDict(ActionKey));
            _minimumGoldCost = storage.Get<int>(MinimumGoldCostKey, 1);
            _goldPerMinute = storage.Get<float>(GoldPerMinuteKey, 1f);
            _drain = (GameStats.Drain)storage.Get<int>(DrainKey, (int)GameStats.Drain.None);
        }

        public bool HasRemainingTime
        {
            get { return !_finished && _action.RemainingTimeSeconds > 0d; }
        }

        public double RemainingTimeSeconds
        {
            get { return _finished ? 0d : _action.RemainingTimeSeconds; }
        }

        public double RemainingRealTimeSeconds
        {
            get { return _finished ? 0d : _action.RemainingRealTimeSeconds; }
        }

        /// <summary>
        /// The gold that finishes the process now. Example: 90 seconds left at 1 gold per minute
        /// cost 2 gold.
        /// </summary>
        public Currency SpeedupCosts
        {
            get
            {
                long minutes = (long)Math.Ceiling(RemainingTimeSeconds / 60d);
                long cost = (long)Math.Ceiling(minutes * (double)_goldPerMinute);
                return new Currency(CurrencyType.Gold, Math.Max(_minimumGoldCost, cost));
            }
        }

        /// <summary>
        /// What a speed-up pays besides finishing, earned with the given source.
        /// </summary>
        public void SetSpeedupReward(Currency reward, object source)
        {
            _speedupReward = reward;
            _speedupRewardSource = source;
        }

        /// <summary>
        /// Pays SpeedupCosts and finishes the process. Returns false, and nothing changes, when the
        /// process has finished or the gold is short.
        /// </summary>
        public bool SpeedUp()
        {
            if (!HasRemainingTime)
            {
                return false;
            }

            if (!_balance.SpendCurrencies(SpeedupCosts, false, new TransactionTracking(TransactionType.Purchase, _drain)))
            {
                return false;
            }

            FinishSpedUp();
            return true;
        }

        /// <summary>
        /// The process ends once the given seconds from now have passed instead.
        /// </summary>
        public void SetRemainingTime(double seconds)
        {
            _action.Reschedule(seconds);
        }

        public CustomYieldInstruction WaitForProcessSeconds(double seconds)
        {
            return _action.WaitForProcessSeconds(seconds);
        }

        public void ResolveDependencies(Game game, Action onFinished)
        {
            _balance = game.Balance;
            _onFinished = onFinished;
            _action.ResolveDependencies(game.Time, false, Finish);
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
            {
                _storage = new StorageDictionary();
            }

            _storage.Set<DelayedAction>(ActionKey, _action);
            _storage.Set<int>(MinimumGoldCostKey, _minimumGoldCost);
            _storage.Set<float>(GoldPerMinuteKey, _goldPerMinute);
            _storage.Set<int>(DrainKey, (int)_drain);
            return _storage;
        }

        private void FinishSpedUp()
        {
            _action.CancelAction();
            if (_speedupReward != null && !_speedupReward.IsEmpty())
            {
                _balance.EarnCurrencies(_speedupReward, _speedupRewardSource);
            }
            FireSpedUpEvent();
            Finish();
        }

        private void Finish()
        {
            if (_finished)
            {
                return;
            }
            _finished = true;
            _onFinished();
        }
    }
}
