/*
 * Tracks a building's upgrade level and runs the timed upgrade to the next level. The building
 * properties hold tables indexed by level, and each upgrade step reads entry Level + 1 for cost,
 * duration, XP and speedup reward, while ConstructionSite uses entry 0. StartUpgrade pays, starts
 * an UpspeedableProcess and fires UpgradeStartedEvent. The process callback then raises Level and
 * fires UpgradeCompletedEvent. A loaded instance needs ResolveDependencies before its process can
 * run.
 */
using UnityEngine;

namespace PELNEZA
{
  public class UpgradeLevel : ICanSerialize
  {
    public delegate void UpgradeStateEventHandler(UpgradeLevel upgradeLevel);

    public const string LevelKey = "Level";

    public const string StateKey = "UpgradeState";

    public const string UpgradeProcessKey = "UpgradeProcess";

    private StorageDictionary _storage;

    public Building Building { get; private set; }

    public BuildingProperties Props { get; private set; }

    public Properties Properties { get; private set; }

    public Balance Balance { get; private set; }

    public TimeKeeper TimeKeeper { get; private set; }

    public VideoAds VideoAds { get; private set; }

    public UpspeedableProcess UpgradeProcess { get; private set; }

    public int Level { get; private set; }

    public UpgradeState State { get; private set; }

    /// <summary>
    /// Requires no upgrade in progress, a completed site, a level below MaxLevel and an affordable
    /// next-level cost. For example, Level 2 with MaxLevel 3 checks ConstructionUpgradeCost[3],
    /// while Level 3 stops at the MaxLevel test before any table is indexed.
    /// </summary>
    public bool CanUpgrade
    {
      get
      {
        if (State != UpgradeState.Completed || Building.Construction.State != ConstructionState.Completed)
        {
          return false;
        }

        if (Level >= Props.MaxLevel)
        {
          return false;
        }

        if (!Balance.CanSpendCurrencies(Props.ConstructionUpgradeCost[Level + 1], false))
        {
          return false;
        }

        return true;
      }
    }

    public event UpgradeStateEventHandler UpgradeStartedEvent;

    private void FireUpgradeStartedEvent()
    {
      if (UpgradeStartedEvent != null)
      {
        UpgradeStartedEvent(this);
      }
    }

    public event UpgradeStateEventHandler UpgradeCompletedEvent;

    private void FireUpgradeCompletedEvent()
    {
      if (UpgradeCompletedEvent != null)
      {
        UpgradeCompletedEvent(this);
      }
    }

    public UpgradeLevel(Building building, Properties properties, Balance balance, TimeKeeper timeKeeper, VideoAds videoAds)
    {
      Level = 0;
      State = UpgradeState.Completed;
      Building = building;
      Props = building.Props;
      Properties = properties;
      Balance = balance;
      TimeKeeper = timeKeeper;
      VideoAds = videoAds;
      UpgradeProcess = null;
    }

    /// <summary>
    /// A saved Upgrading state without a saved process is reset to Completed, so a loaded level is
    /// never left upgrading without a timer.
    /// </summary>
    public UpgradeLevel(StorageDictionary storage)
    {
      _storage = storage;
      Level = storage.Get<int>(LevelKey, 0);
      State = (UpgradeState)storage.Get<int>(StateKey, (int)UpgradeState.Completed);
      if (State == UpgradeState.Upgrading && storage.Contains(UpgradeProcessKey))
      {
        UpgradeProcess = new UpspeedableProcess(storage.GetStorageDict(UpgradeProcessKey));
      }
      else
      {
        State = UpgradeState.Completed;
        UpgradeProcess = null;
      }
    }

    /// <summary>
    /// Callers must check CanUpgrade first, or this throws. XP is granted when the upgrade starts.
    /// The started event is raised last, once the state is already Upgrading and the process
    /// exists.
    /// </summary>
    public void StartUpgrade()
    {
      if (!CanUpgrade)
      {
        throw new System.InvalidOperationException("Check CanUpgrade before calling StartUpgrade");
      }

      Balance.SpendCurrencies(Props.ConstructionUpgradeCost[Level + 1], false, new TransactionTracking(TransactionType.Purchase, GameStats.Drain.None));
      UpgradeProcess = new UpspeedableProcess(Properties, Balance, TimeKeeper, VideoAds,
        Props.ConstructionUpgradeTimeSeconds[Level + 1], 1, 1f, UpgradeBuilding, GameStats.Drain.SpeedupUpgrade);
      UpgradeProcess.SetSpeedupReward(Props.SpeedupXP[Level + 1], Building);
      State = UpgradeState.Upgrading;
      Currency upgradeXP = Props.ConstructionXP[Level + 1];
      if (!upgradeXP.IsEmpty())
      {
        Balance.EarnCurrencies(upgradeXP, Building);
      }

      SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Build);
      FireUpgradeStartedEvent();
    }

    /// <summary>
    /// Level is incremented before the event fires, so handlers such as job or happiness updates
    /// read the new level.
    /// </summary>
    private void UpgradeBuilding()
    {
      UpgradeProcess = null;
      State = UpgradeState.Completed;
      Level++;
      FireUpgradeCompletedEvent();
    }

    public void ResolveDependencies(Game game, Building building)
    {
      Building = building;
      Props = building.Props;
      Properties = game.Props;
      Balance = game.Balance;
      TimeKeeper = game.Time;
      VideoAds = game.VideoAds;
      if (UpgradeProcess != null)
      {
        UpgradeProcess.ResolveDependencies(game, UpgradeBuilding);
        // Level still holds the old value during an upgrade, so Level + 1 selects the reward for
        // the level being built.
        UpgradeProcess.SetSpeedupReward(Props.SpeedupXP[Level + 1], Building);
      }
    }

    public StorageDictionary Serialize()
    {
      if (_storage == null)
      {
        _storage = new StorageDictionary();
      }

      _storage.Set(LevelKey, Level);
      _storage.Set(StateKey, (int)State);
      // When no upgrade is running, SetOrRemove handles the null process. On load, the missing key
      // sends the loading constructor to the Completed fallback.
      _storage.SetOrRemove<UpspeedableProcess>(UpgradeProcessKey, UpgradeProcess);
      return _storage;
    }
  }
}
