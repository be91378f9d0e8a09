using System;
using System.IO;
using PELNEZA;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class PopupsATests
{
    // The part of the game scene that the popups work with; a scene fills its fields and shares
    // one object of each type between them.
    class PopupsScene : MonoBehaviour
    {
        [SerializeField] public PopupManagerView Popups;
        [SerializeField] public IslandView IslandView;
        [SerializeField] public BuilderView BuilderView;
        [SerializeField] public DemolisherView DemolisherView;
        [SerializeField] public PurchaseHandler PurchaseHandler;
    }

    // A new game in a fresh data folder, and the scene wired as GameSceneBootstrapper wires it.
    class World
    {
        public CityIsland City;
        public Game Game;
        public PopupManagerView View;
        public PopupsScene Scene;

        public World()
        {
            Environment.SetEnvironmentVariable("PELNEZA_DATA_PATH", Path.Combine(Path.GetTempPath(), "pelneza-popups-" + Guid.NewGuid()));
            City = new CityIsland();
            City.LoadGame();
            Game = City.Game;
            SceneManager.Register("PopupsATests", typeof(PopupsScene));
            SceneManager.LoadScene("PopupsATests");
            Scene = UnityEngine.Object.FindObjectOfType<PopupsScene>();
            View = Scene.Popups;
            View.GetPopup<IAPShopPopup>().Init(City, Scene.PurchaseHandler);
            View.GetPopup<NotEnoughCurrencyPopup>().Init(City, Scene.PurchaseHandler);
            View.Init(Game);
            Scene.IslandView.Init(Game.Island, Game.RoadBuilder, Game.Island.Expander);
            Scene.BuilderView.Init(Game);
            Scene.DemolisherView.Init(Game);
            Scene.PurchaseHandler.Init(City);
            Frame();
        }

        public T Open<T>(PopupRequest request) where T : Popup
        {
            Game.PopupManager.RequestPopup(request);
            Frame();
            return View.GetPopup<T>();
        }

        public long Value(CurrencyType type) => Game.Balance.GetValue(type);

        public void Frame() => PlayerLoop.RunFrame(0.1f);
    }

    [Fact]
    public void GenericPopupRunsItsChoiceAndKeepsANotCloseableOneOpen()
    {
        var w = new World();
        int ok = 0;
        var request = new GenericPopupRequest(() => ok++, null, null, Localization.Literal("T"), Localization.Literal("M"),
            null, Localization.Literal("OK"), null, true, false);
        GenericPopup popup = w.Open<GenericPopup>(request);
        Assert.True(popup.gameObject.activeSelf);

        UnityEngine.Object.FindObjectOfType<ModalBackground>().OnBackgroundClicked();
        Assert.True(w.Game.PopupManager.IsOpen(request));

        popup.OnOkClicked();
        Assert.Equal(1, ok);
        Assert.False(w.Game.PopupManager.IsShowingPopup);
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void ConfirmedRoadsStayAndCancelledOnesAreTakenBack()
    {
        var w = new World();
        RoadBuilder builder = w.Game.RoadBuilder;
        Island island = w.Game.Island;
        int roads = island.RoadCount;
        GridIndex first = island.FindFreeGridIndex(new GridPoint(20, 20), GridSize.One, ElementType.Land);
        Assert.True(builder.CanPlaceRoadAt(first));

        RoadConfirmPopup popup = w.Open<RoadConfirmPopup>(new RoadConfirmPopupRequest(builder));
        Assert.False(builder.IsIdle);
        builder.PlaceRoad(first);
        popup.OnConfirmClicked();
        Assert.True(builder.IsIdle);
        Assert.Equal(roads + 1, island.RoadCount);

        w.Open<RoadConfirmPopup>(new RoadConfirmPopupRequest(builder));
        GridIndex second = island.FindFreeGridIndex(new GridPoint(20, 20), GridSize.One, ElementType.Land);
        builder.PlaceRoad(second);
        builder.ChangeRoadType(RoadType.None);
        builder.PlaceRoad(first);
        Assert.Equal(roads + 1, island.RoadCount);
        popup.OnCancelClicked();
        Assert.True(builder.IsIdle);
        Assert.Equal(roads + 1, island.RoadCount);
        Assert.IsType<Road>(island.Grid.FindGridObject(first));
        Assert.Null(island.Grid.FindGridObject(second));
        Assert.False(w.Game.PopupManager.IsShowingPopup);
    }

    [Fact]
    public void ExpansionIsBoughtWithGoldAfterTheMissingGoldIsPaidForInTheStore()
    {
        var w = new World();
        Expander expander = w.Game.Island.Expander;
        Expansion first = expander.GetLockedExpansion(0);
        long cash = w.Value(CurrencyType.Cash), xp = w.Value(CurrencyType.XP);

        // Cash needs the expansion's population, which the new island lacks; gold does not.
        BuyExpansionPopup buy = w.Open<BuyExpansionPopup>(new BuyExpansionPopupRequest(first));
        buy.OnBuyWithCashClicked();
        Assert.Equal(ExpansionState.Locked, first.State);
        Assert.Equal(cash, w.Value(CurrencyType.Cash));
        buy.OnBuyWithGoldClicked();
        Assert.Equal(ExpansionState.Unlocked, first.State);
        Assert.Equal(0, w.Value(CurrencyType.Gold));
        Assert.Equal(xp + 20, w.Value(CurrencyType.XP));
        Assert.False(buy.IsOpen);

        // The next one's gold is missing: the not-enough popup offers a gold pack, which the
        // store leaves unpaid until its own side completes the purchase.
        Expansion next = expander.GetLockedExpansion(0);
        var buyRequest = new BuyExpansionPopupRequest(next);
        w.Open<BuyExpansionPopup>(buyRequest).OnBuyWithGoldClicked();
        NotEnoughCurrencyPopup notEnough = w.View.GetPopup<NotEnoughCurrencyPopup>();
        Assert.True(notEnough.IsOpen);
        Assert.False(buy.gameObject.activeSelf);
        notEnough.OnOfferClicked();
        Assert.True(notEnough.IsOpen);
        Assert.Equal(0, w.Value(CurrencyType.Gold));

        w.City.Store.CompletePurchase(w.City.Store.GetProduct(1)); // gold_pack
        Assert.Equal(50, w.Value(CurrencyType.Gold));
        Assert.False(notEnough.IsOpen);
        Assert.True(buy.gameObject.activeSelf);
        buy.OnBuyWithGoldClicked();
        Assert.Equal(ExpansionState.Unlocked, next.State);
        Assert.False(w.Game.PopupManager.IsShowingPopup);
    }

    [Fact]
    public void UnlockPopupRunsTheUnlockActionOnceAndCloses()
    {
        var w = new World();
        int unlocks = 0;
        Expansion expansion = w.Game.Island.Expander.GetLockedExpansion(0);
        UnlockExpansionPopup popup = w.Open<UnlockExpansionPopup>(new UnlockExpansionPopupRequest(expansion, () => unlocks++));
        popup.OnUnlockClicked();
        popup.OnUnlockClicked();
        Assert.Equal(1, unlocks);
        Assert.False(w.Game.PopupManager.IsShowingPopup);
    }

    [Fact]
    public void UpgradeFromBuildingInfoAsksForTheMissingCashFirst()
    {
        var w = new World();
        Building house = w.Game.Island.GetFirstBuilding(b => b.Residential != null);
        long cash = w.Value(CurrencyType.Cash);
        w.Game.Balance.SpendCurrencies(new Currency(CurrencyType.Cash, cash), false, new TransactionTracking(TransactionType.Purchase));

        BuildingInfoPopup info = w.Open<BuildingInfoPopup>(new BuildingInfoPopupRequest(house, null));
        info.OnUpgradeClicked();
        NotEnoughCurrencyPopup notEnough = w.View.GetPopup<NotEnoughCurrencyPopup>();
        Assert.True(notEnough.IsOpen);
        Assert.Equal(UpgradeState.Completed, house.UpgradeLevel.State);

        w.Game.Balance.EarnCurrencies(new Currency(CurrencyType.Cash, cash), null);
        notEnough.OnCloseClicked();
        Assert.True(info.gameObject.activeSelf);
        info.OnUpgradeClicked();
        Assert.Equal(UpgradeState.Upgrading, house.UpgradeLevel.State);
        Assert.Equal(cash - house.Props.ConstructionUpgradeCost[1].Amount, w.Value(CurrencyType.Cash));
        Assert.False(info.IsOpen);
    }

    [Fact]
    public void ABuildingChosenInTheShopIsPreviewedThenPlacedOnConfirm()
    {
        var w = new World();
        int buildings = w.Game.Island.BuildingCount;
        long cash = w.Value(CurrencyType.Cash);
        int confirmed = 0;

        w.Open<ShopPopup>(new ShopPopupRequest()).OnCommercialClicked();
        BuildingsShopPopup list = w.View.GetPopup<BuildingsShopPopup>();
        Assert.Equal(ShopCategory.Commercial, list.Category);
        var locked = w.Game.Props.CommercialBuildingProperties.Find(p => p.UnlockLevel > 1);
        list.OnBuildingClicked(locked);
        Assert.Same(list, w.View.GetPopup(w.Game.PopupManager.CurrentPopup.PopupType));

        var kiosk = w.Game.Props.GetProperties<BuildingProperties>("kiosk");
        list.OnBuildingClicked(kiosk);
        w.View.GetPopup<PreviewBuildingInfoPopup>().OnBuildClicked();
        BuildConfirmPopup confirm = w.View.GetPopup<BuildConfirmPopup>();
        Assert.True(confirm.IsOpen);
        Assert.False(list.IsOpen);
        Assert.Same(kiosk, confirm.BuilderView.PreviewBuilding.Props);

        confirm.BuildConfirmedEvent += p => confirmed++;
        confirm.OnConfirmClicked();
        Assert.Equal(1, confirmed);
        Assert.Equal(buildings + 1, w.Game.Island.BuildingCount);
        Assert.Equal(cash - kiosk.ConstructionCost.Amount, w.Value(CurrencyType.Cash));
        Assert.False(w.Game.PopupManager.IsShowingPopup);
        Assert.False(confirm.BuilderView.IsBuilding);
    }

    [Fact]
    public void DemolitionCancelledKeepsTheMarkedRoadAndConfirmedDemolishesTheBuilding()
    {
        var w = new World();
        Island island = w.Game.Island;
        GridView grid = UnityEngine.Object.FindObjectOfType<GridView>();
        Road road = island.GetRoad(0);
        Building house = island.GetFirstBuilding(b => b.Residential != null);
        Vector3 roadTile = grid.GridPointToWorldVector(new GridPoint(road.Area.Index.U + 0.5f, road.Area.Index.V + 0.5f));
        Vector3 houseAt = grid.GetGridObjectView(house).transform.position;

        DemolishConfirmPopup popup = w.Open<DemolishConfirmPopup>(new DemolishConfirmPopupRequest());
        w.Scene.IslandView.OnPointerClick(TapAt(roadTile));
        popup.OnCancelClicked();
        Assert.False(w.Scene.DemolisherView.MarkingForDemolish);
        Assert.Same(road, island.Grid.FindGridObject(road.Area.Index));

        w.Open<DemolishConfirmPopup>(new DemolishConfirmPopupRequest());
        w.Scene.IslandView.OnPointerClick(TapAt(houseAt));
        popup.OnConfirmClicked();
        Assert.Equal(ConstructionState.Demolishing, house.Construction.State);
        Assert.Same(road, island.Grid.FindGridObject(road.Area.Index));
        Assert.False(w.Game.PopupManager.IsShowingPopup);
    }

    [Fact]
    public void AdvisorSuggestsJobsForTheNewIslandAndShowsTheBuilding()
    {
        var w = new World();
        BigCityAdvisorPopup advisor = w.Open<BigCityAdvisorPopup>(new BigCityAdvisorPopupRequest(false));
        Assert.True(advisor.IsOpen);

        advisor.OnOkClicked();
        Assert.False(advisor.IsOpen);
        var preview = Assert.IsType<PreviewBuildingInfoPopupRequest>(w.Game.PopupManager.CurrentPopup);
        Assert.IsType<CommercialBuildingProperties>(preview.BuildingProps);
        Assert.False(preview.BuyWithGold);
        Assert.True(w.View.GetPopup<PreviewBuildingInfoPopup>().IsOpen);
    }

    static PointerEventData TapAt(Vector3 world) => new PointerEventData { pointerCurrentRaycast = new RaycastResult { worldPosition = world } };
}
