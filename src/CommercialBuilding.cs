/*
 * Models a shop-type building that fills its jobs from the island's population and, while it is
 * staffed, on a road and not upgrading, earns one profit payment per timer run, which the player
 * then collects. Two DelayedAction timers drive it. The employee timer hires or fires at most one
 * worker per tick and reschedules itself. The profit timer runs once and is restarted by a
 * collection, a road appearing, a finished upgrade or the first hire. Construction, upgrade and
 * road events from the owning building start and stop both timers. A loaded instance stays inert
 * until ResolveDependencies supplies its collaborators and rebinds the saved profit timer.
 */
namespace PELNEZA
{
  public class CommercialBuilding : ICanSerialize
  {
    public delegate void ProfitChangedEventHandler(CommercialBuilding commercial);

    public delegate void ProfitCollectedEventHandler(CommercialBuilding commercial, Currencies profit);

    public delegate void EmployeesChangedEventHandler(CommercialBuilding building, int oldEmployees, int newEmployees);

    private int _employees;

    private const string EmployeesKey = "employees";

    private const string CurrentProfitKey = "profit";

    private const string CommercialProcessKey = "commercialProcess";

    private StorageDictionary _storage;

    public CommercialBuildingProperties Props { get; private set; }

    public GameProperties GameProps { get; private set; }

    public Balance Balance { get; private set; }

    public TimeKeeper TimeKeeper { get; private set; }

    public PopupManager PopupManager { get; private set; }

    public Island Island { get; private set; }

    public ConstructionSite ConstructionSite { get; private set; }

    public UpgradeLevel UpgradeLevel { get; private set; }

    public DelayedAction NextProfitAction { get; private set; }

    public DelayedAction NextEmployeeUpdate { get; private set; }

    public Currencies CurrentProfit { get; private set; }

    public int Jobs { get; private set; }

    /// <summary>
    /// EmployeesChangedEvent is raised with the old and new counts only when the value actually
    /// changes, so setting 0 when the count is already 0 raises nothing.
    /// </summary>
    public int Employees
    {
      get
      {
        return _employees;
      }
      private set
      {
        int employees = _employees;
        if (value != employees)
        {
          _employees = value;
          this.FireEmployeesChangedEvent(employees, _employees);
        }
      }
    }

    public event ProfitChangedEventHandler ProfitChangedEvent;

    private void FireProfitChangedEvent()
    {
      if (this.ProfitChangedEvent != null)
      {
        this.ProfitChangedEvent(this);
      }
    }

    public event ProfitCollectedEventHandler ProfitCollectedEvent;

    private void FireProfitCollectedEvent(Currencies profit)
    {
      if (this.ProfitCollectedEvent != null)
      {
        this.ProfitCollectedEvent(this, profit);
      }
    }

    public event EmployeesChangedEventHandler EmployeesChangedEvent;

    private void FireEmployeesChangedEvent(int oldEmployees, int newEmployees)
    {
      if (this.EmployeesChangedEvent != null)
      {
        this.EmployeesChangedEvent(this, oldEmployees, newEmployees);
      }
    }

    /// <summary>
    /// Used for a newly placed building. Props, GameProps and UpgradeLevel must be assigned before
    /// RegisterBuildingEvents runs, because it reads all of them.
    /// </summary>
    public CommercialBuilding(CommercialBuildingProperties props, Properties properties, Building building, ConstructionSite constructionSite, UpgradeLevel upgradeLevel, Island island, Balance balance, TimeKeeper timeKeeper, VideoAds videoAds, PopupManager popupManager)
    {
      Props = props;
      GameProps = properties.GameProperties;
      Island = island;
      Balance = balance;
      TimeKeeper = timeKeeper;
      PopupManager = popupManager;
      ConstructionSite = constructionSite;
      UpgradeLevel = upgradeLevel;
      CurrentProfit = new Currencies();
      RegisterBuildingEvents(building, constructionSite, upgradeLevel);
    }

    /// <summary>
    /// Restores only the worker count, the uncollected profit and any pending profit timer. The
    /// employee timer is not saved and is recreated when ResolveDependencies registers the building
    /// events. Every other reference stays null until then.
    /// </summary>
    public CommercialBuilding(StorageDictionary storage)
    {
      _storage = storage;
      _employees = storage.Get<int>(EmployeesKey, 0);
      if (_storage.Contains(CurrentProfitKey))
      {
        CurrentProfit = new Currencies(_storage.GetStorageDict(CurrentProfitKey));
      }
      else
      {
        CurrentProfit = new Currencies();
      }

      if (_storage.Contains(CommercialProcessKey))
      {
        NextProfitAction = new DelayedAction(_storage.GetStorageDict(CommercialProcessKey));
      }
      else
      {
        NextProfitAction = null;
      }
    }

    /// <summary>
    /// Returns false and does nothing when there is no profit to collect. Otherwise it keeps the
    /// old Currencies instance for the collected event and puts a fresh empty one in its place. It
    /// then restarts the profit timer, because UpdateProfit never reschedules itself.
    /// </summary>
    public bool CollectProfit(object source = null)
    {
      if (!CurrentProfit.IsEmpty())
      {
        Currencies currentProfit = CurrentProfit;
        Balance.EarnCurrencies(currentProfit, source);
        CurrentProfit = new Currencies();
        this.FireProfitChangedEvent();
        this.FireProfitCollectedEvent(currentProfit);
        StartCommercialProcess();
        return true;
      }

      return false;
    }

    /// <summary>
    /// Runs only once, because it unsubscribes itself. It sets the level-0 job count and starts
    /// listening for road changes only at this point. Profit is not started here because Employees
    /// is still 0; the first hire in UpdateEmployees starts it.
    /// </summary>
    private void OnConstructionCompleted(ConstructionSite constructionSite)
    {
      constructionSite.ConstructionCompletedEvent -= OnConstructionCompleted;
      Jobs = Props.MaxEmployees[0];
      constructionSite.Building.BuildingHasRoadEvent += OnBuildingHasRoad;
      StartEmployeeProcess(false);
    }

    /// <summary>
    /// UpgradeBuilding raises Level before firing this event, so the job count read here is the new
    /// level's. If that count is below Employees, later employee ticks remove workers one at a
    /// time.
    /// </summary>
    private void OnUpgradeCompleted(UpgradeLevel upgradeLevel)
    {
      Jobs = Props.MaxEmployees[upgradeLevel.Level];
      StartCommercialProcess();
    }

    private void OnUpgradeStarted(UpgradeLevel upgradeLevel)
    {
      StopCommercialProcess();
    }

    /// <summary>
    /// Cancels both timers and drops the staff to 0, which raises EmployeesChangedEvent once if
    /// anyone was employed.
    /// </summary>
    private void OnDemolishStarted(ConstructionSite constructionSite)
    {
      StopCommercialProcess();
      Employees = 0;
      if (NextEmployeeUpdate != null)
      {
        NextEmployeeUpdate.CancelAction();
        NextEmployeeUpdate = null;
      }
    }

    private void OnBuildingHasRoad(Building building, bool hasRoad)
    {
      if (hasRoad)
      {
        StartCommercialProcess();
      }
      else
      {
        StopCommercialProcess();
      }
    }

    /// <summary>
    /// Does nothing if a profit timer already exists, so repeated triggers never stack timers. It
    /// also does nothing while the building is upgrading, has no road or has no staff.
    /// </summary>
    private void StartCommercialProcess()
    {
      if (NextProfitAction == null && UpgradeLevel.State == UpgradeState.Completed
        && UpgradeLevel.Building.HasRoad && Employees > 0)
      {
        NextProfitAction = new DelayedAction(TimeKeeper, Props.ProfitTimeSeconds, 1.0, false, UpdateProfit);
      }
    }

    private void StopCommercialProcess()
    {
      if (NextProfitAction != null)
      {
        NextProfitAction.CancelAction();
        NextProfitAction = null;
      }
    }

    /// <summary>
    /// Replaces any pending employee timer with a new one. Its delay is drawn from the slow [min,
    /// max] pair when idle is true and from the fast pair otherwise.
    /// </summary>
    private void StartEmployeeProcess(bool idle)
    {
      if (NextEmployeeUpdate != null)
      {
        NextEmployeeUpdate.CancelAction();
        NextEmployeeUpdate = null;
      }

      double time;
      if (idle)
      {
        time = UnityEngine.Random.Range(GameProps.EmployeesIncreaseSlowSeconds[0], GameProps.EmployeesIncreaseSlowSeconds[1]);
      }
      else
      {
        time = UnityEngine.Random.Range(GameProps.EmployeesIncreaseFastSeconds[0], GameProps.EmployeesIncreaseFastSeconds[1]);
      }
      NextEmployeeUpdate = new DelayedAction(TimeKeeper, time, 1.0, false, UpdateEmployees);
    }

    private void UpdateProfit()
    {
      NextProfitAction = null;
      // The Profit table is indexed by the current upgrade level, so it needs an entry for every
      // level the building can reach.
      var addProfit = Props.Profit[UpgradeLevel.Level];
      // The pending profit plus one period's amount is scaled by the filled share of jobs, then
      // passed through Cap with one period's amount. For example, 2 of 4 jobs filled scales the
      // sum by 2/4. This runs once per timer, so nothing more accrues until something restarts the
      // timer.
      CurrentProfit = ((CurrentProfit + addProfit) * Employees / Jobs).Cap(addProfit);
      FireProfitChangedEvent();
    }

    /// <summary>
    /// Moves the staff by at most one per tick. It hires while jobs are open and the island has
    /// more people than employed workers. Otherwise it removes one worker if the building has more
    /// workers than jobs or the island has more workers than people.
    /// </summary>
    private void UpdateEmployees()
    {
      NextEmployeeUpdate = null;

      // Passing !changed keeps the fast interval while staff are moving and slows down once
      // nothing changes.
      bool changed = false;
      Population population = Island.Population;
      if (Employees < Jobs && population.CurrentEmployees < population.CurrentPopulation)
      {
        int prevEmployees = Employees;
        Employees++;
        changed = true;

        // StartCommercialProcess refuses to run with zero staff, so the step from 0 to 1 employee
        // is where production begins.
        if (prevEmployees == 0 && UpgradeLevel.State == UpgradeState.Completed)
        {
          StartCommercialProcess();
        }
        
      }
      else if (Employees > 0)
      {
        if (Employees > Jobs || population.CurrentEmployees > population.CurrentPopulation)
        {
          Employees--;
          changed = true;
        }
      }

      StartEmployeeProcess(!changed);
    }

    /// <summary>
    /// Called from both the new-building constructor and ResolveDependencies. A completed site
    /// takes the job count for its current level, starts the fast employee timer and listens for
    /// road changes at once. An unfinished site has zero jobs and waits for
    /// ConstructionCompletedEvent.
    /// </summary>
    private void RegisterBuildingEvents(Building building, ConstructionSite constructionSite, UpgradeLevel upgradeLevel)
    {
      if (constructionSite.State == ConstructionState.Completed)
      {
        Jobs = Props.MaxEmployees[UpgradeLevel.Level];
        StartEmployeeProcess(false);
        building.BuildingHasRoadEvent += OnBuildingHasRoad;
        StartCommercialProcess();
      }
      else
      {
        Jobs = 0;
        constructionSite.ConstructionCompletedEvent += OnConstructionCompleted;
      }

      upgradeLevel.UpgradeStartedEvent += OnUpgradeStarted;
      upgradeLevel.UpgradeCompletedEvent += OnUpgradeCompleted;
      constructionSite.DemolishStartedEvent += OnDemolishStarted;
    }

    /// <summary>
    /// Second phase of loading. It takes its collaborators from the game and the owning building
    /// and rebinds the restored profit timer to UpdateProfit. It then registers the events, which
    /// also restarts the employee timer when the site is completed.
    /// </summary>
    public void ResolveDependencies(Game game, Building building)
    {
      Props = (CommercialBuildingProperties)building.Props;
      GameProps = game.Props.GameProperties;
      Island = game.Island;
      Balance = game.Balance;
      TimeKeeper = game.Time;
      PopupManager = game.PopupManager;
      ConstructionSite = building.Construction;
      UpgradeLevel = building.UpgradeLevel;

      if (NextProfitAction != null)
      {
        NextProfitAction.ResolveDependencies(TimeKeeper, false, UpdateProfit);
      }

      RegisterBuildingEvents(building, building.Construction, building.UpgradeLevel);
    }

    /// <summary>
    /// Reuses the dictionary the instance was loaded from, or creates one on the first save.
    /// </summary>
    public StorageDictionary Serialize()
    {
      if (_storage == null)
      {
        _storage = new StorageDictionary();
      }

      _storage.Set(EmployeesKey, _employees);
      _storage.Set(CurrentProfitKey, CurrentProfit);
      // The no-timer case goes through SetOrRemove, and the loading constructor maps a missing key
      // back to a null timer.
      _storage.SetOrRemove(CommercialProcessKey, NextProfitAction);

      return _storage;
    }
  }
}
