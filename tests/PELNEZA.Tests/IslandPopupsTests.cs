/*
 * Tests island popups: generic messages, roads, expansions, upgrades, the shop, demolition, the
 * advisor and building materials. World builds a new city and wires the scene. Open requests a
 * popup, runs a frame and returns the shown popup of the given type. Tests then call click
 * handlers and check the island, the balance and store purchases. Missing currency leads through
 * the not-enough popup to a store purchase, which takes effect only when CompletePurchase is
 * called.
 */
using PELNEZA;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestCity;

public class IslandPopupsTests
{
    // The part of the game scene that the popups work with; a scene fills its fields and shares
    // one object of each type between them.
    class PopupsScene : MonoBehaviour
    {
        [SerializeField] public PopupManagerView Popups;
        [SerializeField] public IAPShopPopup IAPShop;
        [SerializeField] public NotEnoughCurrencyPopup NotEnough;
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
        public PopupsScene Scene;

        /// <summary>
        /// The views are initialised in this order; the IAP shop and the not-enough popup receive
        /// the shared PurchaseHandler before the handler's own Init runs.
        /// </summary>
        public World()
        {
            City = TestCity.New();
            Game = City.Game;
            Scene = TestCity.Show<PopupsScene>();
            Scene.IAPShop.Init(City, Scene.PurchaseHandler);
            Scene.NotEnough.Init(City, Scene.PurchaseHandler);
            Scene.Popups.Init(Game);
            Scene.IslandView.Init(Game.Island, Game.RoadBuilder, Game.Island.Expander);
            Scene.BuilderView.Init(Game);
            Scene.DemolisherView.Init(Game);
            Scene.PurchaseHandler.Init(City);
            Frame();
        }

        /// <summary>
        /// A frame runs between the request and the lookup, so the popup has updated once before it
        /// is returned.
        /// </summary>
        public T Open<T>(PopupRequest request) where T : Popup
        {
            Game.PopupManager.RequestPopup(request);
            Frame();
            return Shown<T>();
        }

        public long Value(CurrencyType type) => Game.Balance.GetValue(type);

        public void Frame() => PlayerLoop.RunFrame(0.1f);
    }

    [Fact]
    public void GenericPopupRunsItsChoiceAndKeepsANotCloseableOneOpen()
    {
        var w = new World();
        int ok = 0;
        // Built with an OK action that counts its runs and with flags that make this popup one the
        // background cannot close, as the checks below show.
        var request = new GenericPopupRequest(() => ok++, null, null, Localization.Literal("T"), Localization.Literal("M"),
            null, Localization.Literal("OK"), null, true, false);
        GenericPopup popup = w.Open<GenericPopup>(request);
        Assert.True(popup.gameObject.activeSelf);

        // A click on the modal background leaves this popup open.
        UnityEngine.Object.FindObjectOfType<ModalBackground>().OnBackgroundClicked();
        Assert.True(popup.IsOpen);

        // OK runs its action once and closes the popup and its object.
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
        // A free land tile searched from (20, 20), where a road may be placed.
        GridIndex first = island.FindFreeGridIndex(new GridPoint(20, 20), GridSize.One, ElementType.Land);
        Assert.True(builder.CanPlaceRoadAt(first));

        RoadConfirmPopup popup = w.Open<RoadConfirmPopup>(new RoadConfirmPopupRequest(builder));
        // The open popup puts the builder into build mode until it is confirmed or cancelled.
        Assert.False(builder.IsIdle);
        // The popup's road type buttons, a typed line naming one: the path button lays paths.
        popup.gameObject.SendMessage("OnRoadButtonClicked", "Path");
        builder.PlaceRoad(first);
        popup.OnConfirmClicked();
        Assert.True(builder.IsIdle);
        Assert.Equal(roads + 1, island.RoadCount);
        Assert.Equal(RoadType.Path, ((Road)island.Grid.FindGridObject(first)).Type);

        w.Open<RoadConfirmPopup>(new RoadConfirmPopupRequest(builder));
        // The same search now returns another tile, since first holds a road.
        GridIndex second = island.FindFreeGridIndex(new GridPoint(20, 20), GridSize.One, ElementType.Land);
        builder.PlaceRoad(second);
        // In None mode, placing at first takes its road away, so with second added the count is
        // back at roads + 1.
        popup.gameObject.SendMessage("OnRoadButtonClicked", "None");
        builder.PlaceRoad(first);
        Assert.Equal(roads + 1, island.RoadCount);
        // Cancel takes back this session's changes: the road at first returns and second is
        // removed.
        popup.OnCancelClicked();
        Assert.True(builder.IsIdle);
        Assert.Equal(roads + 1, island.RoadCount);
        Assert.IsType<Road>(island.Grid.FindGridObject(first));
        Assert.Null(island.Grid.FindGridObject(second));
        Assert.False(w.Game.PopupManager.IsShowingPopup);
    }

    [Fact]
    public void ExpansionIsBoughtAndMissingGoldIsPaidForInTheStoreFirst()
    {
        var w = new World();
        Expander expander = w.Game.Island.Expander;
        Expansion first = expander.GetLockedExpansion(0);
        long cash = w.Value(CurrencyType.Cash), xp = w.Value(CurrencyType.XP);
        long cashCost = first.GetCost(CurrencyType.Cash).Amount;

        BuyExpansionPopup buy = w.Open<BuyExpansionPopup>(new BuyExpansionPopupRequest(first));
        buy.OnBuyWithCashClicked();
        Assert.Equal(ExpansionState.Unlocked, first.State);
        Assert.Equal(cash - cashCost, w.Value(CurrencyType.Cash));
        // Unlocking with cash also pays 20 XP.
        Assert.Equal(xp + 20, w.Value(CurrencyType.XP));
        Assert.False(buy.IsOpen);

        // Gold is missing: the not-enough popup offers a gold pack, which the store leaves unpaid
        // until its own side completes the purchase.
        w.Game.Balance.SpendCurrencies(new Currency(CurrencyType.Gold, w.Value(CurrencyType.Gold)), false, new TransactionTracking(TransactionType.Purchase));
        Expansion next = expander.GetLockedExpansion(0);
        // The gold purchase fails, so the not-enough popup opens and hides the buy popup.
        w.Open<BuyExpansionPopup>(new BuyExpansionPopupRequest(next)).OnBuyWithGoldClicked();
        NotEnoughCurrencyPopup notEnough = w.Scene.NotEnough;
        Assert.True(notEnough.IsOpen);
        Assert.False(buy.gameObject.activeSelf);
        // The offer starts a purchase, but the gold arrives only when the store completes it.
        notEnough.OnOfferClicked();
        Assert.True(notEnough.IsOpen);
        Assert.Equal(0, w.Value(CurrencyType.Gold));

        w.City.Store.CompletePurchase(w.City.Store.GetProduct(1)); // gold_pack
        // The completed gold pack pays 50 gold, closes the not-enough popup and shows the buy
        // popup again for a second try.
        Assert.Equal(50, w.Value(CurrencyType.Gold));
        Assert.False(notEnough.IsOpen);
        Assert.True(buy.gameObject.activeSelf);
        buy.OnBuyWithGoldClicked();
        Assert.Equal(ExpansionState.Unlocked, next.State);
        Assert.False(w.Game.PopupManager.IsShowingPopup);
    }

    [Fact]
    public void UnlockPopupRunsTheUnlockAction()
    {
        var w = new World();
        int unlocks = 0;
        Expansion expansion = w.Game.Island.Expander.GetLockedExpansion(0);
        w.Open<UnlockExpansionPopup>(new UnlockExpansionPopupRequest(expansion, () => unlocks++)).OnUnlockClicked();
        Assert.Equal(1, unlocks);
    }

    [Fact]
    public void UpgradeFromBuildingInfoAsksForTheMissingCashWhichTheIAPShopSells()
    {
        var w = new World();
        Building house = w.Game.Island.GetFirstBuilding(b => b.Residential != null);
        // With all the cash spent, the upgrade cannot be paid.
        w.Game.Balance.SpendCurrencies(new Currency(CurrencyType.Cash, w.Value(CurrencyType.Cash)), false, new TransactionTracking(TransactionType.Purchase));

        BuildingInfoPopup info = w.Open<BuildingInfoPopup>(new BuildingInfoPopupRequest(house, null));
        info.OnUpgradeClicked();
        NotEnoughCurrencyPopup notEnough = w.Scene.NotEnough;
        Assert.True(notEnough.IsOpen);
        // The refused upgrade is not started: its state stays Completed.
        Assert.Equal(UpgradeState.Completed, house.UpgradeLevel.State);

        // The IAP shop opens over the info; a pack bought there closes it once the store has it paid.
        notEnough.OnShopClicked();
        Assert.True(w.Scene.IAPShop.IsOpen);
        // The pack's button is found by its object name and pressed by message.
        GameObject.Find("cash_pack").SendMessage("OnBuyClicked");
        Assert.True(w.Scene.IAPShop.IsOpen);
        w.City.Store.CompletePurchase(w.City.Store.GetProduct(0)); // cash_pack
        Assert.False(w.Scene.IAPShop.IsOpen);
        Assert.True(info.gameObject.activeSelf);
        info.OnUpgradeClicked();
        Assert.Equal(UpgradeState.Upgrading, house.UpgradeLevel.State);
        // The pack's 5000 cash less the level 1 upgrade cost: a cost of 1200 would leave 3800.
        Assert.Equal(5000 - house.Props.ConstructionUpgradeCost[1].Amount, w.Value(CurrencyType.Cash));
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
        BuildingsShopPopup list = Shown<BuildingsShopPopup>();
        Assert.Equal(ShopCategory.Commercial, list.Category);
        // A building unlocked above level 1 is locked for a new player, so choosing it opens no
        // preview.
        var locked = w.Game.Props.CommercialBuildingProperties.Find(p => p.UnlockLevel > 1);
        list.OnBuildingClicked(locked);
        Assert.Null(Shown<PreviewBuildingInfoPopup>());

        var kiosk = w.Game.Props.GetProperties<BuildingProperties>("kiosk");
        list.OnBuildingClicked(kiosk);
        Shown<PreviewBuildingInfoPopup>().OnBuildClicked();
        BuildConfirmPopup confirm = Shown<BuildConfirmPopup>();
        Assert.True(confirm.IsOpen);
        Assert.False(list.IsOpen);
        // The preview is the kiosk chosen in the list, and the shop list is closed.
        Assert.Same(kiosk, confirm.BuilderView.PreviewBuilding.Props);

        // A drag on the preview moves it to the tile under the finger.
        DragPreviewTo(12, 12);
        // Subscribed after the drag, so only the confirm is counted.
        confirm.BuildConfirmedEvent += p => confirmed++;
        confirm.OnConfirmClicked();
        Assert.Equal(1, confirmed);
        Assert.Equal(buildings + 1, w.Game.Island.BuildingCount);
        Assert.Same(kiosk, ((Building)w.Game.Island.Grid.FindGridObject(new GridIndex(12, 12))).Props);
        // Confirming places the kiosk at (12, 12), pays its construction cost and removes the
        // preview object.
        Assert.Equal(cash - kiosk.ConstructionCost.Amount, w.Value(CurrencyType.Cash));
        Assert.False(w.Game.PopupManager.IsShowingPopup);
        Assert.Null(GameObject.Find("PreviewBuilding"));
    }

    [Fact]
    public void DemolitionCancelledKeepsTheMarkedRoadAndConfirmedDemolishesTheBuilding()
    {
        var w = new World();
        Island island = w.Game.Island;
        GridView grid = UnityEngine.Object.FindObjectOfType<GridView>();
        Road road = island.GetRoad(0);
        Building house = island.GetFirstBuilding(b => b.Residential != null);
        // The + 0.5 aims each tap at the middle of the tile.
        Vector3 roadTile = grid.GridPointToWorldVector(new GridPoint(road.Area.Index.U + 0.5f, road.Area.Index.V + 0.5f));
        Vector3 houseAt = grid.GridPointToWorldVector(new GridPoint(house.Area.Index.U + 0.5f, house.Area.Index.V + 0.5f));

        DemolishConfirmPopup popup = w.Open<DemolishConfirmPopup>(new DemolishConfirmPopupRequest());
        // The tap marks the road; Cancel then ends marking without removing it.
        w.Scene.IslandView.OnPointerClick(TapAt(roadTile));
        popup.OnCancelClicked();
        Assert.False(w.Scene.DemolisherView.MarkingForDemolish);
        Assert.Same(road, island.Grid.FindGridObject(road.Area.Index));

        w.Open<DemolishConfirmPopup>(new DemolishConfirmPopupRequest());
        // With the house marked, Confirm starts its demolition and leaves the road where it is.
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

        // OK closes the advisor and opens a preview of a commercial building, priced in cash
        // rather than gold.
        advisor.OnOkClicked();
        Assert.False(advisor.IsOpen);
        var preview = (PreviewBuildingInfoPopupRequest)Shown<PreviewBuildingInfoPopup>().Request;
        Assert.IsType<CommercialBuildingProperties>(preview.BuildingProps);
        Assert.False(preview.BuyWithGold);
    }

    // A tap on a constructed building short of its materials shows their rows; Complete buys them
    // with gold, or asks for the gold that is missing.
    [Fact]
    public void ABuildingShortOfMaterialsShowsThemAndIsCompletedWithGold()
    {
        var w = new World();
        Game game = w.Game;
        // The apartment is placed Constructed with PlaceBuilding, so nothing is paid for it and
        // its materials are still missing.
        var apartment = new Building(game.Props.GetProperties<BuildingProperties>("apartment"), ConstructionState.Constructed, new GridIndex(16, 8), false, true,
            game.Props, game.Balance, game.Time, game.VideoAds, game.Island, game.PopupManager, game.NotificationScheduler);
        game.Island.PlaceBuilding(apartment);
        // After these 16 gold are spent, Complete is short by exactly one gold, as checked below.
        game.Balance.SpendCurrencies(new Currency(CurrencyType.Gold, 16), false, new TransactionTracking(TransactionType.Purchase, GameStats.Drain.None));

        UnityEngine.Object.FindObjectOfType<GridView>().GetGridObjectView(apartment).GetComponent<BuildingView>().OnPointerClick(new PointerEventData());
        BuildingMaterialsPopup popup = Shown<BuildingMaterialsPopup>();
        // The apartment lacks one material, so the popup shows a single row.
        SpendBuildingMaterialView wood = Assert.Single(popup.GetComponentsInChildren<SpendBuildingMaterialView>());
        // The wood is bought from the sawmill's level 3 on, and locked below it.
        Assert.True(((GameObject)Get(wood, "_lockedButton")).activeSelf);
        // 150 XP raises the player's level enough to unlock buying the wood.
        game.Balance.EarnCurrencies(new Currency(CurrencyType.XP, 150), null);
        Assert.True(((GameObject)Get(wood, "_buyButton")).activeSelf);
        Assert.False(((GameObject)Get(wood, "_lockedButton")).activeSelf);
        popup.OnCompleteClicked();
        // Complete is refused, and the not-enough popup asks for the one missing gold.
        Assert.Equal(1, ((NotEnoughCurrencyPopupRequest)Shown<NotEnoughCurrencyPopup>().Request).Cost.Amount);
        Shown<NotEnoughCurrencyPopup>().OnCloseClicked();

        // With the gold made up, Complete buys the material and finishes the building, leaving 0
        // gold and no popup.
        game.Balance.EarnCurrencies(new Currency(CurrencyType.Gold, 1), null);
        popup.OnCompleteClicked();
        Assert.Equal(ConstructionState.Completed, apartment.Construction.State);
        Assert.Equal(0, w.Value(CurrencyType.Gold));
        Assert.False(game.PopupManager.IsShowingPopup);
    }
}
