namespace PELNEZA
{
    /// <summary>
    /// Follows the application's pause for the game's SessionRestarter. When a return from a long
    /// pause restarts the session, the game starts again from the welcome scene, which loads the
    /// island as saved at the pause.
    /// </summary>
    public class SessionRestarterView : UnityEngine.MonoBehaviour
    {
        private SessionRestarter _sessionRestarter;

        public void Init(SessionRestarter sessionRestarter)
        {
            _sessionRestarter = sessionRestarter;
            _sessionRestarter.SessionRestartEvent += OnSessionRestart;
        }

        private void OnDestroy()
        {
            if (_sessionRestarter != null)
            {
                _sessionRestarter.SessionRestartEvent -= OnSessionRestart;
                _sessionRestarter = null;
            }
        }

        /// <summary>
        /// Returns true when the return from the pause restarts the session: the restart then
        /// takes over from the game scene.
        /// </summary>
        public bool ApplicationPause(bool pause)
        {
            return _sessionRestarter != null && _sessionRestarter.ApplicationPause(pause);
        }

        private void OnSessionRestart()
        {
            Loader.LoadScene(new WelcomeSceneRequest());
        }
    }
}
