/*
 * Keeps, for each building category, a list of building keys the player has not yet viewed, filed
 * under the integer value of the TypeToView enum. When the XP level changes, the lists gain the
 * buildings whose unlock level equals the new level, and RemoveUnseenBuilding shrinks them. The
 * storage constructor restores the lists but leaves the game unset until ResolveDependencies hooks
 * the level event. Serialize writes every category back.
 */
using System.Collections.Generic;
using PELNEZA;
using UnityEngine;
using System;

namespace PELNEZA
{
    public sealed class UnseenBuildingsTracker : ICanSerialize
    {
        /// <summary>
        /// The enum's integer value is appended to this prefix, so Residential (value 3) is stored
        /// under UnseenBuildingsListKey3.
        /// </summary>
        private const string UnseenBuildingsListBaseKey = "UnseenBuildingsListKey";

        public enum TypeToView
        {
            Commercial,
            Community,
            Decoration,
            Residential,
        }



        StorageDictionary _storage;
        Game _game;

        /// <summary>
        /// A category gets an entry only once a key is added to it, so every reader handles a
        /// missing entry.
        /// </summary>
        Dictionary<int, List<string>> _unseenBuildings = new Dictionary<int, List<string>>();

        public UnseenBuildingsTracker(Game game)
        {
            ResolveDependencies(game);
        }

        /// <summary>
        /// Reads one list per enum value, defaulting to empty when the key is absent; items are
        /// cast to string. No level event is hooked until ResolveDependencies runs.
        /// </summary>
        public UnseenBuildingsTracker(StorageDictionary storage)
        {
            _storage = storage;

            Array values = Enum.GetValues(typeof(TypeToView));
            for (int i = 0, count = values.Length; i < count; ++i)
            {
                int value = (int)values.GetValue(i);
                List<object> unseenBuildingsNames = _storage.Get(UnseenBuildingsListBaseKey + value, new List<object>());
                for (int j = 0, listCount = unseenBuildingsNames.Count; j < listCount; ++j)
                {
                    AddUnseenBuilding((TypeToView)value, (string)unseenBuildingsNames[j]);
                }
            }
        }

        public void AddUnseenBuilding(TypeToView viewType, BuildingProperties building)
        {
            AddUnseenBuilding(viewType, building.BaseKey);
        }

        public void RemoveUnseenBuilding(TypeToView viewType, BuildingProperties building)
        {
            if (_unseenBuildings.ContainsKey((int)viewType))
            {
                // List.Remove drops only the first matching key and does nothing when the key is
                // absent.
                _unseenBuildings[(int)viewType].Remove(building.BaseKey);
            }
        }

        public bool IsUnseenBuilding(TypeToView viewType, BuildingProperties building)
        {
            List<string> unseenBuildingsList;
            if (!_unseenBuildings.TryGetValue((int)viewType, out unseenBuildingsList))
            {
                return false;
            }
            return unseenBuildingsList.Contains(building.BaseKey);
        }

        public int GetUnseenBuildingsCount(TypeToView viewType)
        {
            return GetUnseenBuildingNamesList(viewType).Count;
        }

        public int GetTotalUnseenBuildingsCount()
        {
            int totalCount = 0;

            Array values = Enum.GetValues(typeof(TypeToView));
            for (int i = 0, count = values.Length; i < count; ++i)
            {
                int value = (int)values.GetValue(i);
                totalCount += GetUnseenBuildingsCount((TypeToView)value);
            }

            return totalCount;
        }

        public string[] GetUnseenBuildingNamesArray(TypeToView viewType)
        {
            return GetUnseenBuildingNamesList(viewType).ToArray();
        }

        /// <summary>
        /// Adds only buildings that unlock at exactly the new level, so a jump from level 3 to 5
        /// adds level 5's buildings but not level 4's; oldLevel is unused.
        /// </summary>
        private void OnLevelChangedEvent(long oldLevel, long newLevel)
        {          
            AddUnseenBuildingsForLevel(TypeToView.Residential, _game.Props.ResidentialBuildingNames, newLevel);
            AddUnseenBuildingsForLevel(TypeToView.Commercial, _game.Props.CommercialBuildingNames, newLevel);
            AddUnseenBuildingsForLevel(TypeToView.Community, _game.Props.CommunityBuildingNames, newLevel);
            AddUnseenBuildingsForLevel(TypeToView.Decoration, _game.Props.DecorationBuildingNames, newLevel);
        }

        private void AddUnseenBuildingsForLevel(TypeToView viewType, List<string> buildingNames, long level)
        {
            for (int count = buildingNames.Count, index = 0; index < count; ++index)
            {
                BuildingProperties building = _game.Props.GetProperties<BuildingProperties>(buildingNames[index]);
                if(building.UnlockLevel == level)
                {
                    AddUnseenBuilding(viewType, building);
                }
            }
        }

        /// <summary>
        /// Appends without checking for an existing entry, so adding a key twice stores it twice
        /// and both are counted.
        /// </summary>
        private void AddUnseenBuilding(TypeToView viewType, string buildingName)
        {
            if (!_unseenBuildings.ContainsKey((int)viewType))
            {
                _unseenBuildings.Add((int)viewType, new List<string>());
            }
            _unseenBuildings[(int)viewType].Add(buildingName);
        }

        /// <summary>
        /// Returns the tracked list itself rather than a copy, or a fresh empty list when the
        /// category has no entry.
        /// </summary>
        private List<string> GetUnseenBuildingNamesList(TypeToView viewType)
        {
            List<string> unseenBuildingNamesList;
            if(!_unseenBuildings.TryGetValue((int)viewType, out unseenBuildingNamesList))
            {
                return new List<string>();
            }
            return unseenBuildingNamesList;
        }
        public void ResolveDependencies(Game game)
        {
            _game = game;

            _game.Balance.XPLevel.LevelChangedEvent += OnLevelChangedEvent;
            // Seeds the current level's buildings only when XP within the level is zero and
            // nothing was restored, so a save that already has entries is not seeded again.
            if(_game.Balance.XPLevel.CurrentLevelXP == 0 && _unseenBuildings.Count == 0)
            {
                OnLevelChangedEvent(0, _game.Balance.XPLevel.Level);
            }
        }

        /// <summary>
        /// Reuses the storage the tracker was loaded from, or creates one. It writes every
        /// category, with empty ones as empty lists, so earlier values under these keys are
        /// overwritten.
        /// </summary>
        public StorageDictionary Serialize()
        {
            if (_storage == null)
            {
                _storage = new StorageDictionary();
            }

            Array values = Enum.GetValues(typeof(TypeToView));
            for (int i = 0, count = values.Length; i < count; ++i)
            {
                int value = (int)values.GetValue(i);
                _storage.Set(UnseenBuildingsListBaseKey + value, GetUnseenBuildingNamesList((TypeToView)value));
            }

            return _storage;
        }
    }
}
