using System;

namespace PELNEZA
{
    /// <summary>
    /// An action that a TimeKeeper runs once its clock reaches DueTime: the game clock, which time
    /// warps advance too, or the real clock, which only real ticks advance. Cancel keeps it from
    /// running.
    /// </summary>
    public class TimedAction
    {
        private Action _action;

        internal TimedAction(Action action, double dueTime, bool realTime)
        {
            _action = action;
            DueTime = dueTime;
            IsRealTime = realTime;
        }

        internal double DueTime { get; private set; }

        internal bool IsRealTime { get; private set; }

        internal bool IsCancelled { get; private set; }

        internal bool IsDone { get; private set; }

        public void Cancel()
        {
            IsCancelled = true;
        }

        internal void Run()
        {
            IsDone = true;
            _action();
        }
    }
}
