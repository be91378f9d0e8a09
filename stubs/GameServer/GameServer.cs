// Stand-in for the game's server (not reachable from this machine): the account and service servers,
// the game properties the server would override (none arrive), and the sync, which fails as without a
// connection. The friend code is made once and saved in Forever like any part.
using System.Collections.Generic;

namespace PELNEZA
{
	public class GameServer : ICanSerialize
	{
		public delegate void ServerSyncEventHandler(bool success);
		/// <summary>Fires with the outcome of each sync.</summary>
		public event ServerSyncEventHandler ServerSyncEvent;

		public EdwinServer EdwinServer { get; private set; }
		public PeldadorServer PeldadorServer { get; private set; }

		/// <summary>Game property values sent by the server to replace the shipped ones; empty here.</summary>
		public Dictionary<string, string> OverridenGameProperties { get; private set; }

		private const string UserKeyKey = "UserKey";

		private StorageDictionary _storage;

		public GameServer() : this(new StorageDictionary())
		{
		}

		/// <summary>
		/// Restores the friend code from the saved state; one is made when none was saved.
		/// </summary>
		public GameServer(StorageDictionary storage)
		{
			_storage = storage;

			string key = _storage.Get<string>(UserKeyKey, null);
			if (key == null)
			{
				key = User.NewFriendCode();
			}

			EdwinServer = new EdwinServer(new User(key));
			PeldadorServer = new PeldadorServer();
			OverridenGameProperties = new Dictionary<string, string>();
		}

		/// <summary>
		/// Sends the state to the server; here it fails and ServerSyncEvent reports false.
		/// </summary>
		public void Sync()
		{
			ServerConnection.Fail("sync", () => FireServerSyncEvent(false));
		}

		public StorageDictionary Serialize()
		{
			_storage.Set(UserKeyKey, EdwinServer.User.Key);
			return _storage;
		}

		void FireServerSyncEvent(bool success)
		{
			if (ServerSyncEvent != null)
				ServerSyncEvent(success);
		}
	}
}
