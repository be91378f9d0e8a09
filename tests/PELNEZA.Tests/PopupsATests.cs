using System;
using System.IO;
using PELNEZA;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PopupsATests
{
    // A new game in a fresh data folder, and the popups of a scene, wired as GameSceneBootstrapper
    // wires them.
    class World
    {
        public CityIsland City;
        public Game Game;
        public PopupManagerView View;

        public World()
        {
            Environment.SetEnvironmentVariable("PELNEZA_DATA_PATH", Path.Combine(Path.GetTempPath(), "pelneza-popups-" + Guid.NewGuid()));
            City = new CityIsland();
            City.LoadGame();
            Game = City.Game;
            SceneManager.Register("PopupsATests", typeof(PopupManagerView));
            SceneManager.LoadScene("PopupsATests");
            View = UnityEngine.Object.FindObjectOfType<PopupManagerView>();
            PurchaseHandler purchaseHandler = new GameObject("PurchaseHandler").AddComponent<PurchaseHandler>();
            View.GetPopup<IAPShopPopup>().Init(City, purchaseHandler);
            View.GetPopup<NotEnoughCurrencyPopup>().Init(City, purchaseHandler);
            View.Init(Game);
            purchaseHandler.Init(City);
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

        w.City.Store.CompletePurchase(w.City.Store.GetProduct("gold_pack"));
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
}
