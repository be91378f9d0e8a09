using System;
using System.Collections.Generic;

namespace PELNEZA
{
    /// <summary>
    /// The game's clocks, in seconds: GameTime, which real ticks and time warps advance, and
    /// RealTime, which only real ticks advance. Timed actions run when their clock reaches them,
    /// in order of due time, each with the clocks standing at its due time, so that an action
    /// scheduling another one within the same tick sees that one run too. Nothing moves by itself:
    /// Tick, TickGame and AutoTick move the clocks.
    /// </summary>
    public class TimeKeeper : ICanSerialize
    {
        private const string GameTimeKey = "GameTime";
        private const string RealTimeKey = "RealTime";
        private const string LastAutoTickKey = "LastAutoTick";

        private readonly List<TimedAction> _actions = new List<TimedAction>();
        private StorageDictionary _storage;

        /// <summary>
        /// UTC ticks of the last AutoTick; 0 before the first one.
        /// </summary>
        private long _lastAutoTick;

        public TimeKeeper()
        {
        }

        public TimeKeeper(StorageDictionary storage)
        {
            _storage = storage;
            GameTime = storage.Get<double>(GameTimeKey, 0d);
            RealTime = storage.Get<double>(RealTimeKey, 0d);
            _lastAutoTick = storage.Get<long>(LastAutoTickKey, 0L);
        }

        public double GameTime { get; private set; }

        public double RealTime { get; private set; }

        /// <summary>
        /// Runs the action once the game clock has advanced by the given seconds.
        /// </summary>
        public TimedAction GameAction(Action action, double seconds)
        {
            return Schedule(action, seconds, false);
        }

        internal TimedAction Schedule(Action action, double seconds, bool realTime)
        {
            var timedAction = new TimedAction(action, (realTime ? RealTime : GameTime) + seconds, realTime);
            _actions.Add(timedAction);
            return timedAction;
        }

        /// <summary>
        /// Real time passed: both clocks advance.
        /// </summary>
        public void Tick(double seconds)
        {
            Advance(seconds, true);
        }

        /// <summary>
        /// A time warp: only the game clock advances, so real-time actions keep their wait.
        /// </summary>
        public void TickGame(double seconds)
        {
            Advance(seconds, false);
        }

        /// <summary>
        /// Ticks by the real time passed since the last AutoTick, also across a save and a restart,
        /// so that time passes while the game is closed. The first AutoTick of a new game only
        /// starts the count; a clock set back gives no tick.
        /// </summary>
        public void AutoTick()
        {
            long now = DateTime.UtcNow.Ticks;
            if (_lastAutoTick > 0 && now > _lastAutoTick)
            {
                Tick(TimeSpan.FromTicks(now - _lastAutoTick).TotalSeconds);
            }
            _lastAutoTick = now;
        }

        private void Advance(double seconds, bool realTime)
        {
            double remaining = Math.Max(0d, seconds);
            while (true)
            {
                TimedAction next = null;
                double nextWait = 0d;
                for (int i = 0; i < _actions.Count; i++)
                {
                    TimedAction action = _actions[i];
                    if (action.IsCancelled)
                    {
                        continue;
                    }

                    double wait = action.DueTime - (action.IsRealTime ? RealTime : GameTime);
                    // A real-time action waits out a time warp unless it is already due.
                    if (action.IsRealTime && !realTime && wait > 0d)
                    {
                        continue;
                    }
                    if (wait <= remaining && (next == null || wait < nextWait))
                    {
                        next = action;
                        nextWait = wait;
                    }
                }

                if (next == null)
                {
                    break;
                }

                double step = Math.Max(0d, nextWait);
                MoveClocks(step, realTime);
                remaining -= step;
                _actions.Remove(next);
                next.Run();
            }

            MoveClocks(remaining, realTime);
            _actions.RemoveAll(action => action.IsCancelled);
        }

        private void MoveClocks(double seconds, bool realTime)
        {
            GameTime += seconds;
            if (realTime)
            {
                RealTime += seconds;
            }
        }

        /// <summary>
        /// The scheduled actions are not saved: their owners save their own timers and schedule
        /// them again when resolved.
        /// </summary>
        public StorageDictionary Serialize()
        {
            if (_storage == null)
            {
                _storage = new StorageDictionary();
            }

            _storage.Set<double>(GameTimeKey, GameTime);
            _storage.Set<double>(RealTimeKey, RealTime);
            _storage.Set<long>(LastAutoTickKey, _lastAutoTick);
            return _storage;
        }
    }
}
