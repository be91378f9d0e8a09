/*
 * Tests game popups and tutorials on a new city. Each test builds a game, wires a scene through
 * Start, requests popups through game.PopupManager and calls their click handlers directly. Shown
 * returns the popup a test reads, and the assertions check balances, game time, settings and which
 * popups are open after each click. Tests that change static state, the chosen language or
 * WebClient.Served, put it back in a finally block so later tests do not see it.
 */
using System;
using System.Collections.Generic;
using PELNEZA;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestCity;

public class GamePopupsTests
{
    // The part of the game scene that the popups and the tutorials work with.
    class GamePopupsScene : MonoBehaviour
    {
        /// <summary>
        /// Start reads every one of these fields without a null check, so the scene that Show
        /// returns must have all of them set.
        /// </summary>
        [SerializeField] public PopupManagerView Popups;
        [SerializeField] public NotEnoughCurrencyPopup NotEnough;
        [SerializeField] public IslandView IslandView;
        [SerializeField] public BuilderView BuilderView;
        [SerializeField] public TutorialDirectorView TutorialDirectorView;
        [SerializeField] public GridView GridView;
        [SerializeField] public PurchaseHandler PurchaseHandler;
    }

    // A new game in a fresh data folder, and the scene wired as GameSceneBootstrapper wires it.
    static void Start(out CityIsland island)
    {
        island = TestCity.New();
        Game game = island.Game;
        GamePopupsScene scene = TestCity.Show<GamePopupsScene>();
        // The calls keep the wiring order of the comment above. NotEnough and the handler share
        // one PurchaseHandler, and NotEnough receives it before the handler's own Init runs at the
        // end.
        scene.NotEnough.Init(island, scene.PurchaseHandler);
        scene.Popups.Init(game);
        scene.IslandView.Init(game.Island, game.RoadBuilder, game.Island.Expander);
        scene.BuilderView.Init(game);
        // The tutorial view gets the grid and the popup views; the tutorial test later reads its
        // private _pointer to see where it guides.
        scene.TutorialDirectorView.Init(game.TutorialDirector, scene.GridView, scene.Popups);
        scene.PurchaseHandler.Init(island);
        // One frame of 0.1 seconds lets the scene's per-frame code run once before any test
        // requests a popup.
        PlayerLoop.RunFrame(0.1f);
    }

    static string CurrentMessage(Game game)
    {
        // Casts the request of the shown GenericPopup, so a caller must have a generic popup on
        // top. Tests match the text with Contains against a key such as social_code_error rather
        // than by equality.
        return ((GenericPopupRequest)Shown<GenericPopup>().Request).MessageText.ToString();
    }

    [Fact]
    public void ReachedRewardsAreClaimedFromTheListAndAfterItClosedAndOneNotReachedPaysNothing()
    {
        Start(out CityIsland island);
        Game game = island.Game;
        // One road at (8, 12) reaches rewardRoads' first target; the claim below pays 100 cash for
        // it.
        game.RoadBuilder.EnableBuildMode(RoadType.Road);
        game.RoadBuilder.PlaceRoad(new GridIndex(8, 12));
        RewardProgress roads = game.RewardManager.GetRewardProgress("rewardRoads");
        long cash = game.Balance.GetValue(CurrencyType.Cash);

        game.PopupManager.RequestPopup(new RewardListPopupRequest());
        RewardListPopup list = Shown<RewardListPopup>();
        RecyclerGridLayoutGroup grid = UnityEngine.Object.FindObjectOfType<RecyclerGridLayoutGroup>();
        // Finds the grid item bound to the roads reward, if any. The recycler gives items only to
        // rewards in view, so this is null until the grid is scrolled.
        Func<RewardDisplay> shownRoads = () => Array.Find(grid.GetComponentsInChildren<RewardDisplay>(), d => d.RewardProgress == roads);
        Assert.Null(shownRoads());
        // Scrolled to the end, the grid hands its items to the last rewards.
        UnityEngine.Object.FindObjectOfType<ScrollRect>().horizontalNormalizedPosition = 1f;
        // Opening a reward from the list hides the list; claiming brings it back, as the
        // assertions after the claim check.
        shownRoads().OpenRewardPopup();
        RewardPopup popup = Shown<RewardPopup>();
        Assert.True(popup.IsOpen);
        Assert.False(list.gameObject.activeSelf);

        popup.OnClaimClicked();
        Assert.Equal(cash + 100, game.Balance.GetValue(CurrencyType.Cash));
        Assert.Equal(1, roads.RewardLevel);
        Assert.True(list.gameObject.activeSelf);
        game.PopupManager.CloseAllOpenPopups();

        // Population has not reached its target, so its claim pays nothing and keeps level 0, yet
        // the popup still closes.
        RewardProgress population = game.RewardManager.GetRewardProgress("rewardPopulation");
        game.PopupManager.RequestPopup(new RewardPopupRequest(population));
        Shown<RewardPopup>().OnClaimClicked();
        Assert.Equal(cash + 100, game.Balance.GetValue(CurrencyType.Cash));
        Assert.Equal(0, population.RewardLevel);
        Assert.False(game.PopupManager.IsShowingPopup);

        // A reward reached after the list closed pays once, its hidden item no longer following it.
        var house = (Building)game.Island.Grid.FindGridObject(new GridIndex(9, 9));
        // Demolishing the house and speeding the demolition up counts one speedup, enough for
        // rewardSpeedupCount to pay 1 gold.
        house.Construction.StartDemolishingBuilding();
        house.Construction.DemolishProcess.SpeedUp();
        long gold = game.Balance.GetValue(CurrencyType.Gold);
        game.PopupManager.RequestPopup(new RewardPopupRequest(game.RewardManager.GetRewardProgress("rewardSpeedupCount")));
        Shown<RewardPopup>().OnClaimClicked();
        Assert.Equal(gold + 1, game.Balance.GetValue(CurrencyType.Gold));
        Assert.False(game.PopupManager.IsShowingPopup);
    }

    // Each amount of a reward's level shows in a slot of its own; once all are claimed none shows.
    [Fact]
    public void ARewardShowsEachAmountOfItsLevelAndNoneWhenAllAreClaimed()
    {
        // The overrides give rewardRoads a single target of 1 and a gold amount of 1, so one road
        // reaches the level and one claim takes the reward past its last level.
        Game game = TestCity.New(new Dictionary<string, string> { { "rewardRoads.targetValues", "1" }, { "rewardRoads.rewardGold", "1" } }).Game;
        RewardProgress roads = game.RewardManager.GetRewardProgress("rewardRoads");
        RewardDisplay display = TestCity.Show<RewardDisplay>();
        display.Init(game.PopupManager, roads);
        // Get reads the display's private slot list by name. Shown collects the text of each
        // active slot in slot order, so hidden slots are left out.
        var slots = (List<RectTransform>)Get(display, "_rewardDisplayItems");
        Func<string[]> shown = () => slots.FindAll(s => s.gameObject.activeSelf).ConvertAll(s => s.GetComponentInChildren<Text>().text).ToArray();

        // Three slots are active for the first level, one per amount.
        Assert.Equal(new[] { "1", "100", "5" }, shown());
        game.RoadBuilder.EnableBuildMode(RoadType.Road);
        game.RoadBuilder.PlaceRoad(new GridIndex(8, 12));
        // After the claim no level is left, so every slot is hidden.
        roads.ClaimReward();
        Assert.Empty(shown());
    }

    [Fact]
    public void TimewarpIsPaidWithGoldAndRefusedWithout()
    {
        Start(out CityIsland island);
        Game game = island.Game;
        long gold = game.Balance.GetValue(CurrencyType.Gold);
        // Game time is read before the warp, so its growth can be compared with the gold paid.
        double time = game.Time.GameTime;

        game.PopupManager.RequestPopup(new TimewarpPopupRequest());
        Shown<TimewarpPopup>().OnYesClicked();
        // The price and the time grow with each warp of the session: n gold buys n * 15 minutes.
        long paid = gold - game.Balance.GetValue(CurrencyType.Gold);
        Assert.True(paid >= 1);
        // Checked to 3 decimal places: each gold buys 900 seconds, so a warp costing 2 gold moves
        // time by 1800.
        Assert.Equal(paid * 900, game.Time.GameTime - time, 3);
        Assert.Contains("timewarp_executed", CurrentMessage(game));
        game.PopupManager.CloseAllOpenPopups();

        // All the gold is spent, leaving 0, so the next warp cannot be paid.
        game.Balance.SpendCurrencies(new Currency(CurrencyType.Gold, game.Balance.GetValue(CurrencyType.Gold)), false,
            new TransactionTracking(TransactionType.Purchase, GameStats.Drain.None));
        time = game.Time.GameTime;
        game.PopupManager.RequestPopup(new TimewarpPopupRequest());
        Shown<TimewarpPopup>().OnYesClicked();
        // Refused for lack of gold: the not-enough popup is shown, and neither the time nor the
        // balance changes.
        Assert.NotNull(Shown<NotEnoughCurrencyPopup>());
        Assert.Equal(time, game.Time.GameTime);
        Assert.Equal(0, game.Balance.GetValue(CurrencyType.Gold));
    }

    [Fact]
    public void GiftCodeIsSentFromTheSocialPopupAndAnEmptyOneIsRefused()
    {
        Start(out CityIsland island);
        Game game = island.Game;
        game.PopupManager.RequestPopup(new SocialPopupRequest());
        Shown<SocialPopup>().OnGiftsClicked();
        GiftsPopup gifts = Shown<GiftsPopup>();
        Assert.True(gifts.IsOpen);
        InputField field = UnityEngine.Object.FindObjectOfType<InputField>();

        // A code of spaces only is refused before sending: the field stays editable and the popup
        // stays open.
        field.text = "   ";
        gifts.OnRedeemClicked();
        Assert.True(field.interactable);
        Assert.True(gifts.IsOpen);

        // The padded code is accepted and sent; the field is locked while the answer is pending.
        field.text = " ABCD2345 ";
        gifts.OnRedeemClicked();
        Assert.False(field.interactable);
        // The server stand-in answers Error on the next frame: the popup closes and tells it.
        PlayerLoop.RunFrame(0.1f);
        // Once the answer arrives, the field is editable again and an error popup replaces the
        // gifts popup.
        Assert.True(field.interactable);
        Assert.False(gifts.IsOpen);
        Assert.Contains("social_code_error", CurrentMessage(game));
    }

    [Fact]
    public void NewsletterAddressIsSentAndAnEmptyOneIsRefused()
    {
        Start(out CityIsland island);
        Game game = island.Game;
        game.PopupManager.RequestPopup(new NewsletterPopupRequest());
        NewsletterPopup newsletter = Shown<NewsletterPopup>();
        InputField field = UnityEngine.Object.FindObjectOfType<InputField>();

        // An empty address is refused with a message popup over the newsletter; OK closes only the
        // message.
        field.text = "";
        newsletter.OnRegisterClicked();
        Assert.Contains("register_newsletter_emailaddress_invalid", CurrentMessage(game));
        Shown<GenericPopup>().OnOkClicked();
        Assert.True(newsletter.gameObject.activeSelf);

        // An address with a trailing space is sent. The field is locked until the next frame
        // brings the answer, which closes the popup with an error message.
        field.text = "player@example.com ";
        newsletter.OnRegisterClicked();
        Assert.False(field.interactable);
        PlayerLoop.RunFrame(0.1f);
        Assert.False(newsletter.IsOpen);
        Assert.Contains("register_error", CurrentMessage(game));
        Assert.True(field.interactable);
    }

    [Fact]
    public void SettingsToggleAndTheLanguageIsChosen()
    {
        Start(out CityIsland island);
        Game game = island.Game;
        Settings settings = island.Forever.Settings;
        game.PopupManager.RequestPopup(new SettingsPopupRequest(island, settings));
        SettingsPopup popup = Shown<SettingsPopup>();

        // Each toggle writes only its own setting; SFX, left alone, stays on.
        popup.OnMusicToggleClicked(false);
        popup.OnNotificationsToggleClicked(false);
        Assert.False(settings.MusicOn);
        Assert.False(settings.NotificationsOn);
        Assert.True(settings.SFXOn);

        // The flag opens the language popup and hides the settings popup until a language is
        // picked.
        popup.OnFlagClicked();
        LanguagePopup languages = Shown<LanguagePopup>();
        Assert.True(languages.IsOpen);
        Assert.False(popup.gameObject.activeSelf);
        try
        {
            // Picking a language sets both the saved culture and Localization.Language, closes the
            // language list and shows the settings popup again.
            languages.OnLanguageClicked("de");
            Assert.Equal("de", settings.CultureIdentifier);
            Assert.Equal("de", Localization.Language);
            Assert.False(languages.IsOpen);
            Assert.True(popup.gameObject.activeSelf);
        }
        finally
        {
            // Restores the default culture even when an assertion fails, so the other tests keep
            // the default language.
            settings.CultureIdentifier = Localization.DefaultLanguage;
        }
    }

    [Fact]
    public void MoreGamesListsTheGamesWithAnIconAndClosingEmptiesTheList()
    {
        // Served answers the web requests: the promo list names two games, but only the first
        // game's icon is served.
        WebClient.Served[WebClient.BannerPromoItemsKey] = new List<object>
        {
            new Dictionary<string, object> { { "name", "Harbour Town" }, { "packageName", "example.harbour" }, { "iconUrl", "https://cdn.example/harbour.png" } },
            new Dictionary<string, object> { { "name", "Sky Farm" }, { "packageName", "example.skyfarm" }, { "iconUrl", "https://cdn.example/skyfarm.png" } },
        };
        WebClient.Served["https://cdn.example/harbour.png"] = true;
        try
        {
            Start(out CityIsland island);
            island.Game.PopupManager.RequestPopup(new MoreGamesPopupRequest());
            MoreGamesPopup popup = Shown<MoreGamesPopup>();
            // The second game's icon did not arrive, so only the first is listed.
            MoreGamesItem[] rows = popup.GetComponentsInChildren<MoreGamesItem>();
            Assert.Single(rows);
            Assert.Equal("Harbour Town", rows[0].GetComponentInChildren<Text>().text);

            popup.OnCloseClicked();
            // Closing removes the rows; passing true also counts inactive children, so hidden rows
            // would fail the check too.
            Assert.Empty(popup.GetComponentsInChildren<MoreGamesItem>(true));
        }
        finally
        {
            // Clears the served answers so other tests get no promo items.
            WebClient.Served.Clear();
        }
    }

    [Fact]
    public void ReceivedCurrenciesAreCollectedOnceWhetherCollectedOrClosed()
    {
        Start(out CityIsland island);
        Game game = island.Game;
        Currencies gift = new Currencies(new[] { new Currency(CurrencyType.Cash, 500), new Currency(CurrencyType.Gold, 5) });
        long cash = game.Balance.GetValue(CurrencyType.Cash);
        int collected = 0;
        // The callback counts its runs and earns the gift, so the balance shows each time it runs.
        Action collect = () => { collected++; game.Balance.EarnCurrencies(gift, null); };

        game.PopupManager.RequestPopup(new ReceiveCurrenciesPopupRequest(gift, collect));
        ReceiveCurrenciesPopup popup = Shown<ReceiveCurrenciesPopup>();
        // One row per currency in the gift: two rows here, for cash and gold.
        Assert.Equal(gift.KeyCount, popup.GetComponentsInChildren<CollectCurrencyRowView>().Length);
        popup.OnCollectClicked();
        Assert.Equal(1, collected);
        Assert.Equal(cash + 500, game.Balance.GetValue(CurrencyType.Cash));
        Assert.False(game.PopupManager.IsShowingPopup);
        // The rows are removed once the popup closes.
        Assert.Empty(popup.GetComponentsInChildren<CollectCurrencyRowView>(true));

        // Closed without Collect: the currencies are still handed out, once.
        game.PopupManager.RequestPopup(new ReceiveCurrenciesPopupRequest(gift, collect));
        Shown<ReceiveCurrenciesPopup>().OnCloseClicked();
        // Closing ran the callback a second time, once for this popup.
        Assert.Equal(2, collected);
    }

    [Fact]
    public void TutorialsLeadThroughTheShopToTheBuildingAndThenToTheAdvisor()
    {
        Start(out CityIsland island);
        Game game = island.Game;
        TutorialDirectorView guide = UnityEngine.Object.FindObjectOfType<TutorialDirectorView>();
        // The private pointer object is active while the tutorial points at something.
        GameObject pointer = (GameObject)Get(guide, "_pointer");
        Tutorial started = null;
        // Records each tutorial the director starts. The first one is expected to be the
        // commercial building tutorial, and the cast below throws if it is not.
        game.TutorialDirector.TutorialStartedEvent += t => started = t;
        game.TutorialDirector.TryStartingATutorial();
        var tutorial = (CommercialBuildingTutorial)started;
        Assert.True(pointer.activeSelf);

        // In the shop the advisor speaks first; a tap brings the pointer to the category.
        game.PopupManager.RequestPopup(new ShopPopupRequest());
        Assert.False(pointer.activeSelf);
        guide.OnScreenClicked();
        Assert.True(pointer.activeSelf);
        // The wrong category: the pointer hides, and shows again once that list closes.
        Shown<ShopPopup>().OnResidentialClicked();
        Assert.False(pointer.activeSelf);
        Shown<BuildingsShopPopup>().OnCloseClicked();
        Assert.True(pointer.activeSelf);

        Shown<ShopPopup>().OnCommercialClicked();
        Assert.True(pointer.activeSelf);
        // Choosing the tutorial's building hides the pointer until the preview popup's Build is
        // pressed.
        Shown<BuildingsShopPopup>().OnBuildingClicked(tutorial.BuildingProperties);
        Assert.False(pointer.activeSelf);
        Shown<PreviewBuildingInfoPopup>().OnBuildClicked();
        Assert.True(pointer.activeSelf);
        BuildConfirmPopup confirm = Shown<BuildConfirmPopup>();
        // The preview was moved to where the tutorial builds.
        Assert.Equal(new GridIndex(17, 9).ToString(), confirm.BuilderView.PreviewBuilding.Area.Index.ToString());
        confirm.OnConfirmClicked();
        // Confirming places the building, which moves the tutorial to BuildingPlaced and hides the
        // pointer.
        Assert.Equal(CommercialBuildingTutorial.TutorialStep.BuildingPlaced, tutorial.Step);
        Assert.False(pointer.activeSelf);
        // It is built in the tutorial's time, not the building's own.
        Building kiosk = (Building)game.Island.Grid.FindGridObject(new GridIndex(17, 9));
        // The two times differ, so the remaining time checked below can only be the tutorial's.
        Assert.NotEqual(tutorial.Props.ConstructionTimeSeconds, (double)tutorial.BuildingProperties.ConstructionTimeSeconds);
        Assert.Equal(tutorial.Props.ConstructionTimeSeconds, kiosk.Construction.ConstructionProcess.RemainingTimeSeconds, 3);

        // Ticking exactly the tutorial's time finishes the construction; the frame then lets the
        // director start the wrap-up tutorial.
        game.Time.TickGame(tutorial.Props.ConstructionTimeSeconds);
        PlayerLoop.RunFrame(0.1f);
        Assert.IsType<WrapUpTutorial>(started);
        // A tap moves past the advisor's words to the pointer.
        guide.OnScreenClicked();
        Assert.True(pointer.activeSelf);
        // The HUD's advisor button asks for the big advisor; the tutorial shows the small one.
        game.PopupManager.RequestPopup(new BigCityAdvisorPopupRequest(false));
        Assert.NotNull(Shown<CityAdvisorPopup>());
        // Opening the advisor ends the wrap-up, which was the last tutorial.
        Assert.True(game.TutorialDirector.CompletedAllTutorials);
        Assert.False(pointer.activeSelf);
        // The starter deal's offer started: its popup opens once the advisor closes.
        game.PopupManager.CloseAllOpenPopups();
        Assert.True(Shown<StarterDealsPopup>().IsOpen);
    }
}
