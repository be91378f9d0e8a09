using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXBERO.Storage;
using PELNEZA;
using UnityEngine;
using Xunit;

public class GameTests
{
    // A CityIsland over a fresh, empty data folder, as on a first start.
    static CityIsland NewCity(Dictionary<string, string> overriddenProperties = null)
    {
        Environment.SetEnvironmentVariable("PELNEZA_DATA_PATH", Path.Combine(Path.GetTempPath(), "pelneza-game-" + Guid.NewGuid().ToString("N")));
        Storage.Unload();
        CityIsland city = new CityIsland();
        if (overriddenProperties != null)
            foreach (var entry in overriddenProperties)
                city.Forever.GameServer.OverridenGameProperties[entry.Key] = entry.Value;
        return city;
    }

    static Building BuyHouse(Game game)
    {
        BuildingProperties props = game.Props.GetProperties<BuildingProperties>("smallHouse", 1);
        GridIndex index = game.Island.FindFreeGridIndex(new GridPoint(10, 10), props.BuildingSize);
        Building house = new Building(props, ConstructionState.Constructing, index, false, true, game.Props, game.Balance,
            game.Time, game.VideoAds, game.Island, game.PopupManager, game.NotificationScheduler);
        Assert.True(game.Island.BuyAndPlaceBuilding(house));
        return house;
    }

    static void FinishAllTutorials(TutorialDirector director)
    {
        director.TryStartingATutorial();
        while (director.CurrentTutorial != null)
            director.FinishTutorial(director.CurrentTutorial, true);
    }

    [Fact]
    public void NewCityIslandWithEmptyStorageLoadsAGameFromTheShippedBalance()
    {
        CityIsland city = NewCity();
        Assert.Null(city.Game);

        city.LoadGame();

        Game game = city.Game;
        Assert.NotNull(game);
        Assert.Equal(city.Props.GameProperties.StartCurrencies.GetValue(CurrencyType.Cash), game.Balance.GetValue(CurrencyType.Cash));
        Assert.Equal(city.Props.StartBuildings.Count, game.Island.BuildingCount);
        Assert.Equal(1, game.Balance.XPLevel.Level);
        Assert.NotNull(game.RoadBuilder);
        Assert.True(game.RewardManager.RewardCount > 0);
    }

    [Fact]
    public void SavedGameReloadsWithTheSameBuildingsBalanceAndLevel()
    {
        CityIsland city = NewCity();
        city.LoadGame();
        Game game = city.Game;
        Building house = BuyHouse(game);
        game.Balance.EarnCurrencies(new Currency(CurrencyType.XP, 60), null);
        Assert.Equal(2, game.Balance.XPLevel.Level);

        city.SaveAll();
        Storage.Unload();
        Game loaded = new CityIsland().Game;

        Assert.NotNull(loaded);
        Assert.Equal(game.Island.BuildingCount, loaded.Island.BuildingCount);
        var again = Assert.IsType<Building>(loaded.Island.Grid.FindGridObject(house.Area.Index));
        Assert.Equal("smallHouse", again.Props.BuildingName);
        Assert.Equal(game.Balance.GetValue(CurrencyType.Cash), loaded.Balance.GetValue(CurrencyType.Cash));
        Assert.Equal(game.Balance.GetValue(CurrencyType.Gold), loaded.Balance.GetValue(CurrencyType.Gold));
        Assert.Equal(2, loaded.Balance.XPLevel.Level);
        Assert.Equal(game.Balance.XPLevel.XP, loaded.Balance.XPLevel.XP);
        Assert.NotNull(loaded.SocialManager);
    }

    [Fact]
    public void RewardProgressGrowsWithBuildingsAndIsClaimedForItsCurrencies()
    {
        CityIsland city = NewCity();
        city.LoadGame();
        Game game = city.Game;
        RewardProgress facilities = game.RewardManager.GetRewardProgress("rewardFacilities");
        long gold = game.Balance.GetValue(CurrencyType.Gold);

        BuyHouse(game);
        BuyHouse(game);
        Assert.Equal(4, facilities.CurrentValue);
        Assert.False(facilities.CanClaimReward());
        BuyHouse(game);

        Assert.True(facilities.CanClaimReward());
        facilities.ClaimReward();
        Assert.Equal(gold + 2, game.Balance.GetValue(CurrencyType.Gold));
        Assert.Equal(1, facilities.RewardLevel);
        Assert.False(facilities.CanClaimReward());
    }

    [Fact]
    public void FinishingAllTutorialsActivatesAdsAndStarterDealsAndIsKept()
    {
        CityIsland city = NewCity();
        city.LoadGame();
        Game game = city.Game;
        Assert.False(game.TutorialDirector.CompletedAllTutorials);
        Assert.False(game.VideoAds.IsActive || game.InterstitialAds.IsActive || game.StarterDeals.IsActive);

        FinishAllTutorials(game.TutorialDirector);

        Assert.True(game.TutorialDirector.CompletedAllTutorials);
        Assert.True(game.VideoAds.IsActive && game.InterstitialAds.IsActive && game.StarterDeals.IsActive);
        Assert.True(game.StarterDeals.IsOfferAvailable);

        city.SaveAll();
        Storage.Unload();
        Game loaded = new CityIsland().Game;
        Assert.True(loaded.TutorialDirector.CompletedAllTutorials);
        Assert.True(loaded.VideoAds.IsActive && loaded.InterstitialAds.IsActive && loaded.StarterDeals.IsOfferAvailable);
    }

    [Fact]
    public void BoughtStarterDealPaysItsBonusAndEndsTheOffer()
    {
        CityIsland city = NewCity();
        city.LoadGame();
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
        Assert.False(game.IAPSales.IsSaleActive);
    }

    static int ScheduledCount(Game game)
    {
        using (CapturedLog log = new CapturedLog())
        {
            game.NotificationScheduler.ScheduleNotifications();
            return log.Lines.Count(l => l.Contains("Notifier.scheduleNotification"));
        }
    }

    [Fact]
    public void SchedulingHandsEveryBearersNotificationsToNotifierUnlessTurnedOff()
    {
        CityIsland city = NewCity(new Dictionary<string, string> { { "notifications.minTimeSeconds", "0" } });
        city.LoadGame();
        Game game = city.Game;
        Building house = BuyHouse(game);
        Assert.Single(house.Construction.Notifications);
        Assert.Equal(2, game.Notifications.Length);

        Assert.Equal(game.Notifications.Length + game.Island.Notifications.Length + house.Construction.Notifications.Length, ScheduledCount(game));

        city.Forever.Settings.ToggleNotifications(false);
        Assert.Equal(0, ScheduledCount(game));
    }

    [Fact]
    public void NotificationsDueSoonerThanTheMinimumTimeAreLeftOut()
    {
        CityIsland city = NewCity();
        city.LoadGame();
        Building house = BuyHouse(city.Game);
        Assert.True(house.Construction.Notifications[0].Seconds < city.Props.NotificationProperties.MinTimeSeconds);

        Assert.Equal(2, ScheduledCount(city.Game));
    }

    [Fact]
    public void CollectedStatsGiveEveryKeyOnce()
    {
        CityIsland city = NewCity();
        city.LoadGame();
        Game game = city.Game;
        BuyHouse(game);

        Dictionary<string, string> stats = game.CollectGameStats();
        Dictionary<string, string> extended = game.CollectExtendedGameStats();

        Assert.Equal(8, stats.Count);
        int drains = Enum.GetValues(typeof(GameStats.Drain)).Length;
        Assert.Equal(stats.Count + 2 * drains + 5, extended.Count);
        Assert.All(stats, s => Assert.Equal(s.Value, extended[s.Key]));
        Assert.Equal("100", extended["spentCash." + GameStats.GetDrainKey(GameStats.Drain.BuyBuilding)]);
        Assert.Equal("1", extended["residentialBuildings"]);
    }

    [Fact]
    public void EmptyGiftCodeOrAddressIsRefusedWithoutAskingTheServer()
    {
        CityIsland city = NewCity();
        city.LoadGame();
        SocialManager social = city.Game.SocialManager;
        using (CapturedLog log = new CapturedLog())
        {
            Assert.False(social.RedeemGiftCode(""));
            Assert.False(social.RedeemGiftCode("no spaces!"));
            Assert.False(social.RegisterNewsletter(""));
            Assert.False(social.RegisterNewsletter("not-an-address"));
            Assert.Empty(log.Lines);
        }
    }

    [Fact]
    public void WellFormedGiftCodeAndAddressReachTheServerAndItsAnswerComesBack()
    {
        CityIsland city = NewCity();
        city.LoadGame();
        SocialManager social = city.Game.SocialManager;
        var answers = new List<string>();
        social.RedeemGiftResultEvent += (code, result, gift) => answers.Add(code + " " + result + " " + gift.IsEmpty());
        social.NewsletterRegistrationResultEvent += (email, success) => answers.Add(email + " " + success);

        using (CapturedLog log = new CapturedLog())
        {
            Assert.True(social.RedeemGiftCode("ABCD2345"));
            Assert.True(social.RegisterNewsletter("player@example.com"));
            Assert.Contains(log.Lines, l => l.Contains("redeem gift code ABCD2345"));
            Assert.Contains(log.Lines, l => l.Contains("newsletter registration of player@example.com"));
        }
        Assert.Empty(answers);
        PlayerLoop.RunFrame(0.1f);
        Assert.Equal(new[] { "ABCD2345 Error True", "player@example.com False" }, answers);
    }
}
