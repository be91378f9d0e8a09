namespace PELNEZA
{
  /// <summary>
  /// A home's residents. Once construction is completed they move in one at a time on a timer, up
  /// to the capacity of the current level and only while the island's happiness is above its
  /// population; they move out one at a time when over either. A loaded instance has null
  /// dependencies until ResolveDependencies runs.
  /// </summary>
  public class ResidentialBuilding : ICanSerialize
  {
    public delegate void PopulationChangedEventHandler(ResidentialBuilding building, int oldPopulation, int newPopulation);

    private int _currentPopulation;

    private const string PopulationKey = "population";

    private StorageDictionary _storage;
    private GameProperties _gameProps;
    private Island _island;
    private TimeKeeper _timeKeeper;
    private UpgradeLevel _upgradeLevel;
    private DelayedAction _nextPopulationUpdate;

    public ResidentialBuildingProperties BuildingProps { get; private set; }

    public int PopulationCapacity
    {
      get
      {
        return BuildingProps.PopulationIncrease[_upgradeLevel.Level];
      }
    }

    public int CurrentPopulation
    {
      get
      {
        return _currentPopulation;
      }
      private set
      {
        int population = _currentPopulation;
        if (value != population)
        {
          _currentPopulation = value;
          FirePopulationChangedEvent(population, _currentPopulation);
        }
      }
    }

    public event PopulationChangedEventHandler PopulationChangedEvent;

    private void FirePopulationChangedEvent(int oldPopulation, int newPopulation)
    {
      if (PopulationChangedEvent != null)
      {
        PopulationChangedEvent(this, oldPopulation, newPopulation);
      }
    }

    public ResidentialBuilding(ResidentialBuildingProperties props, Properties properties, PopupManager popupManager, Island island, TimeKeeper timeKeeper, Building building, ConstructionSite constructionSite, UpgradeLevel upgradeLevel)
    {
      BuildingProps = props;
      _gameProps = properties.GameProperties;
      _island = island;
      _timeKeeper = timeKeeper;
      _upgradeLevel = upgradeLevel;
      RegisterBuildingEvents(constructionSite, upgradeLevel);
    }

    /// <summary>
    /// Only the residents are saved; the timer restarts when ResolveDependencies runs.
    /// </summary>
    public ResidentialBuilding(StorageDictionary storage)
    {
      _storage = storage;
      _currentPopulation = storage.Get<int>(PopulationKey, 0);
    }

    private void RegisterBuildingEvents(ConstructionSite constructionSite, UpgradeLevel upgradeLevel)
    {
      if (constructionSite.State == ConstructionState.Completed)
      {
        StartPopulationProcess(false);
      }
      else
      {
        constructionSite.ConstructionCompletedEvent += OnConstructionCompleted;
      }

      upgradeLevel.UpgradeCompletedEvent += OnUpgradeCompleted;
      constructionSite.DemolishStartedEvent += OnDemolishStarted;
    }

    private void OnConstructionCompleted(ConstructionSite constructionSite)
    {
      constructionSite.ConstructionCompletedEvent -= OnConstructionCompleted;
      StartPopulationProcess(false);
    }

    /// <summary>
    /// The new level has room for more, so residents come at the fast rate again.
    /// </summary>
    private void OnUpgradeCompleted(UpgradeLevel upgradeLevel)
    {
      StartPopulationProcess(false);
    }

    /// <summary>
    /// Everybody moves out and nobody moves in while demolishing.
    /// </summary>
    private void OnDemolishStarted(ConstructionSite constructionSite)
    {
      StopPopulationProcess();
      CurrentPopulation = 0;
    }

    /// <summary>
    /// Any pending timer is cancelled first so only one is ever scheduled. idle true picks the
    /// slow interval range and false the fast one.
    /// </summary>
    private void StartPopulationProcess(bool idle)
    {
      StopPopulationProcess();

      double time;
      if (idle)
      {
        time = UnityEngine.Random.Range(_gameProps.PopulationIncreaseSlowSeconds[0], _gameProps.PopulationIncreaseSlowSeconds[1]);
      }
      else
      {
        time = UnityEngine.Random.Range(_gameProps.PopulationIncreaseFastSeconds[0], _gameProps.PopulationIncreaseFastSeconds[1]);
      }
      _nextPopulationUpdate = new DelayedAction(_timeKeeper, time, 1.0, false, UpdatePopulation);
    }

    private void StopPopulationProcess()
    {
      if (_nextPopulationUpdate != null)
      {
        _nextPopulationUpdate.CancelAction();
        _nextPopulationUpdate = null;
      }
    }

    /// <summary>
    /// One resident in or out per tick. While the count moves the fast interval is kept; once
    /// nothing changes the slow one is used.
    /// </summary>
    private void UpdatePopulation()
    {
      _nextPopulationUpdate = null;

      bool changed = false;
      Population population = _island.Population;
      if (CurrentPopulation < PopulationCapacity && population.CurrentPopulation < population.CurrentHappiness)
      {
        CurrentPopulation++;
        changed = true;
      }
      else if (CurrentPopulation > 0 && (CurrentPopulation > PopulationCapacity || population.CurrentPopulation > population.CurrentHappiness))
      {
        CurrentPopulation--;
        changed = true;
      }

      StartPopulationProcess(!changed);
    }

    public void ResolveDependencies(Game game, Building building)
    {
      BuildingProps = (ResidentialBuildingProperties)building.Props;
      _gameProps = game.Props.GameProperties;
      _island = game.Island;
      _timeKeeper = game.Time;
      _upgradeLevel = building.UpgradeLevel;
      RegisterBuildingEvents(building.Construction, building.UpgradeLevel);
    }

    public StorageDictionary Serialize()
    {
      if (_storage == null)
      {
        _storage = new StorageDictionary();
      }

      _storage.Set(PopulationKey, _currentPopulation);
      return _storage;
    }
  }
}
