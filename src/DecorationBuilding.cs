namespace PELNEZA
{
  /// <summary>
  /// Happiness is nonzero only with a road and Completed construction. It is re-evaluated only on
  /// road changes, construction completion and demolish start. No state is persisted;
  /// ResolveDependencies recomputes it after load.
  /// </summary>
  public class DecorationBuilding : ICanSerialize
  {
    public delegate void HappinessChangedEventHandler(DecorationBuilding building, int oldHappiness, int newHappiness);

    private int _currentHappiness;

    private StorageDictionary _storage;

    public DecorationBuildingProperties Props { get; private set; }

    public int CurrentHappiness
    {
      get
      {
        return _currentHappiness;
      }
      private set
      {
        int currentHappiness = _currentHappiness;
        if (currentHappiness != value)
        {
          _currentHappiness = value;
          // Fires only when the value differs from the previous one.
          FireHappinessChangedEvent(currentHappiness);
        }
      }
    }

    public event HappinessChangedEventHandler HappinessChangedEvent;

    private void FireHappinessChangedEvent(int oldHappiness)
    {
      if (HappinessChangedEvent != null)
      {
        HappinessChangedEvent(this, oldHappiness, CurrentHappiness);
      }
    }

    public DecorationBuilding(DecorationBuildingProperties properties, Building building)
    {
      Props = properties;
      RegisterBuildingEvents(building);
      UpdateHappiness(building);
    }

    public DecorationBuilding(StorageDictionary storage)
    {
      _storage = storage;
    }

    private void UpdateHappiness(Building building)
    {
      if (building.HasRoad && building.Construction.State == ConstructionState.Completed)
      {
        CurrentHappiness = Props.HappinessIncrease[building.UpgradeLevel.Level];
      }
      else
      {
        CurrentHappiness = 0;
      }
    }

    private void RegisterBuildingEvents(Building building)
    {
      building.BuildingHasRoadEvent += OnBuildingHasRoad;
      building.Construction.ConstructionCompletedEvent += OnConstructionStateChanged;
      // Demolish start makes the state leave Completed, which zeroes happiness.
      building.Construction.DemolishStartedEvent += OnConstructionStateChanged;
    }

    private void OnBuildingHasRoad(Building building, bool hasRoad)
    {
      UpdateHappiness(building);
    }

    private void OnConstructionStateChanged(ConstructionSite site)
    {
      UpdateHappiness(site.Building);
    }

    public void ResolveDependencies(Game game, Building building)
    {
      Props = (DecorationBuildingProperties)building.Props;
      RegisterBuildingEvents(building);
      UpdateHappiness(building);
    }

    /// <summary>
    /// Writes no keys; returns the loaded dictionary unchanged, or an empty one.
    /// </summary>
    public StorageDictionary Serialize()
    {
      if (_storage == null)
      {
        _storage = new StorageDictionary();
      }

      return _storage;
    }
  }
}
