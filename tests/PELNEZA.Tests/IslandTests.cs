/*
 * Checks the island's rules by driving a full set of game objects with no scene. The nested World
 * builds the balance, clock, ads, notifications and island the same way for every test; the tests
 * then buy, build, tick and read counts and currencies back. Time moves only through Run, which
 * ticks the shared TimeKeeper in fixed steps, so construction, hiring, profit, traffic and
 * balloons advance only as far as a test runs the clock. The storage test serializes a whole Game,
 * builds a new one from that dictionary and resolves its dependencies before it reads the island.
 */
using System;
using System.IO;
using PELNEZA;
using Xunit;

public class IslandTests
{
    /// <summary>
    /// One Properties instance is shared by every World and every test, since each test reads it
    /// and none changes it.
    /// </summary>
    static readonly Properties Props = new Properties(null, 0);

    // The island as Game builds it, from the shipped balance and tile file.
    class World
    {
        /// <summary>
        /// The objects a Game would own, wired by hand in the constructor; Balance, VideoAds,
        /// Notifications and Island depend on the ones above them, so they are built there in that
        /// order.
        /// </summary>
        public GameStats Stats = new GameStats();
        public TimeKeeper Time = new TimeKeeper();
        public PopupManager PopupManager = new PopupManager();
        public Balance Balance;
        public VideoAds VideoAds;
        public NotificationScheduler Notifications;
        public Island Island;

        public World()
        {
            // Points PELNEZA_DATA_PATH at a new folder under the temp path, named with a fresh
            // Guid, before anything is built, so no two worlds share one folder.
            Environment.SetEnvironmentVariable("PELNEZA_DATA_PATH", Path.Combine(Path.GetTempPath(), "pelneza-island-" + Guid.NewGuid()));
            var settings = new Settings();
            Balance = new Balance(Props, Stats);
            VideoAds = new VideoAds(Props.GameProperties, settings, Stats, new SessionRestarter(Props.GameProperties));
            Notifications = new NotificationScheduler(Props.NotificationProperties, PopupManager, settings);
            Island = new Island(Props, Balance, Time, VideoAds, Stats, PopupManager, Notifications);
        }

        /// <summary>
        /// Cash as a plain number; a new world starts at 1000, which GoldOnlyBuildingPaysGold
        /// confirms when a gold purchase leaves it unchanged.
        /// </summary>
        public long Cash => Balance.GetValue(CurrencyType.Cash);

        /// <summary>
        /// Builds a level-1 building of the named kind at grid index (u, v) without placing it;
        /// state and unlocked let a test create a building that is already built or that sits on
        /// locked land.
        /// </summary>
        public Building NewBuilding(string name, int u, int v, ConstructionState state = ConstructionState.Constructing, bool unlocked = true)
        {
            return new Building(Props.GetProperties<BuildingProperties>(name, 1), state, new GridIndex(u, v), false, unlocked,
                Props, Balance, Time, VideoAds, Island, PopupManager, Notifications);
        }

        /// <summary>
        /// Buys and places in one step and fails the test at once if the island refuses, so later
        /// asserts never run on an unplaced building.
        /// </summary>
        public Building Buy(string name, int u, int v)
        {
            Building building = NewBuilding(name, u, v);
            Assert.True(Island.BuyAndPlaceBuilding(building));
            return building;
        }

        // The clock runs in steps, as frames would advance it.
        public void Run(double seconds, double step = 1)
        {
            // With step 1, Run(9) ticks nine times and Run(59) ticks 59 times; Run(0.5, 0.5) ticks
            // once by half a second.
            for (double t = 0; t < seconds; t += step)
                Time.Tick(step);
        }
    }

    // Start layout: house (9,9), kiosk (13,9), a road along v 11 from u 8 to 23, expansions (1,1) and (2,1).
    [Fact]
    public void NewIslandHasStartBuildingsRoadsAndExpansions()
    {
        var w = new World();

        // Two start buildings, and 16 road tiles, which is u 8 to 23 inclusive.
        Assert.Equal(2, w.Island.BuildingCount);
        Assert.Equal(16, w.Island.RoadCount);
        Assert.Equal(2, w.Island.Expander.ExpansionCount);
        Assert.True(w.Island.Expander.LockedExpansionCount > 0);
        // The house stands at (9,9) yet is found at (10,10), because it covers more than its index
        // tile.
        var house = (Building)w.Island.Grid.FindGridObject(new GridIndex(10, 10));
        Assert.Equal("smallHouse", house.Props.BuildingName);
        Assert.True(house.Unlocked && house.HasRoad);
        Assert.Equal(ConstructionState.Completed, house.Construction.State);
        Assert.IsType<Road>(w.Island.Grid.FindGridObject(new GridIndex(23, 11)));
        // (16,8) lies on open land and (24,8) on a locked expansion, which
        // BoughtExpansionUnlocksItsBuildings later buys.
        Assert.True(w.Island.IsOpenArea(new GridIndex(16, 8), new GridSize(2, 2)));
        Assert.False(w.Island.IsOpenArea(new GridIndex(24, 8), new GridSize(2, 2)));

        // A grid that is no whole number of expansion blocks keeps its part blocks at the edge.
        var land = new ElementType[20, 20];
        for (int u = 0; u < 20; u++)
            for (int v = 0; v < 20; v++)
                land[u, v] = ElementType.Land;
        var expander = new Expander(new IsometricGrid(land), w.Balance, Props, w.Stats.LevelStats, w.PopupManager);
        Assert.True(expander.IsOpenIndex(new GridIndex(17, 9)));
        Assert.Equal(ExpansionState.Locked, expander.GetExpansionAt(new GridIndex(17, 17)).State);
    }

    [Fact]
    public void BuyAndPlaceBuildingChargesAndPlaces()
    {
        var w = new World();
        // The house's size comes from the shipped properties, so the test holds for whatever
        // footprint the balance gives it.
        var size = Props.GetProperties<BuildingProperties>("smallHouse", 1).BuildingSize;

        GridIndex free = w.Island.FindFreeGridIndex(new GridPoint(10, 10), size);
        Assert.True(w.Island.IsOpenArea(free, size));
        Building building = w.Buy("smallHouse", free.U, free.V);

        // 1000 start cash minus 900 left means a smallHouse costs 100 cash.
        Assert.Equal(900, w.Cash);
        Assert.Equal(3, w.Island.BuildingCount);
        Assert.Same(building, w.Island.Grid.FindGridObject(free));
        Assert.Equal(ConstructionState.Constructing, building.Construction.State);
        Assert.Equal(1, w.Stats.BoughtResidentialBuildings);
    }

    [Fact]
    public void BuyWithoutMoneyReturnsFalseAndLeavesIslandUnchanged()
    {
        var w = new World();
        // Leaves 50 cash, below the house's 100, so the purchase that follows must fail.
        w.Balance.SpendCurrencies(new Currency(CurrencyType.Cash, 950), false, new TransactionTracking(TransactionType.Purchase));

        Assert.False(w.Island.BuyAndPlaceBuilding(w.NewBuilding("smallHouse", 16, 8)));

        Assert.Equal(50, w.Cash);
        Assert.Equal(2, w.Island.BuildingCount);
        // A failed purchase places nothing: cash, building count and the tile all stay as they
        // were.
        Assert.Null(w.Island.Grid.FindGridObject(new GridIndex(16, 8)));
    }

    // Past maxFacilities, or with maxFacilities 0, a building costs its gold price.
    [Fact]
    public void GoldOnlyBuildingPaysGold()
    {
        var w = new World();

        Assert.True(w.Island.BuyAndPlaceBuilding(w.NewBuilding("statue", 16, 8)));

        // Only gold is charged for the statue; cash stays at its starting 1000.
        Assert.Equal(10, w.Balance.GetValue(CurrencyType.Gold));
        Assert.Equal(1000, w.Cash);
    }

    [Fact]
    public void FindFreeGridIndexCentresOnAFreeSpotOrSearchesOpenLand()
    {
        var w = new World();
        var size = new GridSize(2, 2);

        // A free 2×2 spot around point (17,9) starts at the point minus half the size: (17,9) −
        // (1,1) = (16,8).
        Assert.Equal(new GridIndex(16, 8), w.Island.FindFreeGridIndex(new GridPoint(17, 9), size));

        // A point in locked land: the search spirals out to land that is open.
        GridIndex index = w.Island.FindFreeGridIndex(new GridPoint(30, 30), size);
        Assert.True(w.Island.IsOpenArea(index, size));
        // The nearest open expansion to a locked block lies where the search found it.
        Expander.NearestExpansion nearest = w.Island.Expander.GetNearestExpansion(32, 32, size, new GridIndex(30, 30), w.Island.Expander.CreateInvalidNearestExpansion());
        Assert.True(w.Island.Expander.IsOpenArea(new GridIndex(nearest.Center - size.Half), size));
    }

    [Fact]
    public void ConstructionRunsToItsEndAndCompletes()
    {
        var w = new World();
        Building house = w.Buy("smallHouse", 16, 8);
        int changes = 0;
        // Counts each construction state change the island reports.
        w.Island.ConstructionStateChangedEvent += b => changes++;

        // After 9 one-second ticks the house is still under construction; the 10th tick finishes
        // it, so a smallHouse takes 10 seconds.
        w.Run(9);
        Assert.Equal(ConstructionState.Constructing, house.Construction.State);
        w.Run(1);

        Assert.Equal(ConstructionState.Completed, house.Construction.State);
        // Two events reach the handler before the house reaches Completed.
        Assert.Equal(2, changes);
    }

    [Fact]
    public void ConstructionNeedsItsMaterialsPaid()
    {
        var w = new World();
        Building apartment = w.Buy("apartment", 16, 8);
        w.Run(60);
        // An apartment stops at Constructed after its timer runs out; it needs materials before it
        // can be completed.
        Assert.Equal(ConstructionState.Constructed, apartment.Construction.State);

        apartment.Construction.CompleteBuilding(false);
        // With no wood in the balance, CompleteBuilding leaves the state unchanged.
        Assert.Equal(ConstructionState.Constructed, apartment.Construction.State);

        w.Balance.EarnCurrencies(new Currency("wood", 5), null);
        apartment.Construction.CompleteBuilding(false);
        Assert.Equal(ConstructionState.Completed, apartment.Construction.State);
        // Completing takes all 5 wood, leaving none.
        Assert.Equal(0, w.Balance.GetValue("wood"));
    }

    [Fact]
    public void SpeedUpFinishesConstruction()
    {
        var w = new World();
        Building house = w.Buy("smallHouse", 16, 8);

        // SpeedUp completes the house at once and is paid in gold; the world ends with 19 gold.
        Assert.True(house.Construction.ConstructionProcess.SpeedUp());

        Assert.Equal(ConstructionState.Completed, house.Construction.State);
        Assert.Equal(19, w.Balance.GetValue(CurrencyType.Gold));
    }

    [Fact]
    public void UpgradeRaisesLevelAndCapacity()
    {
        var w = new World();
        // Index 0 is the start house, and index 1 is the kiosk.
        Building house = w.Island.GetBuilding(0);
        long cap = w.Island.Population.PopulationCap;

        Assert.True(house.UpgradeLevel.CanUpgrade);
        house.UpgradeLevel.StartUpgrade();
        // Starting the upgrade charges 150 cash at once (1000 → 850).
        Assert.Equal(850, w.Cash);
        Assert.False(house.UpgradeLevel.CanUpgrade);
        // A second StartUpgrade while one is running throws rather than charging again.
        Assert.Throws<InvalidOperationException>(() => house.UpgradeLevel.StartUpgrade());
        w.Run(30);

        Assert.Equal(1, house.UpgradeLevel.Level);
        Assert.Equal(UpgradeState.Completed, house.UpgradeLevel.State);
        // After 30 seconds the upgrade is done at level 1 and the house holds 3 more residents.
        Assert.Equal(cap + 3, w.Island.Population.PopulationCap);
    }

    [Fact]
    public void ShopHiresStaffAndPaysProfitOncePerPeriod()
    {
        var w = new World();
        CommercialBuilding kiosk = w.Island.GetBuilding(1).Commercial;

        w.Run(60);
        // The kiosk hires 2 staff within the first minute, and the island's employee count matches
        // them.
        Assert.Equal(2, kiosk.Employees);
        Assert.Equal(2, w.Island.Population.CurrentEmployees);
        w.Run(60);

        long cash = w.Cash;
        Assert.True(kiosk.CollectProfit());
        // One period's profit is 20 cash; it can be collected only once until the next 60-second
        // period ends.
        Assert.Equal(cash + 20, w.Cash);
        Assert.False(kiosk.CollectProfit());
        w.Run(59);
        // 59 seconds after a collection is still too early; the 60th second makes profit ready
        // again.
        Assert.False(kiosk.CollectProfit());
        w.Run(1);
        Assert.True(kiosk.CollectProfit());
    }

    [Fact]
    public void ShopWithoutRoadMakesNoProfit()
    {
        var w = new World();
        // (16,4) touches no road, so the kiosk never gets road access.
        Building kiosk = w.Buy("kiosk", 16, 4);
        w.Run(10);
        Assert.False(kiosk.HasRoad);

        w.Run(300);

        // Staff are still hired without a road, but no profit accrues even after 300 seconds.
        Assert.True(kiosk.Commercial.Employees > 0);
        Assert.False(kiosk.Commercial.CollectProfit());
    }

    [Fact]
    public void PopulationHappinessAndEmployeesFollowBuildings()
    {
        var w = new World();
        Population population = w.Island.Population;
        Assert.Equal(20, population.CurrentHappiness);
        // A new island starts at happiness 20 with room for the start house's 5 residents.
        Assert.Equal(5, population.PopulationCap);

        w.Run(60);
        // One minute fills the house to its cap of 5.
        Assert.Equal(5, population.CurrentPopulation);

        // Community happiness needs a road; a decoration without road check counts at once.
        Building fountain = w.Buy("fountain", 12, 13);
        w.Buy("tree", 14, 14);
        w.Run(20);
        Assert.Equal(ConstructionState.Completed, fountain.Construction.State);
        // The tree adds 2 (20 → 22) while the fountain has no road yet.
        Assert.Equal(22, population.CurrentHappiness);
        w.Island.PlaceRoad(new Road(w.Island, new GridIndex(12, 12), RoadType.Road));
        // The road at (12,12) reaches the fountain, which then adds its 10 (22 → 32).
        Assert.Equal(32, population.CurrentHappiness);
    }

    [Fact]
    public void ResidentsStopAtHappiness()
    {
        var w = new World();
        for (int i = 0; i < 3; i++)
            w.Buy("house", 16 + 2 * i, 9);

        w.Run(300);

        Assert.Equal(20, w.Island.Population.CurrentPopulation);
        // The cap rises to 35, the start house's 5 plus 30 for the three houses, but residents
        // stop at 20, the current happiness.
        Assert.Equal(35, w.Island.Population.PopulationCap);
    }

    [Fact]
    public void DemolishRemovesBuilding()
    {
        var w = new World();
        w.Run(60);
        Building house = w.Island.GetBuilding(0);
        Assert.Equal(5, w.Island.Population.CurrentPopulation);

        house.Construction.StartDemolishingBuilding();
        // Starting demolition moves the residents out at once, while the building itself stays
        // until its demolition time has run.
        Assert.Equal(0, w.Island.Population.CurrentPopulation);
        w.Run(10);

        Assert.Equal(1, w.Island.BuildingCount);
        Assert.Null(w.Island.Grid.FindGridObject(new GridIndex(9, 9)));
        // After 10 seconds the house and its capacity are gone, leaving only the kiosk.
        Assert.Equal(0, w.Island.Population.PopulationCap);

        // Buildings taken away before they are built were never counted, and take nothing off.
        long jobs = w.Island.Population.TotalJobs;
        w.Island.RemoveBuilding(w.Buy("smallHouse", 16, 8));
        w.Island.RemoveBuilding(w.Buy("kiosk", 18, 8));
        Assert.Equal(0, w.Island.Population.PopulationCap);
        Assert.Equal(jobs, w.Island.Population.TotalJobs);
    }

    [Fact]
    public void RoadsBuildAndRemoveWithTilesFollowingNeighbours()
    {
        var w = new World();
        var builder = new RoadBuilder(w.Island);
        // (8,11) is the west end of the start road: it links on its NW side and has nothing on NE.
        Road end = (Road)w.Island.Grid.FindGridObject(new GridIndex(8, 11));
        Assert.Equal(RoadType.None, end.Tile.NE);
        Assert.Equal(RoadType.Road, end.Tile.NW);

        builder.EnableBuildMode(RoadType.Road);
        // Locked land, and a tile taken by a building.
        builder.PlaceRoad(new GridIndex(7, 11));
        builder.PlaceRoad(new GridIndex(9, 9));
        Assert.Equal(16, w.Island.RoadCount);
        builder.PlaceRoad(new GridIndex(8, 12));
        Assert.Equal(17, w.Island.RoadCount);
        // Placing a road at (8,12) updates the neighbouring end tile, which now links NE.
        Assert.Equal(RoadType.Road, end.Tile.NE);

        builder.ChangeRoadType(RoadType.Path);
        // A path on a road tile makes a crossing of both types instead of replacing it, and the
        // neighbour's NE side carries both flags.
        builder.PlaceRoad(new GridIndex(8, 12));
        var crossing = (Road)w.Island.Grid.FindGridObject(new GridIndex(8, 12));
        Assert.True(crossing.IsCrossing);
        Assert.Equal(RoadType.Road | RoadType.Path, end.Tile.NE);
        // A crossing takes no further road.
        Assert.False(builder.CanPlaceRoadAt(new GridIndex(8, 12)));

        builder.ChangeRoadType(RoadType.None);
        // Building with type None removes the road, and the neighbour's NE link clears with it.
        builder.PlaceRoad(new GridIndex(8, 12));
        Assert.Equal(16, w.Island.RoadCount);
        Assert.Equal(RoadType.None, end.Tile.NE);
    }

    [Fact]
    public void RemovingRoadTakesRoadAccessAway()
    {
        var w = new World();
        Building house = w.Island.GetBuilding(0);

        w.Island.RemoveRoad((Road)w.Island.Grid.FindGridObject(new GridIndex(9, 11)));
        // With (9,11) gone the house still reaches the road through (10,11); it loses access only
        // when both tiles are removed.
        Assert.True(house.HasRoad);
        w.Island.RemoveRoad((Road)w.Island.Grid.FindGridObject(new GridIndex(10, 11)));

        Assert.False(house.HasRoad);
    }

    [Fact]
    public void BoughtExpansionUnlocksItsBuildings()
    {
        var w = new World();
        Expansion expansion = w.Island.Expander.GetExpansionAt(new GridIndex(24, 8));
        // The house stands on locked land, so it is placed as already Constructed and starts
        // locked.
        Building house = w.NewBuilding("smallHouse", 25, 9, ConstructionState.Constructed, w.Island.Expander.IsOpenIndex(new GridIndex(25, 9)));
        w.Island.PlaceBuilding(house);
        Assert.False(house.Unlocked);
        int locked = w.Island.Expander.LockedExpansionCount;

        Assert.True(expansion.Purchase(CurrencyType.Cash));

        // The expansion costs the whole 1000 start cash.
        Assert.Equal(0, w.Cash);
        Assert.Equal(ExpansionState.Unlocked, expansion.State);
        Assert.True(house.Unlocked);
        Assert.True(w.Island.IsOpenArea(new GridIndex(27, 12), new GridSize(2, 2)));
        Assert.Equal(3, w.Island.Expander.ExpansionCount);
        // Buying a block may reveal new neighbouring locked blocks, so the locked count can fall
        // by at most one.
        Assert.True(w.Island.Expander.LockedExpansionCount >= locked - 1);
        // A block that is already unlocked cannot be bought twice.
        Assert.False(expansion.Purchase(CurrencyType.Cash));
    }

    [Fact]
    public void CarsDriveAlongTheRoads()
    {
        var w = new World();
        w.Run(2);
        RoadAgentSpawner spawner = w.Island.RoadAgentSpawner;
        // Two seconds in, one car is on the road.
        Assert.Equal(1, spawner.RoadAgentCount);
        RoadAgent car = spawner.GetRoadAgent(0);
        GridPoint start = car.GridPosition;

        for (int i = 0; i < 40; i++)
        {
            w.Run(0.5, 0.5);
            // Checked every half second for 20 seconds: the car's position is always on a road
            // tile.
            Assert.IsType<Road>(w.Island.Grid.FindGridObject(car.GridPosition));
        }

        Assert.NotEqual((start.U, start.V), (car.GridPosition.U, car.GridPosition.V));
        // By the end it has moved, and four cars are driving.
        Assert.Equal(4, spawner.RoadAgentCount);
    }

    [Fact]
    public void BalloonAppearsOnACarAndPays()
    {
        var w = new World();
        // 50 XP is earned before the clock runs; balloons then appear between 60 and 120 seconds.
        w.Balance.EarnCurrencies(new Currency(CurrencyType.XP, 50), null);
        BalloonGenerator generator = w.Island.BalloonGenerator;
        Balloon created = null;
        generator.BalloonCreatedEvent += b => created = b;

        w.Run(59);
        Assert.Null(created);
        w.Run(61);

        Assert.NotNull(created);
        Assert.Equal(1, generator.BalloonCount);
        long before = w.Balance.GetValue(created.Reward.Name);
        created.Collect();
        // Collecting pays the balloon's own reward currency and amount, and removes the balloon.
        Assert.Equal(before + created.Reward.Amount, w.Balance.GetValue(created.Reward.Name));
        Assert.Equal(0, generator.BalloonCount);

        // At the maximum of 3 no more come, a level up there included.
        for (int i = 0; i < 900 && generator.BalloonCount < 3; i++)
            w.Run(1);
        Assert.Equal(3, generator.BalloonCount);
        // 100 more XP brings the level up; even so, 150 more seconds add no fourth balloon.
        w.Balance.EarnCurrencies(new Currency(CurrencyType.XP, 100), null);
        w.Run(150);
        Assert.Equal(3, generator.BalloonCount);
    }
}

public class IslandStorageTests
{
    [Fact]
    public void SavedIslandLoadsWithItsBuildingsRoadsExpansionsAndResidents()
    {
        Environment.SetEnvironmentVariable("PELNEZA_DATA_PATH", Path.Combine(Path.GetTempPath(), "pelneza-island-" + Guid.NewGuid()));
        var props = new Properties(null, 0);
        var game = new Game(props, new GameServer(), new Settings());
        // One minute lets the start house fill with its 5 residents before saving.
        for (int i = 0; i < 60; i++)
            game.Time.Tick(1);
        game.Island.Expander.GetExpansionAt(new GridIndex(24, 8)).Purchase(CurrencyType.Gold);
        // A path at (24,11), on the newly bought block, next to the end of the start road.
        game.Island.PlaceRoad(new Road(game.Island, new GridIndex(24, 11), RoadType.Path, 2));

        // The save round trip: Serialize, then a new Game from the same dictionary, then
        // ResolveDependencies to wire in props, server and settings before the island is used.
        var loaded = new Game(new StorageDictionary(game.Serialize().InternalDictionary));
        loaded.ResolveDependencies(props, new GameServer(), new Settings());
        Island island = loaded.Island;

        Assert.Equal(2, island.BuildingCount);
        // 16 start roads plus the path; 2 start expansions plus the bought one.
        Assert.Equal(17, island.RoadCount);
        Assert.Equal(3, island.Expander.ExpansionCount);
        Assert.True(island.IsOpenArea(new GridIndex(26, 12), new GridSize(2, 2)));
        Building house = (Building)island.Grid.FindGridObject(new GridIndex(9, 9));
        Assert.Equal(5, house.Residential.CurrentPopulation);
        Assert.Equal(5, island.Population.CurrentPopulation);
        Assert.True(house.HasRoad);
        Road path = (Road)island.Grid.FindGridObject(new GridIndex(24, 11));
        Assert.Equal(RoadType.Path, path.Type);
        // The path is stored as a path, and its tile links SE to the road it joins.
        Assert.Equal(RoadType.Road, path.Tile.SE);

        // A house saved while it is demolished holds its homes until it is gone.
        house.Construction.StartDemolishingBuilding();
        var reloaded = new Game(new StorageDictionary(loaded.Serialize().InternalDictionary));
        reloaded.ResolveDependencies(props, new GameServer(), new Settings());
        // A house saved mid-demolition still counts its capacity of 5 after loading.
        Assert.Equal(5, reloaded.Island.Population.PopulationCap);
        for (int i = 0; i < 70; i++)
            reloaded.Time.Tick(1);
        // 70 more seconds finish the demolition, and the capacity goes with the house.
        Assert.Equal(1, reloaded.Island.BuildingCount);
        Assert.Equal(0, reloaded.Island.Population.PopulationCap);
    }
}
