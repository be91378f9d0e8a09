using System;

namespace PELNEZA
{
    /// <summary>
    /// Decides when a return to the game starts a new session: when the game was paused for at
    /// least the balance's sessionIdleSeconds. Its listeners then start the session anew.
    /// </summary>
    public class SessionRestarter
    {
        public delegate void SessionRestartEventHandler();

        public event SessionRestartEventHandler SessionRestartEvent;

        private void FireSessionRestartEvent()
        {
            if (SessionRestartEvent != null)
            {
                SessionRestartEvent();
            }
        }

        private readonly double _sessionIdleSeconds;

        /// <summary>
        /// UTC time of the last pause; null while not paused.
        /// </summary>
        private DateTime? _pausedAt;

        public SessionRestarter(GameProperties gameProperties)
        {
            _sessionIdleSeconds = gameProperties.SessionIdleSeconds;
        }

        /// <summary>
        /// Follows the application's pause. Returns true when the return from a pause restarts the
        /// session (SessionRestartEvent has then fired); a pause itself returns false.
        /// </summary>
        public bool ApplicationPause(bool pause)
        {
            if (pause)
            {
                _pausedAt = DateTime.UtcNow;
                return false;
            }

            if (_pausedAt == null)
            {
                return false;
            }

            double idleSeconds = (DateTime.UtcNow - _pausedAt.Value).TotalSeconds;
            _pausedAt = null;
            if (idleSeconds >= _sessionIdleSeconds)
            {
                FireSessionRestartEvent();
                return true;
            }
            return false;
        }
    }
}
