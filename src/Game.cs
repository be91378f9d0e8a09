/*
 * Builds the game's top-level object graph, keeps the save data for its persistent subsystems, and
 * reports player statistics. A new game takes the properties, server and settings constructor,
 * which wires everything and calls Setup. A saved game takes the StorageDictionary constructor,
 * which restores only the persisted subsystems from their sub-dictionaries. ResolveDependencies
 * must then run to supply properties, server and settings, create the non-persisted helpers and
 * call Setup. Serialize writes the persisted subsystems back under the same keys. Level changes
 * send a snapshot of level statistics to Analytics, and the game offers two comeback notifications
 * to the scheduler.
 */
using System.Collections.Generic;
using System;
using PELNEZA.Translation;
using UnityEngine;
using System.Globalization;

namespace PELNEZA
{
  public class Game : ICanSerialize, IHaveNotifications
  {
    /// <summary>
    /// These keys are shared by the restore constructor and Serialize, so each one must stay
    /// identical in both places or saved data will not load back. RewardListKey stores the
    /// RewardManager.
    /// </summary>
    const string IslandKey = "Island";
    const string BalanceKey = "Balance";
    const string TimeKeeperKey = "Timekeeper";
    const string TutorialDirectorKey = "TutorialDirector";
    const string GameStatsKey = "GameStats";
    const string StarterDealKey = "StarterDeal";
    const string IAPSalesKey = "IAPSales";
    const string HUDVideoAdsKey = "HUDVideoAds";
    const string VideoAdsKey = "VideoAds";
    const string InterstitialAdsKey = "InterstitialAds";
    const string NotificationSchedulerKey = "NotificationScheduler";
    const string RewardListKey = "RewardList";
    const string UnseenBuildingsTrackerKey = "UnseenBuildingsTracker";

    /// <summary>
    /// Null for a new game until the first Serialize call. For a restored game it is the loaded
    /// dictionary, which Serialize then fills again.
    /// </summary>
    StorageDictionary _storage;

    /// <summary>
    /// Construction order follows the dependencies: GameStats comes before Balance,
    /// SessionRestarter before VideoAds, SecondsPlayedCounter before InterstitialAds, and Island
    /// before RoadBuilder. UnseenBuildingsTracker and TutorialDirector receive this Game, so they
    /// are created after all other subsystems are set. Setup must come last.
    /// </summary>
    public Game(Properties properties, GameServer server, Settings settings)
    {
      Props = properties;

      Time = new TimeKeeper();
      GameStats = new GameStats();
      PopupManager = new PopupManager();
      FPSLimiter = new FPSLimiter();
      Balance = new Balance(Props, GameStats);
      NotificationScheduler = new NotificationScheduler(Props.NotificationProperties, PopupManager, settings);
      SecondsPlayedCounter = new SecondsPlayedCounter(GameStats);
      SessionRestarter = new SessionRestarter(Props.GameProperties);
      VideoAds = new VideoAds(Props.GameProperties, settings, GameStats, SessionRestarter);
      InterstitialAds = new InterstitialAds(Props.GameProperties, Props.InterstitialAdsProperties, GameStats, SecondsPlayedCounter);
      InterstitialAdsTriggers = new InterstitialAdsTriggers(InterstitialAds, PopupManager, Props.FeatureFlagsProperties);
      Island = new Island(Props, Balance, Time, VideoAds, GameStats, PopupManager, NotificationScheduler); 
      RoadBuilder = new RoadBuilder(Island);
      HUDVideoAds = new HUDVideoAds(Props.VideoAdsProperties, VideoAds, Balance, PopupManager, Time);
      IAPShopProductConsumer = new IAPShopProductConsumer(Balance, GameStats);
      IAPSales = new IAPSales(Time, server, PopupManager);
      StarterDeals = new StarterDeals(Props, Balance, GameStats, IAPSales, PopupManager);
      CrossPromo = new CrossPromo(properties.CrossPromoProperties);
      RewardManager = new RewardManager(this, Balance);
      SocialManager = new SocialManager(server, Balance);

      UnseenBuildingsTracker = new UnseenBuildingsTracker(this);

      TutorialDirector = new TutorialDirector(this);

      Setup();
    }

    /// <summary>
    /// Props, RoadBuilder, SecondsPlayedCounter, SessionRestarter, InterstitialAdsTriggers,
    /// IAPShopProductConsumer, CrossPromo and SocialManager stay null here. No events are hooked
    /// yet. All of that happens in ResolveDependencies, which must be called before the game is
    /// used.
    /// </summary>
    public Game(StorageDictionary storage)
    {
      _storage = storage;

      PopupManager = new PopupManager();
      FPSLimiter = new FPSLimiter();

      GameStats = new GameStats(_storage.GetStorageDict(GameStatsKey));
      Time = new TimeKeeper(_storage.GetStorageDict(TimeKeeperKey));
      Balance = new Balance(_storage.GetStorageDict(BalanceKey));
      Island = new Island(_storage.GetStorageDict(IslandKey));
      TutorialDirector = new TutorialDirector(_storage.GetStorageDict(TutorialDirectorKey));
      StarterDeals = new StarterDeals(_storage.GetStorageDict(StarterDealKey));
      IAPSales = new IAPSales(_storage.GetStorageDict(IAPSalesKey));
      HUDVideoAds = new HUDVideoAds(_storage.GetStorageDict(HUDVideoAdsKey));
      VideoAds = new VideoAds(_storage.GetStorageDict(VideoAdsKey));
      InterstitialAds = new InterstitialAds(_storage.GetStorageDict(InterstitialAdsKey));
      NotificationScheduler = new NotificationScheduler(_storage.GetStorageDict(NotificationSchedulerKey));
      RewardManager = new RewardManager(_storage.GetStorageDict(RewardListKey));
      UnseenBuildingsTracker = new UnseenBuildingsTracker(_storage.GetStorageDict(UnseenBuildingsTrackerKey));
    }

    /// <summary>
    /// The setters are private so that only the constructors and ResolveDependencies can replace a
    /// subsystem.
    /// </summary>
    public IAPShopProductConsumer IAPShopProductConsumer { get; private set; }
    public GameStats GameStats { get; private set; }
    public PopupManager PopupManager { get; private set; }
    public Island Island { get; private set; }
    public Balance Balance { get; private set; }
    public RoadBuilder RoadBuilder { get; private set; }
    public Properties Props { get; private set; }
    public TimeKeeper Time { get; private set; }
    public TutorialDirector TutorialDirector { get; private set; }
    public SecondsPlayedCounter SecondsPlayedCounter { get; private set; }
    public SessionRestarter SessionRestarter { get; private set; }
    public VideoAds VideoAds { get; private set; }
    public InterstitialAds InterstitialAds { get; private set; }
    public InterstitialAdsTriggers InterstitialAdsTriggers { get; private set; }
    public HUDVideoAds HUDVideoAds { get; private set; }
    public StarterDeals StarterDeals { get; private set; }
    public IAPSales IAPSales { get; private set; }
    public FPSLimiter FPSLimiter { get; private set; }
    public NotificationScheduler NotificationScheduler { get; private set; }
    public SocialManager SocialManager { get; private set; }
    public UnseenBuildingsTracker UnseenBuildingsTracker { get; private set; }
    public CrossPromo CrossPromo { get; private set; }
    public RewardManager RewardManager { get; private set; }

    /// <summary>
    /// Numbers use the invariant culture, so the text never depends on the device's locale. The
    /// "diamonds" entries read the Gold currency. The keys are fixed, so Add never meets a
    /// duplicate here.
    /// </summary>
    public Dictionary<string, string> CollectGameStats()
    {
      Dictionary<string, string> gameStats = new Dictionary<string, string>();
      gameStats.Add("xp", Balance.XPLevel.XP.ToString(CultureInfo.InvariantCulture));
      gameStats.Add("level", Balance.XPLevel.Level.ToString(CultureInfo.InvariantCulture));
      gameStats.Add("cash", Balance.GetValue(CurrencyType.Cash).ToString(CultureInfo.InvariantCulture));
      gameStats.Add("diamonds", Balance.GetValue(CurrencyType.Gold).ToString(CultureInfo.InvariantCulture));
      gameStats.Add("minutesplayed", GameStats.MinutesPlayed.ToString(CultureInfo.InvariantCulture));
      gameStats.Add("sessions", GameStats.Sessions.ToString(CultureInfo.InvariantCulture));
      gameStats.Add("cashspent", GameStats.TotalSpentCoins.ToString(CultureInfo.InvariantCulture));
      gameStats.Add("diamondsspent", GameStats.TotalSpentDiamonds.ToString(CultureInfo.InvariantCulture));
      return gameStats;
    }

    /// <summary>
    /// Starts from the basic stats and adds two entries for each Drain value, spentCash.&lt;key&gt;
    /// and spentDiamonds.&lt;key&gt;, then adds building, expansion and video counts. GetDrainKey
    /// must give a distinct key for every drain, or Add throws on the duplicate.
    /// </summary>
    public Dictionary<string, string> CollectExtendedGameStats()
    {
      Dictionary<string, string> gameStats = CollectGameStats();
      foreach (GameStats.Drain drain in Enum.GetValues(typeof(GameStats.Drain)))
      {
        string drainKey = GameStats.GetDrainKey(drain);
        string key = "spentCash." + drainKey;
        string value;

        switch (key)
        {
          // For the cash side of BuyExpansion the value is the count of cash expansions bought,
          // not the coins spent. For example, a drain keyed "BuyExpansion" gives
          // spentCash.BuyExpansion as that count and spentDiamonds.BuyExpansion as the diamonds
          // spent.
          case "spentCash.BuyExpansion":
            value = Island.Expander.BoughtCashExpansions.ToString(CultureInfo.InvariantCulture);
            break;
          default:
            value = GameStats.GetSpentCoins(drain).ToString(CultureInfo.InvariantCulture);
            break;
        }

        gameStats.Add(key, value);

        key = "spentDiamonds." + drainKey;
        value = GameStats.GetSpentDiamonds(drain).ToString(CultureInfo.InvariantCulture);
        gameStats.Add(key, value);
      }
      gameStats.Add("expansions", Island.Expander.BoughtExpansions.ToString(CultureInfo.InvariantCulture));
      gameStats.Add("commercialBuildings", GameStats.BoughtCommercialBuildings.ToString(CultureInfo.InvariantCulture));
      gameStats.Add("communityBuildings", GameStats.BoughtCommunityBuildings.ToString(CultureInfo.InvariantCulture));
      gameStats.Add("residentialBuildings", GameStats.BoughtResidentialBuildings.ToString(CultureInfo.InvariantCulture));
      gameStats.Add("videosWatched", GameStats.VideosWatched.ToString(CultureInfo.InvariantCulture));
      return gameStats;
    }

    /// <summary>
    /// New Notification objects are built on every read, so the text is translated at read time and
    /// never cached. The delays are in seconds: 604800 = 7 × 86400 and 864000 = 10 × 86400.
    /// </summary>
    public Notification[] Notifications
    {
      get
      {
        // send one notification after a week and another after ten days
        Notification comeback1 = new Notification(NotificationGroup.ComeBack, 604800, 
          Localization.Key("notification_we_miss_you").Translate());

        Notification comeback2 = new Notification(NotificationGroup.ComeBack, 864000, 
          Localization.Key("notification_we_miss_you").Translate());

        return new Notification[2]{ comeback1, comeback2 };
      }
    }

    /// <summary>
    /// Must run exactly once per Game: the new-game constructor calls it, and the restore path
    /// reaches it through ResolveDependencies. A second call would subscribe the handlers again and
    /// register the notification bearer twice.
    /// </summary>
    void Setup()
    {
      {
        // OnLevelChanged reports the statistics of the level just finished each time the XP level
        // changes.
        Balance.XPLevel.LevelChangedEvent += OnLevelChanged;
      }

      // 	active right away
      if (TutorialDirector.CompletedAllTutorials)
      {
        VideoAds.SetActive(true);
        InterstitialAds.SetActive(true);
        StarterDeals.SetActive(true);
      }
      else // activated when all tutorials are done
      {
        // OnCompletedAllTutorials removes itself, so this subscription fires once.
        TutorialDirector.CompletedAllTutorialsEvent += OnCompletedAllTutorials;
      }

      NotificationScheduler.RegisterNotificationBearer(this);
    }

    /// <summary>
    /// Reports the level being left, oldLevel, because the LevelStats collected so far belong to
    /// that level.
    /// </summary>
    void OnLevelChanged(long oldLevel, long newLevel)
    {
      SendAndClearLevelStats(oldLevel);
    }

    void OnCompletedAllTutorials()
    {
      // Unsubscribing first keeps the activation below from running again if the event is raised
      // more than once.
      TutorialDirector.CompletedAllTutorialsEvent -= OnCompletedAllTutorials;

      VideoAds.SetActive(true);
      InterstitialAds.SetActive(true);
      // Here StarterDeals gets its tutorial-completion call, while the path in Setup for tutorials
      // already done calls SetActive instead.
      StarterDeals.OnCompletedAllTutorials();
    }

    /// <summary>
    /// Gathers a snapshot of the level's building and island statistics, sends it with the
    /// accumulated LevelStats, and then clears those stats for the next level.
    /// </summary>
    void SendAndClearLevelStats(long level)
    {
      List<string> buildingNames = new List<string>();
      buildingNames.AddRange(Props.ResidentialBuildingNames);
      buildingNames.AddRange(Props.CommercialBuildingNames);
      buildingNames.AddRange(Props.CommunityBuildingNames);

      int buildingsAvailable = 0;
      long buildingsExpenses = 0;

      for (int i = 0, count = buildingNames.Count; i < count; i++)
      {
        // Reads each building's level-1 properties. Buildings whose unlock level is above the
        // reported level are skipped.
        BuildingProperties buildingProps = Props.GetProperties<BuildingProperties>(buildingNames[i], 1);

        if (buildingProps.UnlockLevel > level)
          continue;

        int countedFacilities = Island.GetBuildingCount(x => x.Props.BuildingName == buildingProps.BuildingName);

        // Counts the cash still needed to build every remaining slot. For example, cost 500,
        // MaxFacilities 3 and 1 built gives 500 × 2 = 1000. Mathf.Max keeps a count above the
        // maximum from subtracting.
        if (buildingProps.ConstructionCost.IsMatchingName(CurrencyType.Cash))
          buildingsExpenses += buildingProps.ConstructionCost.Amount * Mathf.Max(0, buildingProps.MaxFacilities - countedFacilities);

        buildingsAvailable++;
      }

      // islandArea counts the cells of unlocked expansions whose grid element type is not None.
      // For example, a 4×4 expansion with 2 None cells adds 14. Looping downward does not change
      // the count.
      long islandArea = 0;
      for (int i = 0, count = Island.Expander.ExpansionCount; i < count; i++)
      {
        Expansion expansion = Island.Expander.GetExpansion(i);
        if (expansion.State != ExpansionState.Unlocked)
          continue;

        for (int u = expansion.Area.Index.U + expansion.Area.Size.U - 1; u >= expansion.Area.Index.U; u--)
          for (int v = expansion.Area.Index.V + expansion.Area.Size.V - 1; v >= expansion.Area.Index.V; v--)
          {
            if (Island.Grid.GetElementType(u, v) != ElementType.None)
              islandArea++;
          }
      }
      // Sums the size Magnitude of every grid object in the whole grid area. Free area is the
      // counted island area minus that sum.
      long islandCoveredArea = 0;
      List<IGridObject> gridObjects = Island.Grid.GetInArea(Island.Grid.Area);
      for (int i = 0, count = gridObjects.Count; i < count; i++)
      {
        islandCoveredArea += gridObjects[i].Area.Size.Magnitude;
      }
      long islandFreeArea = islandArea - islandCoveredArea;

      long totalCash = Balance.GetValue(CurrencyType.Cash);
      long totalDiamonds = Balance.GetValue(CurrencyType.Gold);
      // Subtracts the currency bought with in-app purchases during this level from the current
      // balance. For example, 1200 cash with 300 from in-app purchases gives 900.
      long coinsExc = totalCash - GameStats.LevelStats.IAPCurrencies.GetValue(CurrencyType.Cash);
      long diamondsExc = totalDiamonds - GameStats.LevelStats.IAPCurrencies.GetValue(CurrencyType.Gold);

      Analytics.Analytics.LevelStats(level, GameStats.LevelStats, totalCash, totalDiamonds, coinsExc, diamondsExc, buildingsAvailable, buildingsExpenses, islandCoveredArea, islandFreeArea);
      // Clearing must follow the Analytics call, which reads these stats. Clearing first would
      // report empty stats.
      GameStats.LevelStats.Clear();
    }

    /// <summary>
    /// Second half of restoring a saved game. It runs after the StorageDictionary constructor and
    /// is not needed after the new-game constructor. SecondsPlayedCounter and SessionRestarter are
    /// created before the ads subsystems receive them, and Island is resolved before RoadBuilder is
    /// built on it. TutorialDirector is resolved last. Setup follows because it reads
    /// TutorialDirector.CompletedAllTutorials and hooks Balance.XPLevel.
    /// </summary>
    public void ResolveDependencies(Properties props, GameServer server, Settings settings)
    {
      Props = props;
      SecondsPlayedCounter = new SecondsPlayedCounter(GameStats);
      SessionRestarter = new SessionRestarter(Props.GameProperties);      
      Balance.ResolveDependencies(Props, GameStats);
      NotificationScheduler.ResolveDependencies(Props.NotificationProperties, PopupManager, settings);
      Island.ResolveDependencies(this);
      RoadBuilder = new RoadBuilder(Island);
      VideoAds.ResolveDependencies(Props.GameProperties, settings, GameStats, SessionRestarter);
      InterstitialAds.ResolveDependencies(Props.GameProperties, Props.InterstitialAdsProperties, GameStats, SecondsPlayedCounter);
      InterstitialAdsTriggers = new InterstitialAdsTriggers(InterstitialAds, PopupManager, Props.FeatureFlagsProperties);
      HUDVideoAds.ResolveDependencies(Props.VideoAdsProperties, VideoAds, Balance, PopupManager, Time);
      IAPShopProductConsumer = new IAPShopProductConsumer(Balance, GameStats);
      IAPSales.ResolveDependencies(Time, server, PopupManager);
      StarterDeals.ResolveDependencies(Props, Balance, GameStats, IAPSales, PopupManager);
      CrossPromo = new CrossPromo(Props.CrossPromoProperties);
      SocialManager = new SocialManager(server, Balance);
      UnseenBuildingsTracker.ResolveDependencies(this);
      RewardManager.ResolveDependencies(this);
      TutorialDirector.ResolveDependencies(this);

      Setup();
    }

    /// <summary>
    /// Writes the persisted subsystems under the same keys that the restore constructor reads. A
    /// restored game reuses its loaded dictionary, and a new game gets a new one that later calls
    /// return again. Helpers rebuilt in ResolveDependencies are not stored.
    /// </summary>
    public StorageDictionary Serialize()
    {
      if (_storage == null)
        _storage = new StorageDictionary();

      _storage.Set<Island>(IslandKey, Island);
      _storage.Set<Balance>(BalanceKey, Balance);
      _storage.Set<TimeKeeper>(TimeKeeperKey, Time);
      _storage.Set<TutorialDirector>(TutorialDirectorKey, TutorialDirector);
      _storage.Set<GameStats>(GameStatsKey, GameStats);
      _storage.Set<StarterDeals>(StarterDealKey, StarterDeals);
      _storage.Set<IAPSales>(IAPSalesKey, IAPSales);
      _storage.Set<VideoAds>(VideoAdsKey, VideoAds);
      _storage.Set<HUDVideoAds>(HUDVideoAdsKey, HUDVideoAds);
      _storage.Set<InterstitialAds>(InterstitialAdsKey, InterstitialAds);
      _storage.Set<NotificationScheduler>(NotificationSchedulerKey, NotificationScheduler);
      _storage.Set<RewardManager>(RewardListKey, RewardManager);
      _storage.Set<UnseenBuildingsTracker>(UnseenBuildingsTrackerKey, UnseenBuildingsTracker);
      
      return _storage;
    }
  }
}
