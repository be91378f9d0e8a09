/*
 * Tracks a building's life cycle through ConstructionState: a timed construction, then a
 * Constructed stage that waits for building materials to be paid, then Completed, then a timed
 * demolition that ends in Demolished. Both timed stages are UpspeedableProcess instances whose
 * callbacks, ConstructBuilding and DemolishBuilding, advance the state and raise the matching
 * event. The building components react through these finished, completed, demolish-started and
 * demolish-completed events. While construction runs, the site registers with the notification
 * scheduler to announce when it finishes. A loaded site holds only its state and process until
 * ResolveDependencies reconnects its services and callbacks.
 */
using UnityEngine;

namespace PELNEZA
{
  public class ConstructionSite : ICanSerialize, IHaveNotifications
  {
    public delegate void ConstructionStateEventHandler(ConstructionSite constructionSite);

    private NotificationScheduler _notificationScheduler;

    public const string ConstructionStateKey = "ConstructionState";

    public const string ConstructionProcessKey = "ConstructionProcess";

    public const string DemolishProcessKey = "DemolishProcess";

    protected StorageDictionary _storage;

    public PopupManager PopupManager { get; private set; }

    public Building Building { get; private set; }

    public BuildingProperties Props { get; private set; }

    public UpspeedableProcess ConstructionProcess { get; private set; }

    public Balance Balance { get; private set; }

    public Properties Properties { get; private set; }

    public TimeKeeper TimeKeeper { get; private set; }

    public VideoAds VideoAds { get; private set; }

    public ConstructionState State { get; private set; }

    public UpspeedableProcess DemolishProcess { get; private set; }

    public bool CanComplete
    {
      get
      {
        return State == ConstructionState.Constructed;
      }
    }

    public bool CanSpendBuildingMaterials
    {
      get
      {
        return Balance.CanSpendCurrencies(Props.BuildingMaterials, false);
      }
    }

    public Currencies MissingBuildingMaterials
    {
      get
      {
        return Balance.MissingCurrencies(Props.BuildingMaterials, false);
      }
    }

    public bool CompletionIsFree
    {
      get
      {
        return Props.BuildingMaterials.IsEmpty();
      }
    }

    /// <summary>
    /// Only a site under construction reports a notification: a single one, due after the
    /// construction timer's remaining real time rounded to whole seconds. Every other state yields
    /// an empty array.
    /// </summary>
    public Notification[] Notifications
    {
      get
      {
        if (State == ConstructionState.Constructing)
        {
          return new Notification[] { new Notification(NotificationGroup.ConstructionSite, MathUtils.RoundToInt(ConstructionProcess.RemainingRealTimeSeconds),
            Translation.Localization.Key("notification_building_finished_construction").Translate()) };
        }
        else
        {
          return new Notification[0];
        }
      }
    }

    public event ConstructionStateEventHandler ConstructionFinishedEvent;

    private void FireConstructionFinishedEvent()
    {
      if (ConstructionFinishedEvent != null)
      {
        ConstructionFinishedEvent(this);
      }
    }

    public event ConstructionStateEventHandler ConstructionCompletedEvent;

    private void FireConstructionCompletedEvent()
    {
      if (ConstructionCompletedEvent != null)
      {
        ConstructionCompletedEvent(this);
      }
    }

    public event ConstructionStateEventHandler DemolishStartedEvent;

    private void FireDemolishStartedEvent()
    {
      if (DemolishStartedEvent != null)
      {
        DemolishStartedEvent(this);
      }
    }

    public event ConstructionStateEventHandler DemolishCompletedEvent;

    private void FireDemolishCompletedEvent()
    {
      if (DemolishCompletedEvent != null)
      {
        DemolishCompletedEvent(this);
      }
    }

    /// <summary>
    /// startState decides the path. Constructing starts the timer and registers for notifications.
    /// Constructed with no materials required jumps straight to Completed without firing any event.
    /// The level-0 construction XP is earned here whatever the start state.
    /// </summary>
    public ConstructionSite(Building building, Properties properties, Balance balance, TimeKeeper timeKeeper, VideoAds videoAds, ConstructionState startState
      , PopupManager popupManager, NotificationScheduler notificationScheduler)
    {
      Building = building;
      Props = building.Props;
      Balance = balance;
      Properties = properties;
      TimeKeeper = timeKeeper;
      VideoAds = videoAds;
      PopupManager = popupManager;
      _notificationScheduler = notificationScheduler;
      State = startState;
      if (State == ConstructionState.Constructing)
      {
        ConstructionProcess = new UpspeedableProcess(properties, balance, timeKeeper, videoAds
          , Props.ConstructionTimeSeconds, 1, 1f, ConstructBuilding, GameStats.Drain.SpeedupConstruction);
        ConstructionProcess.SetSpeedupReward(Props.SpeedupXP[0], building);
        _notificationScheduler.RegisterNotificationBearer(this);
      }
      else if (State == ConstructionState.Constructed && CompletionIsFree)
      {
        State = ConstructionState.Completed;
      }

      Currency constructionXP = Props.ConstructionXP[0];
      if (!constructionXP.IsEmpty())
      {
        Balance.EarnCurrencies(constructionXP, Building);
      }
    }

    /// <summary>
    /// A missing state key defaults to Constructing. Only the process belonging to the saved state
    /// is loaded, and it stays unbound until ResolveDependencies.
    /// </summary>
    public ConstructionSite(StorageDictionary storage)
    {
      _storage = storage;
      State = (ConstructionState)storage.Get<int>(ConstructionStateKey, (int)ConstructionState.Constructing);
      if (State == ConstructionState.Constructing)
      {
        ConstructionProcess = new UpspeedableProcess(storage.GetStorageDict(ConstructionProcessKey));
      }
      else if (State == ConstructionState.Demolishing)
      {
        DemolishProcess = new UpspeedableProcess(storage.GetStorageDict(DemolishProcessKey));
      }
    }

    public bool CanDemolish
    {
      get
      {
        return State == ConstructionState.Completed;
      }
    }

    /// <summary>
    /// Only valid in the Constructed state; otherwise it logs and returns. If SpendCurrencies
    /// returns false, the state stays Constructed and no event fires.
    /// </summary>
    public void CompleteBuilding(bool purchaseMissingCurrencies)
    {
      if (!CanComplete)
      {
        Debug.Log("Community building cannot be completed.");
        return;
      }

      if (Balance.SpendCurrencies(Props.BuildingMaterials, purchaseMissingCurrencies, 
        new TransactionTracking(TransactionType.Purchase, GameStats.Drain.MissingGoodsConstruction)))
      {
        State = ConstructionState.Completed;
        this.FireConstructionCompletedEvent();
      }
    }

    /// <summary>
    /// Only a Completed site can be demolished. The state becomes Demolishing before the event
    /// fires, so listeners already see the new state.
    /// </summary>
    public void StartDemolishingBuilding()
    {
      if (CanDemolish)
      {
        State = ConstructionState.Demolishing;
        DemolishProcess = new UpspeedableProcess(Properties, Balance, TimeKeeper, VideoAds
          , Props.DemolishTimeSeconds, 1, 1f, DemolishBuilding, GameStats.Drain.SpeedupDemolish);
        this.FireDemolishStartedEvent();
      }
    }

    /// <summary>
    /// Timer callback. The state becomes Constructed and the finished event fires before any free
    /// completion, so listeners receive ConstructionFinishedEvent before
    /// ConstructionCompletedEvent.
    /// </summary>
    private void ConstructBuilding()
    {
      ConstructionProcess = null;
      State = ConstructionState.Constructed;
      _notificationScheduler.UnregisterNotificationBearer(this);
      this.FireConstructionFinishedEvent();
      if (CompletionIsFree)
      {
        CompleteBuilding(false);
      }
    }

    /// <summary>
    /// Timer callback for demolition; it clears the process so that Serialize no longer stores it.
    /// </summary>
    private void DemolishBuilding()
    {
      DemolishProcess = null;
      State = ConstructionState.Demolished;
      this.FireDemolishCompletedEvent();
    }

    /// <summary>
    /// Rebinds the restored timers to their callbacks. The speedup reward and the notification
    /// registration are set up again only while construction is still running.
    /// </summary>
    public void ResolveDependencies(Game game, Building building)
    {
      Building = building;
      Props = building.Props;
      Balance = game.Balance;
      Properties = game.Props;
      TimeKeeper = game.Time;
      VideoAds = game.VideoAds;
      PopupManager = game.PopupManager;
      _notificationScheduler = game.NotificationScheduler;
      if (ConstructionProcess != null)
      {
        ConstructionProcess.ResolveDependencies(game, ConstructBuilding);
        ConstructionProcess.SetSpeedupReward(Props.SpeedupXP[0], Building);
        _notificationScheduler.RegisterNotificationBearer(this);
      }

      if (DemolishProcess != null)
      {
        DemolishProcess.ResolveDependencies(game, DemolishBuilding);
      }
    }

    public StorageDictionary Serialize()
    {
      if (_storage == null)
      {
        _storage = new StorageDictionary();
      }

      // The state is stored as its integer value, which the loading constructor casts back.
      _storage.Set<int>(ConstructionStateKey, (int)State);
      _storage.SetOrRemove<UpspeedableProcess>(ConstructionProcessKey, ConstructionProcess);
      _storage.SetOrRemove<UpspeedableProcess>(DemolishProcessKey, DemolishProcess);
      return _storage;
    }
  }
}
