/*
 * Loads and saves two layers of persisted state: a Forever object that outlives games and a Game
 * object that can be replaced. The constructor migrates storage, restores or creates Forever,
 * builds the store, and loads a game only when one is stored. LoadGame and NewGame build
 * Properties from the server overrides plus a stored version, then create or restore Game. SaveAll
 * writes both objects back under their root keys and raises SavedAllEvent.
 */
using UnityEngine.Assertions;
using IXBERO.Storage;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    public class CityIsland
    {
        /// <summary>
        /// These are the root keys for each storage lifecycle's serialized dictionary; SaveAll
        /// writes them and the loaders read them.
        /// </summary>
        private const string ForeverRootKey = "root1";
        private const string GameRootKey = "root2";
        
        private const string PropertiesVersionKey = "PropertiesVersion";
        /// <summary>
        /// This version is recorded for games that have none stored; games that already store a
        /// version keep it.
        /// </summary>
        private const int CurrentPropertiesVersion = 0;

        public Forever Forever { get; private set; }
        public Game Game { get; private set; }
        public Properties Props { get; private set; }
        public IAPStore<SNOTStoreProduct> Store { get; private set; }
        private GameIntermediary _gameIntermediary;

        public delegate void SavedAllEventHandler();
        public event SavedAllEventHandler SavedAllEvent;

        void FireSavedAllEvent()
        {
            if (SavedAllEvent != null)
                SavedAllEvent();
        }

        public CityIsland()
        {
            // Migration runs before any dictionary is read, so the reads below see migrated data.
            PELNEZAMigrator.Migrator.Migrate();

            Storage foreverStorage = Storage.Get(StorageLifecycle.Forever);
            Dictionary<string, object> foreverSubdic = foreverStorage.GetDictionary(ForeverRootKey);
            // An empty dictionary means nothing was saved, so Forever starts from its defaults.
            if (foreverSubdic.Count == 0)
            {
                Forever = new Forever();
            }
            else
            {
                StorageDictionary dic = new StorageDictionary(foreverSubdic);
                Forever = new Forever(dic);
            }

            // The stats callback reads _gameIntermediary only when invoked, so it uses whichever
            // Game was set last.
            Store = new IAPStore<SNOTStoreProduct>(Forever.GameServer.EdwinServer.User, () => { return _gameIntermediary.CollectGameStats(); }, (properties) => { return new SNOTStoreProduct(properties); });
            Dictionary<string, object> gameSubdic = Storage.Get(StorageLifecycle.Game).GetDictionary(GameRootKey);

            bool hasStoredGame = gameSubdic.Count > 0;
            if (hasStoredGame)
            {
                LoadGame();
            }
        }

        public void LoadGame()
        {
            Dictionary<string,object> gameSubdic = Storage.Get(StorageLifecycle.Game).GetDictionary(GameRootKey);

            // This is counted before ResolveCurrentPropertiesVersion, which may add the version
            // key to the game dictionary.
            bool isNewGame = gameSubdic.Count == 0;

            int version = ResolveCurrentPropertiesVersion();
            Props = new Properties(Forever.GameServer.OverridenGameProperties,version);

            if (isNewGame)
            {
                Game = new Game(Props, Forever.GameServer, Forever.Settings);
            }
            else
            {
                StorageDictionary dic = new StorageDictionary(gameSubdic);
                Game = new Game(dic);
                // A restored Game receives its properties, server and settings after
                // deserialization rather than from stored data.
                Game.ResolveDependencies(Props, Forever.GameServer, Forever.Settings);
            }

            // The intermediary is built once and afterwards only repointed, so the same instance
            // serves every later game.
            if (_gameIntermediary == null)
                _gameIntermediary = new GameIntermediary(Game, Forever);
            else _gameIntermediary.Game = Game;
        }

        public void SaveAll()
        {   
            Dictionary<string, object> foreverSubdic = Forever.Serialize().InternalDictionary;
            Storage.Get(StorageLifecycle.Forever).Root[ForeverRootKey] = foreverSubdic;

            // Game is null until LoadGame or NewGame runs, for example when the program started
            // with no stored game; then only Forever is written.
            if (Game != null)
            {
                Dictionary<string, object> gameSubdic = Game.Serialize().InternalDictionary;
                Storage.Get(StorageLifecycle.Game).Root[GameRootKey] = gameSubdic;
            }

            Storage.SaveAll();
            // Listeners are notified only after Storage.SaveAll returns.
            FireSavedAllEvent();
        }

        public void Release()
        {
            RoutineRunner.Instance.Reset();
        }

        public void NewGame()
        {
            // Storage.NewGame runs before the version lookup, so the lookup reads game storage in
            // its new-game state.
            Storage.NewGame();

            int version = ResolveCurrentPropertiesVersion();
            Props = new Properties(Forever.GameServer.OverridenGameProperties, version);

            Game = new Game(Props, Forever.GameServer, Forever.Settings);
            _gameIntermediary.Game = Game;
        }

        int ResolveCurrentPropertiesVersion()
        {
            Dictionary<string, object> dic = Storage.Get(StorageLifecycle.Game).GetDictionary(GameRootKey);
            int version = CurrentPropertiesVersion;
            object value;
            // A stored value wins over CurrentPropertiesVersion and must be a boxed int for the
            // cast. When it is missing, 0 is written into the dictionary and returned.
            if (dic.TryGetValue(PropertiesVersionKey, out value))
                version = (int)value;
            else dic[PropertiesVersionKey] = CurrentPropertiesVersion;
            return version;
        }
    }
}
