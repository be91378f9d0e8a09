using System.Collections;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Syncs the game with the server when the game scene starts and every _syncIntervalSeconds
    /// of real time after that. The server's answer reaches the game through
    /// GameServer.ServerSyncEvent.
    /// </summary>
    public class AutoServerSync : MonoBehaviour
    {
        [SerializeField] private float _syncIntervalSeconds = 300f;

        public void Init(GameServer server, Game game)
        {
            server.Sync();
            StartCoroutine(SyncEveryInterval(server));
        }

        private IEnumerator SyncEveryInterval(GameServer server)
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(_syncIntervalSeconds);
                server.Sync();
            }
        }
    }
}
