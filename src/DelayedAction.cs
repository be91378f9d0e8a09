using System;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// A saved timer: runs its action once the given process seconds have passed on the time
    /// keeper, at the given speed (process seconds per clock second). Whether it follows the game
    /// clock or the real clock is the owner's choice, given again to ResolveDependencies after a
    /// load; the end is saved in that clock's seconds.
    /// </summary>
    public class DelayedAction : ICanSerialize
    {
        private const string EndTimeKey = "EndTime";
        private const string SpeedKey = "Speed";

        private StorageDictionary _storage;
        private TimeKeeper _timeKeeper;
        private TimedAction _timedAction;
        private Action _action;
        private bool _realTime;
        private double _endTime;
        private double _speed;

        public DelayedAction(TimeKeeper timeKeeper, double seconds, double speed, bool realTime, Action action)
        {
            _speed = speed;
            _realTime = realTime;
            _endTime = Now(timeKeeper, realTime) + seconds / speed;
            Schedule(timeKeeper, action);
        }

        /// <summary>
        /// Nothing is scheduled until ResolveDependencies runs.
        /// </summary>
        public DelayedAction(StorageDictionary storage)
        {
            _storage = storage;
            _endTime = storage.Get<double>(EndTimeKey, 0d);
            _speed = storage.Get<double>(SpeedKey, 1d);
        }

        /// <summary>
        /// Process seconds left; 0 once run or cancelled.
        /// </summary>
        public double RemainingTimeSeconds
        {
            get { return RemainingRealTimeSeconds * _speed; }
        }

        /// <summary>
        /// Clock seconds until it runs, as real time would pass without warps; 0 once run or
        /// cancelled.
        /// </summary>
        public double RemainingRealTimeSeconds
        {
            get
            {
                if (_timedAction == null || _timedAction.IsDone || _timedAction.IsCancelled)
                {
                    return 0d;
                }
                return Math.Max(0d, _endTime - Now(_timeKeeper, _realTime));
            }
        }

        public void ResolveDependencies(TimeKeeper timeKeeper, bool realTime, Action action)
        {
            _realTime = realTime;
            Schedule(timeKeeper, action);
        }

        /// <summary>
        /// Runs the action once the given process seconds from now have passed instead.
        /// </summary>
        public void Reschedule(double seconds)
        {
            CancelAction();
            _endTime = Now(_timeKeeper, _realTime) + seconds / _speed;
            Schedule(_timeKeeper, _action);
        }

        public void CancelAction()
        {
            if (_timedAction != null)
            {
                _timedAction.Cancel();
            }
        }

        /// <summary>
        /// A wait for a coroutine: over once the given process seconds have passed on the clock,
        /// or once the action has run or was cancelled.
        /// </summary>
        public CustomYieldInstruction WaitForProcessSeconds(double seconds)
        {
            double until = Now(_timeKeeper, _realTime) + seconds / _speed;
            TimedAction timedAction = _timedAction;
            return new WaitUntil(() => timedAction.IsDone || timedAction.IsCancelled || Now(_timeKeeper, _realTime) >= until);
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
            {
                _storage = new StorageDictionary();
            }

            _storage.Set<double>(EndTimeKey, _endTime);
            _storage.Set<double>(SpeedKey, _speed);
            return _storage;
        }

        private void Schedule(TimeKeeper timeKeeper, Action action)
        {
            _timeKeeper = timeKeeper;
            _action = action;
            _timedAction = timeKeeper.Schedule(_action, _endTime - Now(timeKeeper, _realTime), _realTime);
        }

        private static double Now(TimeKeeper timeKeeper, bool realTime)
        {
            return realTime ? timeKeeper.RealTime : timeKeeper.GameTime;
        }
    }
}
