using System;
using System.Collections.Generic;
using PELNEZA;
using Xunit;

public class EconomyTests
{
    /// <summary>
    /// One Properties instance is shared by every test, so the expected starting amounts, prices
    /// and XP thresholds below all follow from it.
    /// </summary>
    static readonly Properties Props = new Properties(null, 0);

    static Balance NewBalance(GameStats stats)
    {
        // The shipped start: 1000cash,20gold.
        return new Balance(Props, stats);
    }

    /// <summary>
    /// Every spend here is tagged as a purchase; only the drain varies, and it picks the
    /// GetSpentCoins or GetSpentDiamonds bucket the amount is counted under.
    /// </summary>
    static TransactionTracking Tracking(GameStats.Drain drain)
    {
        return new TransactionTracking(TransactionType.Purchase, drain);
    }

    [Fact]
    public void SpendingTakesTheCostAndCountsItUnderItsDrain()
    {
        var stats = new GameStats();
        var balance = NewBalance(stats);

        // Cash counts as coins: 1000 - 300 leaves 700, and the 300 shows both under BuyBuilding
        // and in the total.
        Assert.True(balance.SpendCurrencies(new Currency(CurrencyType.Cash, 300), false, Tracking(GameStats.Drain.BuyBuilding)));

        Assert.Equal(700, balance.GetValue(CurrencyType.Cash));
        Assert.Equal(300, stats.GetSpentCoins(GameStats.Drain.BuyBuilding));
        Assert.Equal(300, stats.TotalSpentCoins);
    }

    [Fact]
    public void SpendingMoreThanHeldChangesNothing()
    {
        var stats = new GameStats();
        var balance = NewBalance(stats);
        int events = 0;
        // Counting BalanceChangedEvent calls lets the test show that a refused spend raises none.
        balance.BalanceChangedEvent += (oldBalance, newBalance, source) => events++;

        // Enough cash but too little gold: neither is taken.
        Currencies cost;
        Assert.True(Currencies.TryParse("100cash,21gold", out cost));
        // False as the second argument forbids buying the shortfall, so the 1 gold missing makes
        // the whole call return false.
        Assert.False(balance.SpendCurrencies(cost, false, Tracking(GameStats.Drain.BuyExpansion)));

        Assert.Equal(1000, balance.GetValue(CurrencyType.Cash));
        Assert.Equal(20, balance.GetValue(CurrencyType.Gold));
        Assert.Equal(0, stats.TotalSpentCoins);
        Assert.Equal(0, stats.TotalSpentDiamonds);
        Assert.Equal(0, events);
    }

    [Fact]
    public void MissingBuildingMaterialsAreBoughtWithGoldOnlyWhenAsked()
    {
        var stats = new GameStats();
        var balance = NewBalance(stats);
        // Holding 2 wood makes the 5 wood below short by 3; currencies named by string work beside
        // the CurrencyType ones.
        balance.EarnCurrencies(new Currency("wood", 2), null);
        Currencies materials;
        Currencies.TryParse("5wood", out materials);

        Assert.False(balance.CanSpendCurrencies(materials));
        // With false, MissingCurrencies gives only the shortfall: 5 asked - 2 held = 3.
        Assert.Equal(3, balance.MissingCurrencies(materials, false).GetValue("wood"));

        // wood costs 1 gold a unit: the 2 held are used, the 3 missing cost 3 gold.
        Assert.True(balance.SpendCurrencies(materials, true, Tracking(GameStats.Drain.MissingGoodsConstruction)));
        Assert.Equal(0, balance.GetValue("wood"));
        Assert.Equal(17, balance.GetValue(CurrencyType.Gold));
        // Gold paid for the shortfall is counted as diamonds under the drain passed in.
        Assert.Equal(3, stats.GetSpentDiamonds(GameStats.Drain.MissingGoodsConstruction));
    }

    [Fact]
    public void CashThatIsShortCannotBeBought()
    {
        var balance = NewBalance(new GameStats());

        // Buying the shortfall is allowed here, yet 1 cash short still fails with cash and gold
        // unchanged, so cash cannot be paid for with gold.
        Assert.False(balance.SpendCurrencies(new Currency(CurrencyType.Cash, 1001), true, Tracking(GameStats.Drain.None)));
        Assert.Equal(1000, balance.GetValue(CurrencyType.Cash));
        Assert.Equal(20, balance.GetValue(CurrencyType.Gold));
    }

    [Fact]
    public void EarningXPPastThresholdsRaisesTheLevelOnceAtATime()
    {
        var balance = NewBalance(new GameStats());
        var changes = new List<string>();
        // The handler reads the current level's XP threshold when it runs, so each entry shows the
        // threshold of the level just reached.
        balance.XPLevel.LevelChangedEvent += (oldLevel, newLevel) =>
            changes.Add(oldLevel + ">" + newLevel + "@" + Props.GameProperties.CurrentLevelProperties.XP);

        // Thresholds: level 2 at 50, level 3 at 150, level 4 at 300.
        balance.EarnCurrencies(new Currency(CurrencyType.XP, 49), null);
        Assert.Equal(1, balance.XPLevel.Level);
        // 49 + 151 = 200 XP passes 50 and 150 but not 300, so the level goes 1 to 2 to 3 in two
        // events, and 200 - 150 = 50 XP lies within level 3.
        balance.EarnCurrencies(new Currency(CurrencyType.XP, 151), null);

        Assert.Equal(3, balance.XPLevel.Level);
        Assert.Equal(200, balance.XPLevel.XP);
        Assert.Equal(50, balance.XPLevel.CurrentLevelXP);
        Assert.Equal(new[] { "1>2@50", "2>3@150" }, changes);
    }

    [Fact]
    public void NegativeEarningsAreRefused()
    {
        var balance = NewBalance(new GameStats());

        // A negative amount returns false and leaves the balance as it was, so EarnCurrencies
        // cannot be used to deduct.
        Assert.False(balance.EarnCurrencies(new Currency(CurrencyType.Cash, -5), null));
        Assert.Equal(1000, balance.GetValue(CurrencyType.Cash));
    }

    [Fact]
    public void TimedProcessFinishesOnTheTimeKeeperOrAtOnceWithGold()
    {
        var stats = new GameStats();
        var balance = NewBalance(stats);
        var time = new TimeKeeper();
        var videoAds = new VideoAds(Props.GameProperties, new Settings(), stats, new SessionRestarter(Props.GameProperties));
        var finished = new List<string>();
        // After the video ads come the duration in seconds, 1 and 1f, the callback run on
        // finishing and the drain the speedup gold is charged to.
        var ticked = new UpspeedableProcess(Props, balance, time, videoAds, 120f, 1, 1f, () => finished.Add("ticked"), GameStats.Drain.SpeedupConstruction);
        var spedUp = new UpspeedableProcess(Props, balance, time, videoAds, 600f, 1, 1f, () => finished.Add("spedUp"), GameStats.Drain.SpeedupUpgrade);
        // SpeedUp pays this reward out: XP goes from 0 to 7 below.
        spedUp.SetSpeedupReward(new Currency(CurrencyType.XP, 7), null);
        int spedUpEvents = 0;
        spedUp.SpedUpEvent += process => spedUpEvents++;

        // 119 s leaves the 120 s process running; 2 more pass its end, so it finishes within the
        // second Tick.
        time.Tick(119);
        Assert.Empty(finished);
        Assert.True(ticked.HasRemainingTime);
        time.Tick(2);
        Assert.Equal(new[] { "ticked" }, finished);
        Assert.False(ticked.HasRemainingTime);

        // 479 seconds left: 8 started minutes at 1 gold each.
        Assert.Equal(8, spedUp.SpeedupCosts.Amount);
        // SpeedUp takes 8 of the 20 gold (12 left), runs the finish callback at once, raises
        // SpedUpEvent once and pays the XP reward.
        Assert.True(spedUp.SpeedUp());

        Assert.Equal(new[] { "ticked", "spedUp" }, finished);
        Assert.Equal(12, balance.GetValue(CurrencyType.Gold));
        Assert.Equal(8, stats.GetSpentDiamonds(GameStats.Drain.SpeedupUpgrade));
        Assert.Equal(7, balance.XPLevel.XP);
        Assert.Equal(1, spedUpEvents);
        // Ticking past the original 600 s end does not run the callback again, and a finished
        // process refuses a second SpeedUp.
        time.Tick(600);
        Assert.Equal(2, finished.Count);
        Assert.False(spedUp.SpeedUp());
    }

    [Fact]
    public void SpeedUpWithTooLittleGoldLeavesTheProcessRunning()
    {
        var balance = NewBalance(new GameStats());
        var time = new TimeKeeper();
        bool finished = false;
        // Null is passed for the video ads. At the rate seen above, 3600 s is 60 started minutes,
        // 60 gold, against 20 held.
        var process = new UpspeedableProcess(Props, balance, time, null, 3600f, 1, 1f, () => finished = true, GameStats.Drain.SpeedupConstruction);

        Assert.False(process.SpeedUp());

        Assert.False(finished);
        Assert.Equal(20, balance.GetValue(CurrencyType.Gold));
        // The refused SpeedUp takes no gold and leaves the full hour, as no time has been ticked.
        Assert.Equal(3600, process.RemainingRealTimeSeconds, 6);
    }

    [Fact]
    public void TimeWarpMovesGameActionsButNotRealTimeOnes()
    {
        var time = new TimeKeeper();
        var ran = new List<string>();
        // The bool picks the clock: false follows game time, true real time.
        new DelayedAction(time, 60, 1.0, false, () => ran.Add("game"));
        new DelayedAction(time, 60, 1.0, true, () => ran.Add("real"));

        // TickGame moves only game time, so 900 s runs the game action while the real-time one
        // waits until Tick adds 60 s.
        time.TickGame(900);

        Assert.Equal(new[] { "game" }, ran);
        time.Tick(60);
        Assert.Equal(new[] { "game", "real" }, ran);
    }

    [Fact]
    public void ChainedActionsRunAtTheirOwnTimesWithinOneLongTick()
    {
        var time = new TimeKeeper();
        var at = new List<double>();
        Action repeat = null;
        // Each run schedules itself 10 s later until three runs, so one Tick must also handle
        // actions added while it is running.
        repeat = () => { at.Add(time.GameTime); if (at.Count < 3) time.GameAction(repeat, 10); };
        time.GameAction(repeat, 10);
        TimedAction cancelled = time.GameAction(() => at.Add(-1), 5);
        // The cancelled action must never run, so -1 must not appear.
        cancelled.Cancel();

        // One 3600 s Tick runs each action at its own scheduled GameTime (10, 20, 30), not at the
        // end of the tick.
        time.Tick(3600);

        Assert.Equal(new[] { 10d, 20d, 30d }, at);
    }

    [Fact]
    public void BalanceTimeKeeperAndStatsComeBackAfterSerialize()
    {
        var stats = new GameStats();
        var balance = NewBalance(stats);
        // Wood 4 and XP 160 (level 3, as 160 is past 150); spending 5 gold leaves 15.
        balance.EarnCurrencies(new Currency("wood", 4), null);
        balance.EarnCurrencies(new Currency(CurrencyType.XP, 160), null);
        balance.SpendCurrencies(new Currency(CurrencyType.Gold, 5), false, Tracking(GameStats.Drain.SpeedupUpgrade));
        stats.CountVideoWatched();
        stats.AddSecondsPlayed(150);
        stats.LevelStats.CountUnlockedExpansion();
        var time = new TimeKeeper();
        time.Tick(42);
        time.TickGame(8);
        // After loading it reports 30 s remaining, yet a 15 s Tick already runs it once, with the
        // 2.0 passed here.
        var action = new DelayedAction(time, 30, 2.0, false, () => { });

        var storage = new StorageDictionary();
        storage.Set("Balance", balance);
        storage.Set("Stats", stats);
        storage.Set("Time", time);
        storage.Set("Action", action);

        // Loading takes two steps: constructors get only their sub-dictionary, and links to
        // Properties, stats, the TimeKeeper and the callback come from ResolveDependencies
        // afterwards; stats are built first because the balance needs them.
        var loadedStats = new GameStats(storage.GetStorageDict("Stats"));
        var loadedBalance = new Balance(storage.GetStorageDict("Balance"));
        loadedBalance.ResolveDependencies(Props, loadedStats);
        var loadedTime = new TimeKeeper(storage.GetStorageDict("Time"));
        var loadedAction = new DelayedAction(storage.GetStorageDict("Action"));
        int runs = 0;
        // The callback is not in the storage, so it is passed again here.
        loadedAction.ResolveDependencies(loadedTime, false, () => runs++);

        Assert.Equal(1000, loadedBalance.GetValue(CurrencyType.Cash));
        Assert.Equal(15, loadedBalance.GetValue(CurrencyType.Gold));
        Assert.Equal(4, loadedBalance.GetValue("wood"));
        Assert.Equal(160, loadedBalance.XPLevel.XP);
        Assert.Equal(3, loadedBalance.XPLevel.Level);
        Assert.Equal(5, loadedStats.GetSpentDiamonds(GameStats.Drain.SpeedupUpgrade));
        Assert.Equal(1, loadedStats.VideosWatched);
        // 150 seconds played read back as 2 whole minutes.
        Assert.Equal(2, loadedStats.MinutesPlayed);
        Assert.Equal(1, loadedStats.LevelStats.UnlockedExpansions);
        // GameTime 50 is the 42 of Tick plus the 8 of TickGame; RealTime counts only Tick.
        Assert.Equal(50, loadedTime.GameTime);
        Assert.Equal(42, loadedTime.RealTime);
        Assert.Equal(30, loadedAction.RemainingTimeSeconds, 6);
        loadedTime.Tick(15);
        Assert.Equal(1, runs);
    }

    [Fact]
    public void SecondsPlayedViewCountsPlayedTimeIntoTheStats()
    {
        var stats = new GameStats();
        var counter = new SecondsPlayedCounter(stats);
        // Init hands the view the counter that writes into stats.
        var view = new UnityEngine.GameObject("SecondsPlayed").AddComponent<SecondsPlayedCounterView>();
        view.Init(counter);

        UnityEngine.PlayerLoop.RunFor(23f, 0.5f);
        Assert.Equal(22, stats.SecondsPlayed);
        // Once the view's GameObject is destroyed, 11 more seconds add nothing, so counting stops
        // with the view.
        UnityEngine.Object.Destroy(view.gameObject);
        UnityEngine.PlayerLoop.RunFor(11f, 0.5f);

        Assert.Equal(22, stats.SecondsPlayed);
    }

    [Fact]
    public void AutoTickAfterALoadCatchesUpTheTimeTheGameWasClosed()
    {
        var storage = new StorageDictionary();
        // LastAutoTick holds UTC DateTime ticks; setting it 10 minutes back stands for a game that
        // was closed that long.
        storage.Set<long>("LastAutoTick", DateTime.UtcNow.AddMinutes(-10).Ticks);
        var time = new TimeKeeper(storage);
        bool ran = false;
        time.GameAction(() => ran = true, 300);

        // AutoTick advances by the real time since that stamp, about 600 s, which runs the 300 s
        // action; the upper bound of the range leaves room for time passing while the test runs.
        time.AutoTick();

        Assert.True(ran);
        Assert.InRange(time.RealTime, 600, 660);
    }

    [Fact]
    public void FramesStayUnlimitedWhileAnyRequestIsHeld()
    {
        var limiter = new FPSLimiter();
        object welcome = new object(), camera = new object();

        // Requests are kept per owner object: popping one of two keeps 60 fps, and popping the
        // last drops back to 30.
        limiter.PushUnlimitedFPSRequest(welcome);
        limiter.PushUnlimitedFPSRequest(camera);
        limiter.PopUnlimitedFPSRequest(welcome);
        Assert.Equal(60, UnityEngine.Application.targetFrameRate);

        limiter.PopUnlimitedFPSRequest(camera);
        Assert.Equal(30, UnityEngine.Application.targetFrameRate);
    }
}
