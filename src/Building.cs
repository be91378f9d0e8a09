/*
 * Models one placed building on the isometric grid: its footprint, flip and lock state, road
 * access, and the construction, upgrade and type-specific parts it owns. The long constructor
 * wires everything up at once from live game objects. The storage constructor only restores saved
 * values, leaving Props null and the footprint size zero until ResolveDependencies is called with
 * the game. Moving, flipping, unlocking and road changes raise events for listeners. Serialize
 * writes the state back into the dictionary it was loaded from, or into a new one.
 */
using UnityEngine;
using System;

namespace PELNEZA
{
    public class Building : IGridObject, ICanSerialize
    {
        public event IsometricGrid.MovedEventHandler MovedEvent;
        /// <summary>
        /// The null check lets the event be raised safely when nobody has subscribed; the other
        /// Fire methods follow the same pattern.
        /// </summary>
        private void FireMovedEvent() { if (MovedEvent != null) MovedEvent(this); }

        public event IsometricGrid.FlippedEventHandler FlippedEvent;
        private void FireFlippedEvent() { if (FlippedEvent != null) FlippedEvent(this); }

        public event BuildingUnlockedEventHandler BuildingUnlockedEvent;
        private void FireBuildingUnlockedEvent() { if (BuildingUnlockedEvent != null) BuildingUnlockedEvent(this); }

        public event BuildingHasRoadEventHandler BuildingHasRoadEvent;
        private void FireBuildingHasRoadEvent() { if (BuildingHasRoadEvent != null) BuildingHasRoadEvent(this, HasRoad); }

        public ResidentialBuilding Residential { get; private set; }
        public CommercialBuilding Commercial { get; private set; }
        public CommunityBuilding Community { get; private set; }
        public DecorationBuilding Decoration { get; private set; }
        public ConstructionSite Construction { get; private set; }
        public UpgradeLevel UpgradeLevel { get; private set; }

        private string _buildingName;
        private GridArea _area;
        private bool _hasRoad;

        private const string IndexKey = "Index";
        private const string BuildingNameKey = "Name";
        private const string IsFlippedKey = "IsFlipped";
        private const string ConstructionKey = "ConstructionSite";
        private const string ResidentialKey = "Residential";
        private const string CommercialKey = "Commercial";
        private const string CommunityKey = "Community";
        private const string DecorationKey = "Decoration";
        private const string UnlockedKey = "unlocked";
        private const string UpgradeLevelKey = "UpgradeLevel";


        /// <summary>
        /// Props is assigned first because the Area and HasRoad setters and the switch below all
        /// read it.
        /// </summary>
        public Building(BuildingProperties buildingProperties, ConstructionState constructionState, GridIndex index, bool isFlipped, bool unlocked,
            Properties properties, Balance balance, TimeKeeper time, VideoAds videoAds, Island island, PopupManager popupManager, NotificationScheduler notificationScheduler)
        {
            Props = buildingProperties;
            _area = new GridArea(index, Props.BuildingSize);
            IsFlipped = isFlipped;
            Unlocked = unlocked;

            // HasRoad's setter ignores writes when CheckForRoad is false, so buildings that don't
            // need a road get _hasRoad set directly and count as always connected.
            if (buildingProperties.CheckForRoad)
            {
                HasRoad = island.HasAdjacentRoad(Area);
            } else
            {
                _hasRoad = true;
            }

            Construction = new ConstructionSite(this, properties, balance, time, videoAds, constructionState, popupManager, notificationScheduler);
            UpgradeLevel = new UpgradeLevel(this, properties, balance, time, videoAds);

            // At most one of the four type parts is created, chosen by the Props.Type string. An
            // unknown type leaves all four null and only logs a warning. Each cast throws if the
            // properties object is not the matching subclass.
            switch (Props.Type)
            {
                case "residential":
                    Residential = new ResidentialBuilding((ResidentialBuildingProperties)Props, properties, popupManager, island, time, this, Construction, UpgradeLevel);
                    break;
                case "commercial":
                    Commercial = new CommercialBuilding((CommercialBuildingProperties)Props, properties, this, Construction, UpgradeLevel, island, balance, time, videoAds, popupManager);
                    break;
                case "community":
                    Community = new CommunityBuilding((CommunityBuildingProperties)Props, this);
                    break;
                case "decorations":
                    Decoration = new DecorationBuilding((DecorationBuildingProperties)Props, this);
                    break;
                default:
                    Debug.LogWarningFormat("Unknown building type '{0}' for '{1}'", Props.Type, Props.BuildingName);
                    break;
            }
        }
        /// <summary>
        /// Props stays null here, so Area's setter, the HasRoad setter, ElementType,
        /// CanProduceCurrency and Serialize must wait until ResolveDependencies has run. Missing
        /// keys default to the name "unknown", not flipped and unlocked.
        /// </summary>
        public Building(StorageDictionary storage)
        {
            _storage = storage;

            _buildingName = storage.Get(BuildingNameKey, "unknown");
            IsFlipped = storage.Get(IsFlippedKey, false);
            Unlocked = storage.Get(UnlockedKey, true);

            Construction = new ConstructionSite(storage.GetStorageDict(ConstructionKey));

            // Just initialize _area with some placeholder values for now; we set the saved index and correct size once properties are resolved
            _area = new GridArea(new GridIndex(_storage.GetStorageDict(IndexKey)), GridSize.Zero);

            UpgradeLevel = new UpgradeLevel(storage.GetStorageDict(UpgradeLevelKey));

            // Each type part is restored only when its key is present, so a save holding several
            // keys restores several parts.
            if (storage.Contains(ResidentialKey))
            {
                Residential = new ResidentialBuilding(storage.GetStorageDict(ResidentialKey));
            }

            if (storage.Contains(CommercialKey))
            {
                Commercial = new CommercialBuilding(storage.GetStorageDict(CommercialKey));
            }

            if (storage.Contains(CommunityKey))
            {
                Community = new CommunityBuilding(storage.GetStorageDict(CommunityKey));
            }

            if (storage.Contains(DecorationKey))
            {
                Decoration = new DecorationBuilding(storage.GetStorageDict(DecorationKey));
            }

            _area = new GridArea(new GridIndex(_storage.GetStorageDict(IndexKey)), GridSize.Zero);
        }

        /// <summary>
        /// The size is carried over unchanged. Moving to the current index changes nothing and
        /// fires no MovedEvent.
        /// </summary>
        public void MoveTo(GridIndex index)
        {
            Area = new GridArea(index, Area.Size);
        }

        public void Flip()
        {
            SetFlippedState(!IsFlipped);
        }
        public void SetFlippedState(bool isFlipped)
        {
            IsFlipped = isFlipped;
            FireFlippedEvent();
        }
        public void Unlock()
        {
            Unlocked = true;
            FireBuildingUnlockedEvent();
        }
        /// <summary>
        /// All three conditions must hold: the currency lists this building's name, the building is
        /// unlocked, and construction is Completed.
        /// </summary>
        public bool CanProduceCurrency(BaseCurrencyProperties baseCurrencyProps)
        {
            return baseCurrencyProps.BuildingNames.Contains(Props.BuildingName) && Unlocked && Construction.State == ConstructionState.Completed;
        }

        public ElementType ElementType => Props.SurfaceType;

        public GridArea Area
        {
            get { return _area; }
            private set
            {
                // A size mismatch only logs an error. If the index also differs, the new area is
                // still stored.
                if (value.Size.U != Props.BuildingSize.U || value.Size.V != Props.BuildingSize.V)
                {
                    Debug.LogErrorFormat("Bulding {0} can not change in size!", Props.BuildingName);
                }
                // Only an index change is stored and reported. A value with the same index but a
                // different size is dropped silently.
                if (value.Index != _area.Index)
                {
                    _area = value;
                    FireMovedEvent();
                }
            }
        }
        public bool Unlocked { get; private set; }
        public bool IsFlipped { get; private set; }
        public BuildingProperties Props { get; private set; }
        public bool HasRoad
        {
            get
            {
                return _hasRoad;
            }
            set
            {
                // The event fires only on a real change, for example false to true sends true to
                // listeners. When CheckForRoad is false, every write is ignored.
                if (Props.CheckForRoad && _hasRoad != value)
                {
                    _hasRoad = value;
                    FireBuildingHasRoadEvent();
                }
            }
        }

        private StorageDictionary _storage;

        /// <summary>
        /// Order matters here. Props must be looked up by the saved name before the footprint can
        /// get its real size. Road access must be computed before the parts resolve, and each part
        /// receives this building.
        /// </summary>
        public void ResolveDependencies(Game game)
        {
            Props = game.Props.GetProperties<BuildingProperties>(_buildingName);

            // This writes the field directly, so giving the area its real size raises no
            // MovedEvent.
            _area = new GridArea(_area.Index, Props.BuildingSize);

            if (Props.CheckForRoad)
            {
                // This goes through the property, so a change from the default false to true
                // raises BuildingHasRoadEvent for any listener already subscribed.
                HasRoad = game.Island.HasAdjacentRoad(Area);
            } else
            {
                _hasRoad = true;
            }
            Construction.ResolveDependencies(game, this);
            UpgradeLevel.ResolveDependencies(game, this);

            if (Residential != null)
            {
                Residential.ResolveDependencies(game, this);
            }

            if (Commercial != null)
            {
                Commercial.ResolveDependencies(game, this);
            }

            if (Community != null)
            {
                Community.ResolveDependencies(game, this);
            }

            if (Decoration != null)
            {
                Decoration.ResolveDependencies(game, this);
            }
        }

        /// <summary>
        /// Reusing the loaded dictionary keeps any keys this method doesn't write. SetOrRemove
        /// removes the key of every type part that is null, so only existing parts are saved. Props
        /// must be resolved, because the name is read from it.
        /// </summary>
        public StorageDictionary Serialize()
        {
            if (_storage == null)
            {
                _storage = new StorageDictionary();
            }

            _storage.Set(IndexKey, _area.Index);
            _storage.Set(IsFlippedKey, IsFlipped);
            _storage.Set(BuildingNameKey, Props.BuildingName);
            _storage.Set(ConstructionKey, Construction);
            _storage.Set(UnlockedKey, Unlocked);
            _storage.Set(UpgradeLevelKey, UpgradeLevel);

            _storage.SetOrRemove(ResidentialKey, Residential);
            _storage.SetOrRemove(CommercialKey, Commercial);
            _storage.SetOrRemove(CommunityKey, Community);
            _storage.SetOrRemove(DecorationKey, Decoration);

            return _storage;
        }

        /// <summary>
        /// These handler types are nested in Building, so code outside refers to them as
        /// Building.BuildingUnlockedEventHandler and Building.BuildingHasRoadEventHandler.
        /// </summary>
        public delegate void BuildingUnlockedEventHandler(Building building);
        public delegate void BuildingHasRoadEventHandler(Building building, bool hasRoad);
    }
}
