/*
 * Tests the game model without any views: a new game from empty storage, reward progress,
 * finishing the tutorials and saving that, a starter deal purchase, notification scheduling and
 * stats collection. BuyHouse pays for and places a level 1 smallHouse at a free index found from
 * (10, 10). FinishAllTutorials finishes each tutorial as it starts, and ScheduledCount counts the
 * log lines written while notifications are scheduled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELNEZA;
using Xunit;

public class GameTests
{
    static Building BuyHouse(Game game)
    {
        BuildingProperties props = game.Props.GetProperties<BuildingProperties>("smallHouse", 1);
        GridIndex index = game.Island.FindFreeGridIndex(new GridPoint(10, 10), props.BuildingSize);
        // The house starts Constructing and goes through BuyAndPlaceBuilding, so its cost is taken
        // from the balance; the assertion fails the test if the purchase is refused.
        Building house = new Building(props, ConstructionState.Constructing, index, false, true, game.Props, game.Balance,
            game.Time, game.VideoAds, game.Island, game.PopupManager, game.NotificationScheduler);
        Assert.True(game.Island.BuyAndPlaceBuilding(house));
        return house;
    }

    static void FinishAllTutorials(TutorialDirector director)
    {
        // The handler stays subscribed, so each tutorial that starts after a finish is finished
        // too; a single TryStartingATutorial call completes them all.
        director.TutorialStartedEvent += tutorial => director.FinishTutorial(tutorial, true);
        director.TryStartingATutorial();
    }

    [Fact]
    public void NewCityIslandWithEmptyStorageLoadsAGameFromTheShippedBalance()
    {
        CityIsland city = TestCity.New();
        Game game = city.Game;
        // A new game starts with the shipped start cash and start buildings, at level 1.
        Assert.Equal(city.Props.GameProperties.StartCurrencies.GetValue(CurrencyType.Cash), game.Balance.GetValue(CurrencyType.Cash));
        Assert.Equal(city.Props.StartBuildings.Count, game.Island.BuildingCount);
        Assert.Equal(1, game.Balance.XPLevel.Level);
        Assert.True(game.RewardManager.RewardCount > 0);
    }

    [Fact]
    public void RewardProgressGrowsWithBuildingsAndIsClaimedForItsCurrencies()
    {
        CityIsland city = TestCity.New();
        Game game = city.Game;
        RewardProgress facilities = game.RewardManager.GetRewardProgress("rewardFacilities");
        long gold = game.Balance.GetValue(CurrencyType.Gold);

        BuyHouse(game);
        BuyHouse(game);
        // Two houses bring the count to 4, still short of the first target. The third reaches it,
        // and the claim pays 2 gold and raises the level to 1.
        Assert.Equal(4, facilities.CurrentValue);
        Assert.False(facilities.CanClaimReward());
        BuyHouse(game);

        Assert.True(facilities.CanClaimReward());
        facilities.ClaimReward();
        Assert.Equal(gold + 2, game.Balance.GetValue(CurrencyType.Gold));
        Assert.Equal(1, facilities.RewardLevel);
        Assert.False(facilities.CanClaimReward());

        // A saved progress not yet resolved against its properties is not claimable.
        Assert.False(new RewardProgressFacilities(facilities.Serialize(), null).CanClaimReward());
    }

    [Fact]
    public void FinishingAllTutorialsActivatesAdsAndStarterDealsAndIsKept()
    {
        CityIsland city = TestCity.New();
        Game game = city.Game;
        Assert.False(game.TutorialDirector.CompletedAllTutorials);
        // Ads and the starter deals stay inactive until every tutorial is finished.
        Assert.False(game.VideoAds.IsActive || game.InterstitialAds.IsActive || game.StarterDeals.IsOfferAvailable);

        FinishAllTutorials(game.TutorialDirector);

        Assert.True(game.TutorialDirector.CompletedAllTutorials);
        Assert.True(game.VideoAds.IsActive && game.InterstitialAds.IsActive && game.StarterDeals.IsOfferAvailable);

        // Saves, restarts and loads a new CityIsland from the same storage; the finished tutorials
        // and what they switched on are loaded back.
        city.SaveAll();
        TestCity.Restart();
        Game loaded = new CityIsland().Game;
        Assert.True(loaded.TutorialDirector.CompletedAllTutorials);
        Assert.True(loaded.VideoAds.IsActive && loaded.InterstitialAds.IsActive && loaded.StarterDeals.IsOfferAvailable);
    }

    [Fact]
    public void BoughtStarterDealPaysItsBonusAndEndsTheOffer()
    {
        CityIsland city = TestCity.New();
        Game game = city.Game;
        FinishAllTutorials(game.TutorialDirector);
        StarterDealProperties deal = game.StarterDeals.Deals[0];
        long cash = game.Balance.GetValue(CurrencyType.Cash);

        game.StarterDeals.Consume(deal);

        // The deal's own currencies come with the store product (IAPShopProductConsumer).
        long bought = deal.Currencies.GetValue(CurrencyType.Cash) * deal.BonusPercentage / 100;
        Assert.Equal(cash + bought, game.Balance.GetValue(CurrencyType.Cash));
        Assert.Equal(bought, game.GameStats.LevelStats.IAPCurrencies.GetValue(CurrencyType.Cash));
        Assert.False(game.StarterDeals.IsOfferAvailable);
        // Buying the deal ends the offer and leaves no sale active.
        Assert.False(game.IAPSales.IsSaleActive);
    }

    static int ScheduledCount(Game game)
    {
        // The using block ends the log capture even if scheduling throws.
        using (CapturedLog log = new CapturedLog())
        {
            game.NotificationScheduler.ScheduleNotifications();
            // Each notification handed to Notifier writes one line with this text, so the count is
            // the number scheduled.
            return log.Lines.Count(l => l.Contains("Notifier.scheduleNotification"));
        }
    }

    [Fact]
    public void SchedulingHandsEveryBearersNotificationsToNotifierUnlessTurnedOff()
    {
        // With a minimum time of 0, no notification is left out for being due too soon.
        CityIsland city = TestCity.New(new Dictionary<string, string> { { "notifications.minTimeSeconds", "0" } });
        Game game = city.Game;
        Building house = BuyHouse(game);
        Assert.Single(house.Construction.Notifications);
        Assert.Equal(2, game.Notifications.Length);

        // Game, island and house notifications are all scheduled: 2 + island + 1.
        Assert.Equal(game.Notifications.Length + game.Island.Notifications.Length + house.Construction.Notifications.Length, ScheduledCount(game));

        city.Forever.Settings.ToggleNotifications(false);
        // With notifications turned off in the settings, none is scheduled.
        Assert.Equal(0, ScheduledCount(game));
    }

    [Fact]
    public void NotificationsDueSoonerThanTheMinimumTimeAreLeftOut()
    {
        CityIsland city = TestCity.New();
        Building house = BuyHouse(city.Game);
        // The house's construction notification is due sooner than the shipped minimum, so only
        // the game's 2 are scheduled.
        Assert.True(house.Construction.Notifications[0].Seconds < city.Props.NotificationProperties.MinTimeSeconds);

        Assert.Equal(2, ScheduledCount(city.Game));
    }

    [Fact]
    public void CollectedStatsGiveEveryKeyOnce()
    {
        CityIsland city = TestCity.New();
        Game game = city.Game;
        BuyHouse(game);

        Dictionary<string, string> stats = game.CollectGameStats();
        Dictionary<string, string> extended = game.CollectExtendedGameStats();

        // Eight basic stats. The extended set repeats them and adds two keys per drain and 5 more:
        // with 6 drains that is 8 + 12 + 5 = 25.
        Assert.Equal(8, stats.Count);
        int drains = Enum.GetValues(typeof(GameStats.Drain)).Length;
        Assert.Equal(stats.Count + 2 * drains + 5, extended.Count);
        Assert.All(stats, s => Assert.Equal(s.Value, extended[s.Key]));
        // The smallHouse bought above cost 100 cash, recorded under the BuyBuilding drain key.
        Assert.Equal("100", extended["spentCash." + GameStats.GetDrainKey(GameStats.Drain.BuyBuilding)]);
        Assert.Equal("1", extended["residentialBuildings"]);
    }
}
