/*
 * Models a one-cell road on the island grid and the tile shape it shows, which is derived from the
 * road types of its four diagonal neighbours. A road built with an island subscribes to the
 * island's add and remove events at once. A loaded road only gets its island through
 * ResolveDependencies, which must run before Tile is read. When a neighbour is added or removed,
 * the tile is recalculated and TileChangedEvent fires only if the tile differs. Serialize writes
 * index, type and variation into a reused storage dictionary.
 */
using UnityEngine;

namespace PELNEZA
{
    public class Road : IGridObject, ICanSerialize
	{
        public delegate void TileChangedEventHandler();

        public event IsometricGrid.MovedEventHandler MovedEvent;

        public event IsometricGrid.FlippedEventHandler FlippedEvent;

        public event TileChangedEventHandler TileChangedEvent;

		public ElementType ElementType => ElementType.Land;

        public GridArea Area { get; private set; }

        public RoadType Type { get; private set; }

        public int Variation { get; private set; }

        public bool IsFlipped => false;

        public RoadTile Tile
        {
            get
            {
                // Computed lazily on first read; this needs _island to be set.
                if (_tile == null)
                {
                    CalculateTile();
                }

                return _tile;
            }
        }

        /// <summary>
        /// RoadType is treated as flags; Road | Path counts two types and is a crossing.
        /// </summary>
        public bool IsCrossing => Type.NumberOfTypes() >= 2;

        #region Private Fields

        private Island _island = null;

        private RoadTile _tile = null;

        private const string IndexKey = "Index";
        private const string TypeKey = "Type";
        private const string VariationKey = "Variation";

        private StorageDictionary _storage;

        #endregion Private Fields

        public Road(Island island, GridIndex index, RoadType type, int variation = 1)
        {
            Area = new GridArea(index, GridSize.One);
            // More than two types is only logged; the value is still stored.
            if (type.NumberOfTypes() > 2)
            {
                Debug.LogError("Road cannot have more then 2 different RoadTypes.");
            }
            Type = type;
            Variation = variation;

            _island = island;
            // These subscriptions are dropped in OnRoadRemoved when this road itself is removed.
            _island.RoadAddedEvent += OnRoadAdded;
            _island.RoadRemovedEvent += OnRoadRemoved;
        }

        /// <summary>
        /// The loading constructor leaves _island null and subscribes to nothing;
        /// ResolveDependencies completes the setup.
        /// </summary>
        public Road(StorageDictionary storage)
        {
            _storage = storage;
            Area = new GridArea(new GridIndex(_storage.GetStorageDict(IndexKey)), GridSize.One);
            // A missing type or variation defaults to 1.
            Type = (RoadType)_storage.Get(TypeKey, 1);
            Variation = _storage.Get(VariationKey, 1);
		}

        #region Private Functions

        private void FireTileChangedEvent()
        {
            if (TileChangedEvent != null)
            {
                TileChangedEvent();
            }
        }

        private void OnRoadAdded(Road road)
        {
            // ignore self events
            if (road == this)
            {
                return;
            }

            // update tile if neighbor changed
            if (IsNeighbor(road) && CalculateTile())
            {
                FireTileChangedEvent();
            }
        }

        private void OnRoadRemoved(Road road)
        {
            // cleanup if this removed
            if (road == this)
            {
                _island.RoadAddedEvent -= OnRoadAdded;
                _island.RoadRemovedEvent -= OnRoadRemoved;

                return;
            }

            // update tile if neighbor changed
            if (IsNeighbor(road) && CalculateTile())
            {
                FireTileChangedEvent();
            }
        }

        private bool CalculateTile()
        {
            // find all types in directions
            var ne = FindRoadTypeInDirection(Direction.NE);
            var se = FindRoadTypeInDirection(Direction.SE);
            var sw = FindRoadTypeInDirection(Direction.SW);
            var nw = FindRoadTypeInDirection(Direction.NW);

            var tile = new RoadTile(Type, ne, sw, se, nw, Variation);
            // The change result is decided against the previous tile before it is replaced.
            var result = tile.IsSame(_tile) == false;
            _tile = tile;

            return result;
        }

        private bool IsNeighbor(Road road)
        {
            return road != null && Area.Index.IsNeighbor(road.Area.Index);
        }

        /// <summary>
        /// Find road type in given direction in grid.
        /// </summary>
        private RoadType FindRoadTypeInDirection(Direction direction)
        {
            // An empty cell or a non-road object in that direction yields RoadType.None.
            var neighbourIndex = Area.Index.GetNeighbor(direction);
            var neighbourObject = _island.Grid.FindGridObject(neighbourIndex);
            if (neighbourObject is Road)
            {
                return ((Road)neighbourObject).Type;
            }
            return RoadType.None;
        }

        #endregion Private Functions

        #region Serialization

        /// <summary>
        /// Gives a loaded road its island and subscribes to the island's events, as the first
        /// constructor does.
        /// </summary>
        public void ResolveDependencies(Island island)
        {
            _island = island;
            _island.RoadAddedEvent += OnRoadAdded;
            _island.RoadRemovedEvent += OnRoadRemoved;
        }

        public StorageDictionary Serialize()
        {
            // The loaded dictionary is reused, so keys not written below stay in it.
            if (_storage == null)
            {
                _storage = new StorageDictionary();
            }

            _storage.Set(IndexKey, Area.Index);
            _storage.Set(TypeKey, (int)Type);
            _storage.Set(VariationKey, Variation);

            return _storage;
        }

        #endregion Serialization
    }
}
