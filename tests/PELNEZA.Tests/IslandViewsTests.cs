/*
 * Checks how the island's views turn taps into game actions. Show builds a new city, shows a scene
 * whose root is the IslandView, hands the island, road builder and expander to that view and the
 * game to the demolisher view, then runs one frame. Tests tap either by calling OnPointerClick
 * directly with TapOnTile or by sending a real tap through an added EventSystem. They then check
 * both the game state (popups, roads, construction, balances) and what the views show (icons,
 * tints, removed views).
 */
using System.Linq;
using PELNEZA;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestCity;
using Object = UnityEngine.Object;

public class IslandViewsTests
{
    // A new city in a fresh data folder, shown by a scene whose root is the island's view.
    static IslandView Show(out Game game)
    {
        game = TestCity.New().Game;
        var view = TestCity.Show<IslandView>();
        view.Init(game.Island, game.RoadBuilder, game.Island.Expander);
        Object.FindObjectOfType<DemolisherView>().Init(game);
        // One 0.1-second frame runs before any test looks up a view.
        PlayerLoop.RunFrame(0.1f);
        return view;
    }

    /// <summary>
    /// Looked up on every access rather than cached.
    /// </summary>
    static GridView Grid => Object.FindObjectOfType<GridView>();

    [Fact]
    public void TappingABuildingWhileSpritesAreHiddenOpensItsInfo()
    {
        IslandView view = Show(out Game game);
        var house = (Building)game.Island.Grid.FindGridObject(new GridIndex(10, 10));

        PopupRequest opened = null;
        game.PopupManager.PopupOpenedEvent += r => opened = r;

        // With building sprites hidden, a tap on the tile still finds the building and opens its
        // info popup.
        game.Island.HideBuildingSprites = true;
        view.OnPointerClick(TapOnTile(10, 10));

        var request = Assert.IsType<BuildingInfoPopupRequest>(opened);
        Assert.Same(house, request.Building);
    }

    [Fact]
    public void ABuildingsIconsFollowItsConstructionAndItsTimerSpeedsItUp()
    {
        Show(out Game game);
        // 100 gold to pay for the speed-up that the timer icon triggers.
        game.Balance.EarnCurrencies(new Currency(CurrencyType.Gold, 100), this);
        var kiosk = new Building(game.Props.GetProperties<BuildingProperties>("kiosk", 1), ConstructionState.Constructing, new GridIndex(16, 8), false, true,
            game.Props, game.Balance, game.Time, game.VideoAds, game.Island, game.PopupManager, game.NotificationScheduler);
        Assert.True(game.Island.BuyAndPlaceBuilding(kiosk));
        var icons = Grid.GetGridObjectView(kiosk).GetComponent<OverlayIconManager>();
        // A building under construction shows the timer icon that offers a speed-up.
        Assert.IsType<OverlayCurrencyWithSpeedupAmountIcon>(icons.GetIcon(OverlayIconType.TimerWithSpeedup));

        icons.GetIcon(OverlayIconType.TimerWithSpeedup).OnPointerClick(new PointerEventData());
        Assert.Equal(ConstructionState.Completed, kiosk.Construction.State);
        Assert.False(icons.IsShowingIcon(OverlayIconType.TimerWithSpeedup));
        // Once it is complete the timer goes away; (16,8) has no road, so the no-road icon shows
        // instead.
        Assert.True(icons.IsShowingIcon(OverlayIconType.NoRoad));
    }

    [Fact]
    public void RoadsAreBuiltByTappingTheIsland()
    {
        IslandView view = Show(out Game game);
        int roads = game.Island.RoadCount;

        view.OnPointerClick(TapOnTile(16, 8));
        // Outside road build mode a tap on open land builds nothing.
        Assert.Equal(roads, game.Island.RoadCount);

        game.RoadBuilder.EnableBuildMode(RoadType.Road);
        // The island drawn away from the world's origin takes the tap on the same tile.
        Grid.transform.position = new Vector3(300, 200, 0);
        view.OnPointerClick(TapOnTile(16, 8));
        var road = Assert.IsType<Road>(game.Island.Grid.FindGridObject(new GridIndex(16, 8)));
        // The new road gets a view with a RoadView component.
        Assert.NotNull(Grid.GetGridObjectView(road).GetComponent<RoadView>());
    }

    // A finger's tap on a tile, through the event system: the building drawn there takes it (its
    // tile by a locked expansion too), the island takes a tap where nothing is drawn.
    [Fact]
    public void ATapOnATileReachesTheBuildingDrawnThereElseTheIsland()
    {
        IslandView view = Show(out Game game);
        var events = new GameObject().AddComponent<EventSystem>();
        var house = (Building)game.Island.Grid.FindGridObject(new GridIndex(10, 10));
        PopupRequest opened = null;
        game.PopupManager.PopupOpenedEvent += r => opened = r;
        game.RoadBuilder.EnableBuildMode(RoadType.Road);

        // Tile (10,9) belongs to the house and opens its info; tile (12,12) is empty, so in road
        // build mode the island lays a road there.
        events.Tap(Tile(10, 9), view.gameObject);
        events.Tap(Tile(12, 12), view.gameObject);

        Assert.Same(house, Assert.IsType<BuildingInfoPopupRequest>(opened).Building);
        Assert.IsType<Road>(game.Island.Grid.FindGridObject(new GridIndex(12, 12)));
    }

    [Fact]
    public void MarkedBuildingsAndRoadsAreDemolishedOnConfirm()
    {
        IslandView view = Show(out Game game);
        var demolisher = Object.FindObjectOfType<DemolisherView>();
        var house = (Building)game.Island.Grid.FindGridObject(new GridIndex(10, 10));
        var road = (Road)game.Island.Grid.FindGridObject(new GridIndex(20, 11));
        var houseView = Grid.GetGridObjectView(house).GetComponent<BuildingView>();

        demolisher.StartDemolishing();
        view.OnPointerClick(TapOnTile(10, 10));
        view.OnPointerClick(TapOnTile(20, 11));
        // In demolish mode a tap only marks the building, tinting it red, and leaves its state
        // unchanged.
        Assert.Equal(new Color(1, 0, 0), houseView.SpriteRenderer.color);
        Assert.Equal(ConstructionState.Completed, house.Construction.State);

        // Confirming starts the house's timed demolition and resets its tint, while the marked
        // road and its view are removed at once.
        Assert.True(demolisher.FinishProcess());
        Assert.Equal(ConstructionState.Demolishing, house.Construction.State);
        Assert.Equal(Color.white, houseView.SpriteRenderer.color);
        Assert.Null(game.Island.Grid.FindGridObject(new GridIndex(20, 11)));
        Assert.Null(Grid.GetGridObjectView(road));
    }

    [Fact]
    public void TappingALockedExpansionOffersItAndABoughtOneMakesWayForItsNeighbours()
    {
        Show(out Game game);
        // Only views that hold an expansion are counted.
        ExpansionView[] Views() => Object.FindObjectsOfType<ExpansionView>().Where(v => v.Expansion != null).ToArray();
        ExpansionView view = Views().First();
        PopupRequest opened = null;
        game.PopupManager.PopupOpenedEvent += r => opened = r;

        // A finger's tap on one of its tiles.
        new GameObject().AddComponent<EventSystem>().Tap(Tile(view.Expansion.Area.Index.U + 4, view.Expansion.Area.Index.V + 4), Grid.gameObject);
        Assert.Same(view.Expansion, Assert.IsType<BuyExpansionPopupRequest>(opened).Expansion);

        game.Balance.EarnCurrencies(new Currency(CurrencyType.Cash, 100000), this);
        Expansion expansion = view.Expansion;
        Assert.True(expansion.Purchase(CurrencyType.Cash));
        // Unity treats a destroyed object as false, so this checks that the bought block's view is
        // gone.
        Assert.False(view);
        // One view remains for each locked block, and none for the bought one.
        Assert.Equal(game.Island.Expander.LockedExpansionCount, Views().Length);
        Assert.DoesNotContain(Views(), v => v.Expansion == expansion);
    }

    [Fact]
    public void TappingAVehiclesBalloonCollectsItsReward()
    {
        Show(out Game game);
        game.Balance.EarnCurrencies(new Currency(CurrencyType.XP, 1000), this);
        // Waits up to 200 seconds for the first balloon, which the 1000 XP makes possible.
        for (int i = 0; i < 200 && game.Island.BalloonGenerator.BalloonCount == 0; i++)
            game.Time.Tick(1);
        Balloon balloon = game.Island.BalloonGenerator.GetBalloon(0);
        long before = game.Balance.GetValue(balloon.Reward.Name);

        var spawnerView = Object.FindObjectOfType<RoadAgentSpawnerView>();
        // Finds the one vehicle view that drives the balloon's vehicle.
        RoadAgentView agentView = Enumerable.Range(0, spawnerView.ActiveRoadAgentsCount).Select(spawnerView.GetRoadAgent).Single(v => v.RoadAgent == balloon.RoadAgent);
        var icons = agentView.BalloonView.GetComponent<OverlayIconManager>();
        // One frame runs so the balloon's icon is shown before the tap.
        PlayerLoop.RunFrame(0.1f);
        // A finger's tap on the middle of the tile where the vehicle drives; as in the game scene, the
        // vehicles are no children of the island's view, which would take the tap.
        spawnerView.transform.SetParent(null);
        GridPoint at = balloon.RoadAgent.GridPosition;
        // The tap lands on the tile under the vehicle, its position cut to whole grid indices.
        new GameObject().AddComponent<EventSystem>().Tap(Tile((int)at.U, (int)at.V), Grid.gameObject);

        Assert.Equal(before + balloon.Reward.Amount, game.Balance.GetValue(balloon.Reward.Name));
        Assert.False(icons.IsShowingIcon(OverlayIconType.RoadAgentBalloon));
    }
}
