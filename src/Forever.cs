/*
 * Holds the persisted Settings and GameServer state. Each is built either fresh or from its own
 * sub-dictionary of a saved StorageDictionary, and Serialize writes both back under fixed keys.
 */
using PELNEZA.Translation;
using PELNEZA.Ads;
using PELNEZA.Analytics;

namespace PELNEZA
{
	public class Forever : ICanSerialize
	{
		/**** PUBLIC VARIABLES ****/
		public Settings Settings { get; private set; }
		public GameServer GameServer { get; private set; }
		/**** PRIVATE VARIABLES ****/
		private const string SettingsKey = "Settings";
		private const string GameServerKey = "GameServer";
		private const string InstallReferrerKey = "InstallReferrer";

		private StorageDictionary _storage;

		public Forever()
		{
			GameServer = new GameServer();

			Settings = new Settings();
		}

		public Forever(StorageDictionary storage)
		{
			this._storage = storage;

			GameServer = new GameServer(_storage.GetStorageDict(GameServerKey));

			Settings = new Settings(_storage.GetStorageDict(SettingsKey));
		}

		public StorageDictionary Serialize()
		{
			// An instance made with the parameterless constructor has no storage yet, so one is
			// created here; later calls reuse and overwrite that dictionary.
			if (_storage == null) {
				_storage = new StorageDictionary();
			}

            _storage.Set(SettingsKey, Settings);

			_storage.Set(GameServerKey, GameServer);

			return _storage;
		}
	}

}
