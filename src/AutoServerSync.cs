using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Syncs the game with the server when the game scene starts, every _syncIntervalSeconds of
    /// real time after that, and when the game's session restarts. The server's answer reaches
    /// the game through GameServer.ServerSyncEvent.
    /// </summary>
    public class AutoServerSync : MonoBehaviour
    {
        [SerializeField] private float _syncIntervalSeconds = 300f;

        private GameServer _server;
        private Game _game;
        private float _secondsSinceSync;

        public void Init(GameServer server, Game game)
        {
            _server = server;
            _game = game;
            _game.SessionRestarter.SessionRestartEvent += Sync;
            Sync();
        }

        private void OnDestroy()
        {
            if (_game != null)
            {
                _game.SessionRestarter.SessionRestartEvent -= Sync;
                _game = null;
            }
        }

        private void Update()
        {
            if (_server == null)
                return;

            _secondsSinceSync += Time.unscaledDeltaTime;
            if (_secondsSinceSync >= _syncIntervalSeconds)
            {
                Sync();
            }
        }

        private void Sync()
        {
            _secondsSinceSync = 0f;
            _server.Sync();
        }
    }
}
