/*
 * Gives a community building a happiness value equal to its properties' HappinessIncrease for the
 * current upgrade level while it is on a road and fully completed, and 0 otherwise. The value is
 * recomputed on road changes, on construction completion, when demolition starts and when an
 * upgrade completes. Each actual change raises HappinessChangedEvent with the old and new values.
 * Nothing is saved, because a loaded instance recomputes the value from the building in
 * ResolveDependencies.
 */
namespace PELNEZA
{
  public class CommunityBuilding : ICanSerialize
  {
    public delegate void HappinessChangedEventHandler(CommunityBuilding building, int oldHappiness, int newHappiness);

    private int _currentHappiness;

    private StorageDictionary _storage;

    public CommunityBuildingProperties Props { get; private set; }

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

    /// <summary>
    /// Props must be set before UpdateHappiness runs, because it indexes Props.HappinessIncrease.
    /// </summary>
    public CommunityBuilding(CommunityBuildingProperties properties, Building building)
    {
      Props = properties;
      RegisterBuildingEvents(building);
      UpdateHappiness(building);
    }

    /// <summary>
    /// Keeps only the dictionary; Props stays null and no events are wired until
    /// ResolveDependencies runs.
    /// </summary>
    public CommunityBuilding(StorageDictionary storage)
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
      // ConstructionSite switches to Demolishing before it fires DemolishStartedEvent, so this
      // handler sees a state that is not Completed and drops happiness to 0.
      building.Construction.DemolishStartedEvent += OnConstructionStateChanged;
      building.UpgradeLevel.UpgradeCompletedEvent += OnUpgradeCompleted;
    }

    private void OnBuildingHasRoad(Building building, bool hasRoad)
    {
      UpdateHappiness(building);
    }

    private void OnConstructionStateChanged(ConstructionSite site)
    {
      UpdateHappiness(site.Building);
    }

    private void OnUpgradeCompleted(UpgradeLevel upgradeLevel)
    {
      UpdateHappiness(upgradeLevel.Building);
    }

    public void ResolveDependencies(Game game, Building building)
    {
      Props = (CommunityBuildingProperties)building.Props;
      RegisterBuildingEvents(building);
      UpdateHappiness(building);
    }

    /// <summary>
    /// Writes no keys, since happiness is fully derived from the building's current state.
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
