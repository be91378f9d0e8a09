using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Moves the game's clocks every frame. A frame advances them by the frame's real time, or by
    /// the real time since the last frame where that is longer (a stall). Each frame goes through
    /// TimeKeeper.AutoTick, so AutoTick's mark stays at the last frame: the catch-up after a
    /// restart or a pause counts only the time that the game did not run, and no time twice.
    /// </summary>
    public class TimeTicker : MonoBehaviour
    {
        private TimeKeeper _timeKeeper;

        public void Init(TimeKeeper timeKeeper)
        {
            _timeKeeper = timeKeeper;
        }

        private void Update()
        {
            if (_timeKeeper == null)
                return;

            double before = _timeKeeper.RealTime;
            _timeKeeper.AutoTick();
            double missing = Time.unscaledDeltaTime - (_timeKeeper.RealTime - before);
            if (missing > 0d)
            {
                _timeKeeper.Tick(missing);
            }
        }
    }
}
