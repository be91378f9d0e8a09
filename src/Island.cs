/*
 * Keeps the island's buildings and roads in two lists, mirrors them into an isometric grid, and
 * raises events whenever one is added, removed, moved or changes construction or upgrade state. A
 * new game uses the first constructor, which builds the grid and helper services and places the
 * configured start buildings and roads. A loaded game uses the storage constructor, which restores
 * only the lists and the expander, and must then call ResolveDependencies to rebuild the grid,
 * reattach handlers and create the services. Each building carries at most one construction
 * handler and one upgrade handler from the island, and each handler swaps itself for the next
 * state's handler. Placement checks combine the expander's unlocked areas with the grid's
 * occupancy.
 */
using UnityEngine;
using System.Collections.Generic;
using PELNEZA.Extensions;
using PELNEZA.Translation;

namespace PELNEZA
{
	/// <summary>
	/// Serialize implements the save side, and Notifications feeds the scheduler that each
	/// constructor path registers this island with.
	/// </summary>
	public class Island : ICanSerialize, IHaveNotifications
	{
		/// <summary>
		/// Name of the tile layout file that both constructors load into IslandTiles.
		/// </summary>
		public const string MAIN_ISLAND_CSV_FILE = "island";

		public delegate void BuildingAddedEventHandler(Building building);
		public event BuildingAddedEventHandler BuildingAddedEvent;

		/// <summary>
		/// Each Fire helper checks for null first, because invoking an event with no subscribers
		/// would throw a NullReferenceException.
		/// </summary>
		void FireBuildingAddedEvent(Building building)
		{
			if (BuildingAddedEvent != null)
				BuildingAddedEvent(building);
		}

		public delegate void BuildingStateChangedEventHandler(Building building);
		/// <summary>
		/// Raised by every construction handler below, including the demolish-started and
		/// demolish-completed steps, not only by construction itself.
		/// </summary>
		public event BuildingStateChangedEventHandler ConstructionStateChangedEvent;

		void FireConstructionStateChangedEvent(Building building)
		{
			if (ConstructionStateChangedEvent != null)
				ConstructionStateChangedEvent(building);
		}

		public event BuildingStateChangedEventHandler UpgradeStateChangedEvent;

		void FireUpgradeStateChangedEvent(Building building)
		{
			if (UpgradeStateChangedEvent != null)
				UpgradeStateChangedEvent(building);
		}

		public delegate void BuildingRemovedEventHandler(Building building);
		public event BuildingRemovedEventHandler BuildingRemovedEvent;

		void FireBuildingRemovedEvent(Building building)
		{
			if (BuildingRemovedEvent != null)
				BuildingRemovedEvent(building);
		}

		/// <summary>
		/// The old index is passed because building.Area already holds the new position when this
		/// event fires.
		/// </summary>
		public delegate void BuildingMovedEventHandler(Building building, GridIndex oldIndex);
		public event BuildingMovedEventHandler BuildingMovedEvent;

		void FireBuildingMovedEvent(Building building, GridIndex oldIndex)
		{
			if (BuildingMovedEvent != null)
				BuildingMovedEvent(building, oldIndex);
		}

		public delegate void RoadAddedEventHandler(Road road);
		public event RoadAddedEventHandler RoadAddedEvent;

		void FireRoadAddedEvent(Road road)
		{
			if (RoadAddedEvent != null)
				RoadAddedEvent(road);
		}

		public delegate void RoadRemovedEventHandler(Road road);
		public event RoadRemovedEventHandler RoadRemovedEvent;

		void FireRoadRemovedEvent(Road road)
		{
			if (RoadRemovedEvent != null)
				RoadRemovedEvent(road);
		}

		public delegate void IslandViewFlagChangedHandler(bool flag);
		/// <summary>
		/// Fired only from the ShowUpgradeLevelBalloons setter, and only when the value actually
		/// changes.
		/// </summary>
		public event IslandViewFlagChangedHandler ShowUpgradeLevelBalloonsEvent;
		void FireUpgradeLevelBalloonEvent(bool show)
		{
			if (ShowUpgradeLevelBalloonsEvent != null)
				ShowUpgradeLevelBalloonsEvent(show);
		}
		public event IslandViewFlagChangedHandler HideBuildingSpritesEvent;
		void FireHideBuildingSpritesEvent(bool hide)
		{
			if (HideBuildingSpritesEvent != null)
				HideBuildingSpritesEvent(hide);
		}

		/// <summary>
		/// Kept in insertion order, which GetBuilding and GetRoad expose by index; the loading
		/// constructor replaces both lists with the stored ones.
		/// </summary>
		List<Building>	_buildings = new List<Building>();
		List<Road>		_roads = new List<Road>();

		Balance			_balance;	
		GameStats		_gameStats;

		//What's this island like when it's in MainView
		bool _showUpgradeLevelBalloons;
		bool _hideBuildingSprites;
										
		/// <summary>
		/// Order matters: Grid must exist before Expander, which receives it, and before any
		/// building is placed, since PlaceBuilding adds to Grid. Expander must exist before
		/// BuildStartBuildings, which asks it whether each position is open. Buildings are placed
		/// before roads so PlaceRoad's neighbour check can set HasRoad on the start buildings.
		/// </summary>
		public Island(Properties properties, Balance balance, TimeKeeper time, VideoAds videoAds, GameStats gameStats, PopupManager popupManager, NotificationScheduler notificationScheduler)
		{
			_buildings = new List<Building>();
			_roads = new List<Road>();
			_balance = balance;
			_gameStats = gameStats;
			_showUpgradeLevelBalloons = false;
			_hideBuildingSprites = false;

			IslandTiles = new TilesFile(MAIN_ISLAND_CSV_FILE);
			Grid = new IsometricGrid(IslandTiles.GridElements);
			CameraOperator = new CameraOperator();
			Population = new Population(properties, this, balance.XPLevel);
			Expander = new Expander(Grid, balance, properties, _gameStats.LevelStats, popupManager);
			// Lets buildings that sit inside a newly unlocked expansion be unlocked with it.
			Expander.ExpansionUnlockedEvent += OnExpansionUnlocked;
			RoadAgentSpawner = new RoadAgentSpawner(this, time);
			BalloonGenerator = new BalloonGenerator(_balance, time, RoadAgentSpawner, properties);

			BuildStartBuildings(properties, balance, time, videoAds, popupManager, notificationScheduler);
			BuildStartRoads(properties);

			// Registration lets the scheduler read the Notifications property.
			notificationScheduler.RegisterNotificationBearer(this);
		}

		const string BuildingsKey = "Buildings";
		const string RoadsKey = "Roads";
		const string ExpanderKey = "Expander";

		/// <summary>
		/// Set only by the loading constructor or by the first Serialize call, then reused for
		/// every later save.
		/// </summary>
		StorageDictionary	_storage;

		/// <summary>
		/// Restores only the lists and the expander. Grid, CameraOperator, Population,
		/// RoadAgentSpawner, BalloonGenerator, _balance and _gameStats stay unset, and no state
		/// handlers are attached, until ResolveDependencies(game) runs.
		/// </summary>
		public Island(StorageDictionary storage)
		{
			_storage = storage;
			_buildings = storage.GetModels<Building>(BuildingsKey,(sd) => new Building(sd));
			_roads = storage.GetModels<Road>(RoadsKey, sd => new Road(sd));
			Expander = new Expander(_storage.GetStorageDict(ExpanderKey));
			IslandTiles = new TilesFile(MAIN_ISLAND_CSV_FILE);
		}

		public TilesFile IslandTiles { get; private set; }
		public IsometricGrid Grid { get; private set; }
		public CameraOperator CameraOperator { get; private set; }
		public Expander Expander { get; private set; }
		public Population Population { get; private set; }
		public RoadAgentSpawner RoadAgentSpawner { get; private set; }
		public BalloonGenerator BalloonGenerator { get; private set; }

		public int BuildingCount { get { return _buildings.Count; } }
		public int RoadCount { get { return _roads.Count; } }

		#region Grid-related

		/// <summary>
		/// First tries the area centred on nearGridPoint. Otherwise it walks outward cell by cell
		/// from the truncated point and returns the first cell where size fits both the grid and
		/// the unlocked expansions. Cells that fit the grid but lie in locked expansions are
		/// collected. If the walk finds nothing, it falls back to the nearest such expansion's
		/// centre, or null when none was seen.
		/// </summary>
		public GridIndex FindFreeGridIndex(GridPoint nearGridPoint, GridSize size, ElementType elementType = ElementType.None)
		{
			GridIndex exactGridIndex = new GridIndex(nearGridPoint - size.Half);
			GridArea exactGridArea = new GridArea(exactGridIndex, size);
			
			if (Expander.IsOpenArea(exactGridArea) && Grid.IsOpenArea(exactGridArea, elementType))
				return exactGridIndex;

			GridIndex nearGridIndex = new GridIndex((int)nearGridPoint.U, (int)nearGridPoint.V);

			// Clamping starts the walk at the nearest edge when the point lies off the grid.
			int checkU = Mathf.Clamp(nearGridIndex.U, 0, Grid.Area.Size.U);
			int checkV = Mathf.Clamp(nearGridIndex.V, 0, Grid.Area.Size.V);
			
			Direction nextDir = Direction.SE;
			int sideLength = 1;
			int stepCount = 0;
			// The loop ends only once CalculateNext, which receives sideLength by ref, has grown
			// it past twice the grid's U size.
			int maxSteps = Grid.Area.Size.U * 2;

			HashSet<Expander.ExpansionCoordinates> openUnopenedExpansions = new HashSet<Expander.ExpansionCoordinates>();

			while (sideLength <= maxSteps)
			{
				if (Grid.IsOpenArea(checkU, checkV, size, elementType))
				{
					if (Expander.IsOpenArea(checkU, checkV, size))
						return new GridIndex(checkU, checkV);
					else
					{
						// Records the cell as a candidate inside a locked expansion, kept in the
						// set for the fallback below.
						Expander.ExpansionCoordinates expansionCoordinates = new Expander.ExpansionCoordinates(checkU, checkV);

						if (!openUnopenedExpansions.Contains(expansionCoordinates))
							openUnopenedExpansions.Add(expansionCoordinates);
					}
				}

				// Moves checkU and checkV to the next cell and updates the direction, step count
				// and side length for the following step.
				nextDir = EnumExtensions.CalculateNext(nextDir, ref checkU, ref checkV, ref stepCount, ref sideLength, 1, 1);
			}

			// Starts invalid, and each call below receives the best expansion so far and its
			// result replaces it, so the loop keeps the nearest one.
			Expander.NearestExpansion nearestExpansion = Expander.CreateInvalidNearestExpansion();

			foreach (Expander.ExpansionCoordinates expansionCoordinates in openUnopenedExpansions)
				nearestExpansion = Expander.GetNearestExpansion(expansionCoordinates.U, expansionCoordinates.V, size, nearGridIndex, nearestExpansion);

			// The index is shifted back by half the size so the returned area is centred on the
			// expansion's centre; null means no free or unlockable spot was found.
			return nearestExpansion.IsValid ? new GridIndex(nearestExpansion.Center - size.Half) : null;
		}

		/// <summary>
		/// Returns a ratio, not a percentage: buildable tiles in unlocked expansions, minus offset,
		/// minus the footprint of every grid object in the whole grid area, all divided by the
		/// buildable count. Example: 100 tiles, offset 4, objects covering 30 tiles gives (100 - 4
		/// - 30) / 100 = 0.66.
		/// </summary>
		public float GetFreeSpacePercentage(int offset = 0)
		{
			int tileCount = 0;
			int expCount = Expander.ExpansionCount;
			for (int i = 0; i < expCount; i++)
			{
				Expansion exp = Expander.GetExpansion(i);
				if (exp.State == ExpansionState.Unlocked)
					tileCount += exp.GetBuildableTileCount();
			}

			// offset lets a caller count tiles as taken before they are placed, such as a building
			// about to be added.
			int freeTileCount = tileCount - offset;
			List<IGridObject> gridObjects = Grid.GetInArea(Grid.Area);
			int gridObjectCount = gridObjects.Count;
			for (int i = 0; i < gridObjectCount; i++)
			{
				GridSize size = gridObjects[i].Area.Size;
				freeTileCount -= size.U * size.V;

			}
			return (float)freeTileCount / (float)tileCount;
		}

		#endregion

		#region Building- and Road-related
		
		/// <summary>
		/// Scans in insertion order, so the earliest placed match wins; null means no match.
		/// </summary>
		public Building GetFirstBuilding(System.Predicate<Building> predicate)
		{
			int buildingCount = _buildings.Count;
			for (int i = 0; i < buildingCount; i++)
			{
				Building building = _buildings[i];
				if (predicate(building))
					return building;
			}

			return null;
		}

		/// <summary>
		/// Without a predicate it picks from the live list itself; with one it picks from a
		/// filtered copy.
		/// </summary>
		public Building GetRandomBuilding(System.Predicate<Building> predicate = null)
		{
			List<Building> buildings;

			if (predicate != null)
			{
				buildings = new List<Building>();

				int buildingCount = _buildings.Count;
				for (int i = 0; i < buildingCount; i++)
				{
					Building building = _buildings[i];
					if (predicate(building))
						buildings.Add(building);
				}
			}
			else
				buildings = _buildings;

			return buildings.PickRandom();
		}

		public int GetBuildingCount(System.Predicate<Building> predicate)
		{
			int count = 0;

			int buildingCount = _buildings.Count;
			for (int i = 0; i < buildingCount; i++)
			{
				if (predicate(_buildings[i]))
					count++;
			}

			return count;
		}

		public bool BuildingExists(System.Predicate<Building> predicate)
		{
			int buildingCount = _buildings.Count;
			for (int i = 0; i < buildingCount; i++)
			{
				if (predicate(_buildings[i]))
					return true;

			}
			return false;
		}

		public int GetRoadCount(System.Predicate<Road> predicate)
		{
			int count = 0;

			int roadCount = _roads.Count;
			for (int i = 0; i < roadCount; i++)
			{
				if (predicate(_roads[i]))
					count++;
			}

			return count;
		}

		public bool RoadExists(System.Predicate<Road> predicate)
		{
			int roadCount = _roads.Count;
			for (int i = 0; i < roadCount; i++)
			{
				if (predicate(_roads[i]))
					return true;

			}
			return false;
		}

		/// <summary>
		/// Roads and buildings go into one pool, so each object has the same chance regardless of
		/// its type.
		/// </summary>
		public IGridObject GetRandomGridObject(System.Predicate<IGridObject> predicate = null)
		{
			List<IGridObject> gridObjects = new List<IGridObject>();

			int roadCount = _roads.Count;
			for (int i = 0; i < roadCount; i++)
			{
				Road road = _roads[i];
				if (predicate == null || predicate(road))
					gridObjects.Add(road);
			}

			int buildingCount = _buildings.Count;
			for (int i = 0; i < buildingCount; i++)
			{
				Building building = _buildings[i];
				if (predicate == null || predicate(building))
					gridObjects.Add(building);
			}

			return gridObjects.PickRandom();
		}

		/// <summary>
		/// Indexes the insertion-ordered list; an index outside 0 to BuildingCount - 1 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public Building GetBuilding(int index)
		{
			return _buildings[index];
		}

		public Road GetRoad(int index)
		{
			return _roads[index];
		}

		#endregion

		#region Building, Road Placement

		/// <summary>
		/// Chooses the price and stats category, spends it, and places the building only if
		/// spending succeeds; otherwise nothing changes and it returns false. Example with
		/// MaxFacilities 2: owning one of that name charges ConstructionCost, while owning two
		/// falls through to the default gold cost with Drain.None.
		/// </summary>
		public bool BuyAndPlaceBuilding(Building building)
		{
			Currency cost = building.Props.ConstructionGoldCost;
			GameStats.Drain statsType = GameStats.Drain.None;

			int buildingCount = this.GetBuildingCount(b => b.Props.BuildingName == building.Props.BuildingName);

			// MaxFacilities 0 with a gold price means the building is always bought with gold.
			if (building.Props.MaxFacilities == 0 && !building.Props.ConstructionGoldCost.IsEmpty())
				statsType = GameStats.Drain.BuyBuilding;
			else if (buildingCount < building.Props.MaxFacilities || building.Props.ConstructionGoldCost.IsEmpty())
			{
				statsType = GameStats.Drain.BuyBuilding;
				cost = building.Props.ConstructionCost;
			}

			if (_balance.SpendCurrencies(cost, false, new TransactionTracking(TransactionType.Purchase, statsType)))
			{
				PlaceBuilding(building);
				_gameStats.CountBoughtBuilding(building);
				Analytics.Analytics.SpendVirtualCurrency(cost, "purchase_building", new TransactionTracking(TransactionType.Purchase));
				return true;
			}

			return false;
		}

		/// <summary>
		/// Attaches the one handler that matches the building's current state, so the handler chain
		/// continues from wherever it stands, including buildings restored mid-construction.
		/// Demolished buildings are neither stored nor added to the grid. The added event fires
		/// last, so listeners already find the building in the list and the grid.
		/// </summary>
		public void PlaceBuilding(Building building)
		{
			switch (building.Construction.State)
			{
				case ConstructionState.Constructing:
					building.Construction.ConstructionFinishedEvent += OnBuildingConstructionFinished;
					break;
				case ConstructionState.Constructed:
					building.Construction.ConstructionCompletedEvent += OnBuildingConstructionCompleted;
					break;
				case ConstructionState.Completed:
					building.Construction.DemolishStartedEvent += OnBuildingDemolishStarted;
					break;
				case ConstructionState.Demolishing:
					building.Construction.DemolishCompletedEvent += OnBuildingDemolishCompleted;
					break;
				case ConstructionState.Demolished:
					return;
			}

			switch (building.UpgradeLevel.State)
			{
				case UpgradeState.Completed:
					building.UpgradeLevel.UpgradeStartedEvent += OnBuildingUpgradeStarted;
					break;
				case UpgradeState.Upgrading:
					building.UpgradeLevel.UpgradeCompletedEvent += OnBuildingUpgradeCompleted;
					break;
			}

			_buildings.Add(building);
			Grid.AddGridObject(building);

			FireBuildingAddedEvent(building);
		}

		/// <summary>
		/// After adding the road, marks any CheckForRoad building that FindGridObject returns at
		/// one of the four cells sharing an edge with the road's index as having a road.
		/// </summary>
		public void PlaceRoad(Road road)
		{
			_roads.Add(road);
			Grid.AddGridObject(road);

			FireRoadAddedEvent(road);

			// Check for new road on the adjacent buildings
			GridIndex i = road.Area.Index;
			GridIndex[] iAdjacents = { new GridIndex(i.U + 1, i.V), new GridIndex(i.U - 1, i.V), new GridIndex(i.U, i.V + 1), new GridIndex(i.U, i.V - 1) };
			int iAdjacentCount = iAdjacents.Length;
			for (int iAdjacent = 0; iAdjacent < iAdjacentCount; iAdjacent++)
			{
				IGridObject adjacentObject = Grid.FindGridObject(iAdjacents[iAdjacent]);

				Building adjacentBuilding = adjacentObject as Building;

				if (adjacentBuilding != null && adjacentBuilding.Props.CheckForRoad)
					adjacentBuilding.HasRoad = true;
			}
		}

		/// <summary>
		/// Mirrors PlaceBuilding: detaches the handler the current state would have attached, so no
		/// callback reaches the island after removal.
		/// </summary>
		public void RemoveBuilding(Building building)
		{
			switch (building.Construction.State)
			{
				case ConstructionState.Constructing:
					building.Construction.ConstructionFinishedEvent -= OnBuildingConstructionFinished;
					break;
				case ConstructionState.Constructed:
					building.Construction.ConstructionCompletedEvent -= OnBuildingConstructionCompleted;
					break;
				case ConstructionState.Completed:
					building.Construction.DemolishStartedEvent -= OnBuildingDemolishStarted;
					break;
				case ConstructionState.Demolishing:
					building.Construction.DemolishCompletedEvent -= OnBuildingDemolishCompleted;
					break;
				case ConstructionState.Demolished:
					break;
			}

			switch (building.UpgradeLevel.State)
			{
				case UpgradeState.Completed:
					building.UpgradeLevel.UpgradeStartedEvent -= OnBuildingUpgradeStarted;
					break;
				case UpgradeState.Upgrading:
					building.UpgradeLevel.UpgradeCompletedEvent -= OnBuildingUpgradeCompleted;
					break;
			}

			_buildings.Remove(building);
			Grid.RemoveGridObject(building);

			FireBuildingRemovedEvent(building);
		}

		/// <summary>
		/// Neighbours are recomputed with HasAdjacentRoad rather than simply cleared, because
		/// another road may still touch them. This road is already out of _roads, so it no longer
		/// counts.
		/// </summary>
		public void RemoveRoad(Road road)
		{
			_roads.Remove(road);
			Grid.RemoveGridObject(road);

			FireRoadRemovedEvent(road);

			// Check for removed road on the adjacent buildings
			GridIndex i = road.Area.Index;
			GridIndex[] iAdjacents = { new GridIndex(i.U + 1, i.V), new GridIndex(i.U - 1, i.V), new GridIndex(i.U, i.V + 1), new GridIndex(i.U, i.V - 1) };
			int iAdjacentCount = iAdjacents.Length;
			for (int iAdjacent = 0; iAdjacent < iAdjacentCount; iAdjacent++)
			{
				IGridObject adjacentObject = Grid.FindGridObject(iAdjacents[iAdjacent]);

				Building adjacentBuilding = adjacentObject as Building;

				if (adjacentBuilding != null && adjacentBuilding.Props.CheckForRoad)
					adjacentBuilding.HasRoad = HasAdjacentRoad(adjacentBuilding.Area);
			}
		}

		/// <summary>
		/// Captures the old index before MoveTo so listeners get both positions, and recomputes
		/// HasRoad for the new area.
		/// </summary>
		public void MoveBuilding(Building building, GridIndex newIndex)
		{
			GridIndex oldIndex = building.Area.Index;

			building.MoveTo(newIndex);

			if (building.Props.CheckForRoad)
				building.HasRoad = HasAdjacentRoad(building.Area);

			FireBuildingMovedEvent(building, oldIndex);
		}
		#endregion

		#region Building, Road Grid Methods

		/// <summary>
		/// Checks only the grid's bounds, not whether the expansions are unlocked or the cells
		/// free.
		/// </summary>
		public bool IsWithinBounds(GridArea area)
		{
			return Grid.Area.IsWithinBounds(area.Index, area.Size);
		}
		public bool IsWithinBounds(GridIndex index, GridSize size)
		{
			return Grid.Area.IsWithinBounds(index, size);
		}

		/// <summary>
		/// Open means unlocked by the expander and free on the grid; ignoreObject lets an object's
		/// own cells be left out of the occupancy check.
		/// </summary>
		public bool IsOpenArea(GridArea area, ElementType checkElement = ElementType.None, IGridObject ignoreObject = null)
		{
			return Expander.IsOpenArea(area) && Grid.IsOpenArea(area, checkElement, ignoreObject);
		}

		public bool IsOpenArea(GridIndex index, GridSize size, ElementType checkElement = ElementType.None, IGridObject ignoreObject = null)
		{
			return Expander.IsOpenArea(index, size) && Grid.IsOpenArea(index, size, checkElement, ignoreObject);
		}

		/// <summary>
		/// Scans every road and tests the four cells that share an edge with its index. Example: a
		/// road at (5,5) counts for an area covering (6,5) but not for one touching only (6,6).
		/// </summary>
		public bool HasAdjacentRoad(GridArea area)
		{
			int count = RoadCount;
			for (int i = 0; i < count; i++)
			{
				Road road = GetRoad(i);
				GridIndex index = road.Area.Index;

				if (area.IsOverlapping(index.U + 1, index.V) ||
					area.IsOverlapping(index.U - 1, index.V) ||
					area.IsOverlapping(index.U, index.V + 1) ||
					area.IsOverlapping(index.U, index.V - 1))
						return true;
			}

			return false;
		}

		#endregion

		/// <summary>
		/// Start buildings use level-1 properties and begin Constructed, so PlaceBuilding attaches
		/// the construction-completed handler; each one's open flag comes from the expander at its
		/// position.
		/// </summary>
		void BuildStartBuildings(Properties properties, Balance balance, TimeKeeper time, VideoAds videoAds, PopupManager popupManager, NotificationScheduler notificationScheduler)
		{
			List<StartBuildingProperties> startBuildings = properties.StartBuildings;
			int count = startBuildings.Count;
			for (int i = 0; i < count; i++)
			{
				StartBuildingProperties startBuilding = startBuildings[i];
				bool isOpen = Expander.IsOpenIndex(startBuilding.Position);
				BuildingProperties props = properties.GetProperties<BuildingProperties>(startBuilding.BuildingName, 1);
				PlaceBuilding(new Building(props, ConstructionState.Constructed, startBuilding.Position, startBuilding.IsFlipped, isOpen, properties, balance, time, videoAds, this, popupManager, notificationScheduler));
			}
		}

		void BuildStartRoads(Properties properties)
		{
			List<StartRoadProperties> startRoads = properties.StartRoads;
			int count = startRoads.Count;
			for (int i = 0; i < count; i++)
			{
				StartRoadProperties startRoad = startRoads[i];
				PlaceRoad(new Road(this, startRoad.Position, startRoad.RoadType, startRoad.Variation));
			}
		}

		/// <summary>
		/// Construction chain: finished, then completed, then demolish started, then demolish
		/// completed. Each handler removes itself and subscribes the next, so a building holds one
		/// construction subscription at a time.
		/// </summary>
		void OnBuildingConstructionFinished(ConstructionSite constructionSite)
		{
			constructionSite.ConstructionFinishedEvent -= OnBuildingConstructionFinished;
			constructionSite.ConstructionCompletedEvent += OnBuildingConstructionCompleted;

			FireConstructionStateChangedEvent(constructionSite.Building);
		}

		void OnBuildingConstructionCompleted(ConstructionSite constructionSite)
		{
			constructionSite.ConstructionCompletedEvent -= OnBuildingConstructionCompleted;
			constructionSite.DemolishStartedEvent += OnBuildingDemolishStarted;

			FireConstructionStateChangedEvent(constructionSite.Building);
		}

		/// <summary>
		/// Started and completed handlers hand over to each other in a cycle, so repeated upgrades
		/// keep being reported.
		/// </summary>
		void OnBuildingUpgradeStarted(UpgradeLevel upgradeLevel)
		{
			upgradeLevel.UpgradeStartedEvent -= OnBuildingUpgradeStarted;
			upgradeLevel.UpgradeCompletedEvent += OnBuildingUpgradeCompleted;

			FireUpgradeStateChangedEvent(upgradeLevel.Building);
		}

		void OnBuildingUpgradeCompleted(UpgradeLevel upgradeLevel)
		{
			upgradeLevel.UpgradeCompletedEvent -= OnBuildingUpgradeCompleted;
			upgradeLevel.UpgradeStartedEvent += OnBuildingUpgradeStarted;

			FireUpgradeStateChangedEvent(upgradeLevel.Building);
		}

		void OnBuildingDemolishStarted(ConstructionSite constructionSite)
		{
			constructionSite.DemolishStartedEvent -= OnBuildingDemolishStarted;
			constructionSite.DemolishCompletedEvent += OnBuildingDemolishCompleted;

			FireConstructionStateChangedEvent(constructionSite.Building);
		}

		/// <summary>
		/// The state-change event fires while the building is still on the island; RemoveBuilding
		/// then takes it off and raises BuildingRemovedEvent.
		/// </summary>
		void OnBuildingDemolishCompleted(ConstructionSite constructionSite)
		{
			constructionSite.DemolishCompletedEvent -= OnBuildingDemolishCompleted;

			FireConstructionStateChangedEvent(constructionSite.Building);
			RemoveBuilding(constructionSite.Building);
		}

		/// <summary>
		/// Only buildings found in the expansion's area that are still locked are unlocked; roads
		/// are ignored.
		/// </summary>
		void OnExpansionUnlocked(Expansion expansion)
		{
			List<IGridObject> objectsWithinBounds = Grid.GetInArea(expansion.Area);
			int objectsWithinBoundsCount = objectsWithinBounds.Count;
			for (int i = 0; i < objectsWithinBoundsCount; i++)
			{
				Building building = objectsWithinBounds[i] as Building;
				if (building != null && !building.Unlocked)
					building.Unlock();
			}
		}

		/// <summary>
		/// Uses the longest remaining real time of any commercial building's next profit, so the
		/// single notification lands when every pending profit is due. Example: remaining times of
		/// 120 and 300 seconds give one notification at about 300. With nothing pending, max stays
		/// at -1 and an empty array is returned.
		/// </summary>
		public Notification[] Notifications
		{
			get 
			{
				double max = -1;

				for (int i = 0; i < _buildings.Count; i++)
				{
					var building = _buildings[i];
					
					if (building.Commercial != null)
					{
						var profitAction = building.Commercial.NextProfitAction;

						if (profitAction != null)
						{
							double remaining = profitAction.RemainingRealTimeSeconds;

							if (remaining > max)
								max = remaining;
						}
					}
				}

				if (max > 0)
					return new Notification[] { new Notification(NotificationGroup.CommercialBuilding, MathUtils.RoundToInt(max), Localization.Key("notification_commercial_buildings_ready").Translate()) };

				return new Notification[0];
			}
		}

		#region Resolving Dependencies

		/// <summary>
		/// Finishes an island built from storage: attaches state handlers, resolves each building
		/// and road, and then builds the grid and services. No BuildingAdded or RoadAdded events
		/// fire here.
		/// </summary>
		public void ResolveDependencies(Game game)
		{
			// GENERATE ___________________________________________________
			List<IGridObject> iGridObjects = new List<IGridObject>();

			// RESOLVE BUILDINGS __________________________________________
			for (int i = 0; i < _buildings.Count; i++)
			{
				var building = _buildings[i];

				// Add delegates
				switch (building.Construction.State)
				{
					case ConstructionState.Constructing:
						building.Construction.ConstructionFinishedEvent += OnBuildingConstructionFinished;
						break;
					case ConstructionState.Constructed:
						building.Construction.ConstructionCompletedEvent += OnBuildingConstructionCompleted;
						break;
					case ConstructionState.Completed:
						building.Construction.DemolishStartedEvent += OnBuildingDemolishStarted;
						break;
					case ConstructionState.Demolishing:
						building.Construction.DemolishCompletedEvent += OnBuildingDemolishCompleted;
						break;
					case ConstructionState.Demolished:
						// Demolished buildings are dropped in place; decrementing i makes the
						// following element, now shifted into slot i, the next one checked.
						// Example: with [A, B, C] where B is demolished, i goes from 1 to 0 and
						// the loop continues at 1 with C.
						_buildings.RemoveAt(i);
						i--;
						continue;
				}

				switch (building.UpgradeLevel.State)
				{
					case UpgradeState.Completed:
						building.UpgradeLevel.UpgradeStartedEvent += OnBuildingUpgradeStarted;
						break;
					case UpgradeState.Upgrading:
						building.UpgradeLevel.UpgradeCompletedEvent += OnBuildingUpgradeCompleted;
						break;
				}

				building.ResolveDependencies(game);

				// Generate
				iGridObjects.Add(building);
			}

			// RESOLVE ROADS __________________________________________
			for (int i = 0; i < _roads.Count; i++)
			{
				var road = _roads[i];

				road.ResolveDependencies(this);

				// Generate
				iGridObjects.Add(road);
			}

			// RESOLVE DEPENDENCIES _______________________________________
			_balance = game.Balance;
			// Set before Expander.ResolveDependencies, which reads _gameStats.LevelStats.
			_gameStats = game.GameStats;

			// Generators
			Grid = new IsometricGrid(IslandTiles.GridElements, iGridObjects);
			CameraOperator = new CameraOperator();
			Population = new Population(game.Props, this, game.Balance.XPLevel);
			Expander.ResolveDependencies(Grid, Population, game.Balance, game.Props, _gameStats.LevelStats, game.PopupManager);
			// Unlike the first constructor, the expander here also receives Population, which must
			// therefore be created before this call.
			Expander.ExpansionUnlockedEvent += OnExpansionUnlocked;
			RoadAgentSpawner = new RoadAgentSpawner(this, game.Time);
			BalloonGenerator = new BalloonGenerator(game.Balance, game.Time, RoadAgentSpawner, game.Props);

			game.NotificationScheduler.RegisterNotificationBearer(this);
		}

		#endregion

		/// <summary>
		/// Reuses the loaded dictionary, so keys not written here keep their values; a new island
		/// gets a fresh dictionary on its first save. The keys match those the loading constructor
		/// reads.
		/// </summary>
		public StorageDictionary Serialize()
		{
			if (_storage == null)
				_storage = new StorageDictionary();

			_storage.Set(BuildingsKey, _buildings);
			_storage.Set(RoadsKey, _roads);
			_storage.Set(ExpanderKey, Expander);

			return _storage;
		}

		/// <summary>
		/// The setter fires only on a real change, so assigning the same value twice raises the
		/// event once.
		/// </summary>
		public bool ShowUpgradeLevelBalloons
		{
			get
			{
				return _showUpgradeLevelBalloons;
			}
			set
			{
				if (value != _showUpgradeLevelBalloons)
				{
					_showUpgradeLevelBalloons = value;
					FireUpgradeLevelBalloonEvent(_showUpgradeLevelBalloons);
				}
			}
		}

		/// <summary>
		/// Same change-only rule as ShowUpgradeLevelBalloons, raising HideBuildingSpritesEvent.
		/// </summary>
		public bool HideBuildingSprites
		{
			get
			{
				return _hideBuildingSprites;
			}
			set
			{
				if (value != _hideBuildingSprites)
				{
					_hideBuildingSprites = value;
					FireHideBuildingSpritesEvent(_hideBuildingSprites);
				}
			}
		}
	}
}
