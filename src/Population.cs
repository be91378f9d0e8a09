/*
 * Keeps island-wide running totals of population, population cap, happiness, employees and jobs,
 * plus level-based potentials for cap, happiness and jobs. The constructor seeds the totals from
 * buildings already on the island, then follows island add and remove events and each building's
 * own change events, so every total moves by deltas instead of being recomputed. Residential and
 * commercial buildings still under construction wait for their completion event before adding
 * anything, while community and decoration happiness counts as soon as the building is watched.
 * Potentials are recomputed from the balance property lists whenever the XP level changes.
 */
using System;
using System.Collections.Generic;

namespace PELNEZA
{
	public class Population
	{
		private GameProperties _gameProps;
		private Island _island;
		/// <summary>
		/// Starts at the configured start happiness and then moves by every community and
		/// decoration contribution.
		/// </summary>
		private long _happiness;
		private long _happinessPotential;
		private long _currentPopulation;
		private long _populationCap;
		private long _populationCapPotential;
		private long _currentEmployees;
		private long _totalJobs;
		private long _totalJobsPotential;
		/// <summary>
		/// Balance lists of building types, read only by the Calculate methods; they describe
		/// types, not placed buildings.
		/// </summary>
		private List<HappinessBuildingProperties> _allHappinessBuildingProps;
		private List<ResidentialBuildingProperties> _allResidentialBuildingProps;
		private List<CommercialBuildingProperties> _allCommercialBuildingProps;


		public Population(Properties properties, Island island, XPLevel xplevel)
		{
			_gameProps = properties.GameProperties;
			_allHappinessBuildingProps = properties.HappinessBuildingProperties;
			_allResidentialBuildingProps = properties.ResidentialBuildingProperties;
			_allCommercialBuildingProps = properties.CommercialBuildingProperties;
			_island = island;
			_currentPopulation = 0;
			_populationCap = 0;
			// Potentials are computed before the scan because they depend only on the level and
			// the balance lists, not on which buildings exist.
			_populationCapPotential = CalculatePopulationCapPotential(xplevel.Level);
			_happiness = _gameProps.StartHappiness;
			_happinessPotential = CalculateHappinessPotential(xplevel.Level);
			_currentEmployees = 0;
			_totalJobs = 0;
			_totalJobsPotential = CalculateJobsPotential(xplevel.Level);

			// A building can carry several parts at once, and each is checked on its own, so one
			// building may feed more than one total.
			Int32 numBuildings = _island.BuildingCount;
			
			for(Int32 i = 0; i < numBuildings; i++)
			{
				Building building = _island.GetBuilding(i);
				
				if(building.Residential != null)
				{
					AddOrWatchPopulation(building);
				}
				
				if(building.Community != null)
				{
					AddOrWatchCommunityHappiness(building);
				}
				
				if(building.Commercial != null)
				{
					AddOrWatchEmployees(building);
				}
				
				if(building.Decoration != null)
				{
					AddOrWatchDecorationHappiness(building);
				}
			}
			
			// Subscribing only after the scan means existing buildings are handled by the loop
			// above and later ones by OnBuildingAddedEvent.
			island.BuildingAddedEvent += OnBuildingAddedEvent;
			island.BuildingRemovedEvent += OnBuildingRemovedEvent;
			xplevel.LevelChangedEvent += OnLevelChangedEvent;
		}


		#region Events
		public delegate void HappinessChangedEventHandler(long oldHappiness, long newHappiness);
		public event HappinessChangedEventHandler HappinessChangedEvent;
		/// <summary>
		/// An event with no subscribers is null, hence the check; events raised inside the
		/// constructor reach no one, since nothing can subscribe before it returns.
		/// </summary>
		private void FireHappinessChangedEvent(long oldHappiness, long newHappiness)
		{
			if(HappinessChangedEvent != null)
			{
				HappinessChangedEvent(oldHappiness, newHappiness);
			}
		}


		public delegate void PopulationChangedEventHandler(long oldPopulation, long newPopulation);
		public event PopulationChangedEventHandler PopulationChangedEvent;
		private void FirePopulationChangedEvent(long oldPopulation, long newPopulation)
		{
			if(PopulationChangedEvent != null)
			{
				PopulationChangedEvent(oldPopulation, newPopulation);
			}
		}

		
		public delegate void PopulationCapChangedEventHandler(long oldCap, long newCap);
		public event PopulationCapChangedEventHandler PopulationCapChangedEvent;
		private void FirePopulationCapChangedEvent(long oldCap, long newCap)
		{
			if(PopulationCapChangedEvent != null)
			{
				PopulationCapChangedEvent(oldCap, newCap);
			}
		}
		
		public delegate void PopulationCapPotentialChangedEventHandler(long oldPotential, long newPotential);
		public event PopulationCapPotentialChangedEventHandler PopulationCapPotentialChangedEvent;
		private void FirePopulationCapPotentialChangedEvent(long oldPotential, long newPotential)
		{
			if(PopulationCapPotentialChangedEvent != null)
			{
				PopulationCapPotentialChangedEvent(oldPotential, newPotential);
			}
		}

		
		public delegate void EmployeesChangedEventHandler(long oldEmployees, long newEmployees);
		public event EmployeesChangedEventHandler EmployeesChangedEvent;
		private void FireEmployeesChangedEvent(long oldEmployees, long newEmployees)
		{
			if(EmployeesChangedEvent != null)
			{
				EmployeesChangedEvent(oldEmployees, newEmployees);
			}
		}
		
		
		public delegate void JobsChangedEventHandler(long oldCap, long newCap);
		public event JobsChangedEventHandler JobsChangedEvent;
		private void FireJobsChangedEvent(long oldCap, long newCap)
		{
			if(JobsChangedEvent != null)
			{
				JobsChangedEvent(oldCap, newCap);
			}
		}


		/// <summary>
		/// One delegate type serves both building count events.
		/// </summary>
		public delegate void BuildingCountChangedEventHandler(int oldCount, int newCount);
		public event BuildingCountChangedEventHandler ResidentialBuildingCountChangedEvent;
		private void FireResidentialBuildingCountChangedEvent(int oldCount, int newCount)
		{
			if(ResidentialBuildingCountChangedEvent != null)
			{
				ResidentialBuildingCountChangedEvent(oldCount, newCount);
			}
		}

		public event BuildingCountChangedEventHandler DecorationBuildingCountChangedEvent;
		private void FireDecorationBuildingCountChangedEvent(int oldCount, int newCount)
		{
			if(DecorationBuildingCountChangedEvent != null)
			{
				DecorationBuildingCountChangedEvent(oldCount, newCount);
			}
		}
		#endregion


		#region Properties
		/// <summary>
		/// Each setter below raises its event on every assignment, even when the value is
		/// unchanged, so a += 0 still notifies listeners.
		/// </summary>
		public long CurrentPopulation
		{
			get{ return _currentPopulation; }
			private set
			{
				long oldPopulation = _currentPopulation;
				_currentPopulation = value;
				FirePopulationChangedEvent(oldPopulation, _currentPopulation);
			}
		}

		public long CurrentHappiness
		{
			get{ return _happiness; }
			private set
			{
				long oldHappiness = _happiness;
				_happiness = value;
				FireHappinessChangedEvent(oldHappiness, _happiness);
			}
		}

		/// <summary>
		/// Unlike PopulationCapPotential, this setter raises no event, so listeners learn of a new
		/// value only by reading it.
		/// </summary>
		public long HappinessPotential
		{
			get{ return _happinessPotential; }
			private set{ _happinessPotential = value; }
		}

		public long PopulationCap
		{
			get{ return _populationCap; }
			private set
			{
				long oldCap = _populationCap;
				_populationCap = value;
				FirePopulationCapChangedEvent(oldCap, _populationCap);
			}
		}

		public long PopulationCapPotential
		{
			get{ return _populationCapPotential; }
			private set
			{
				long oldPotential = _populationCapPotential;
				_populationCapPotential = value;
				FirePopulationCapPotentialChangedEvent(oldPotential, _populationCapPotential);
			}
		}

		public long CurrentEmployees
		{
			get{ return _currentEmployees; }
			private set
			{
				long oldEmployees = _currentEmployees;
				_currentEmployees = value;
				FireEmployeesChangedEvent(oldEmployees, _currentEmployees);
			}
		}

		public long TotalJobs
		{
			get{ return _totalJobs; }
			private set
			{
				long oldJobs = _totalJobs;
				_totalJobs = value;
				FireJobsChangedEvent(oldJobs, _totalJobs);
			}
		}

		/// <summary>
		/// Also set without an event, like HappinessPotential.
		/// </summary>
		public long TotalJobsPotential
		{
			get{ return _totalJobsPotential; }
			private set{ _totalJobsPotential = value; }
		}
		#endregion


		/// <summary>
		/// The handler is attached first, then the current value is replayed as a change from 0;
		/// for example, a building already at 5 adds 5 to CurrentHappiness.
		/// </summary>
		private void AddOrWatchCommunityHappiness(Building building)
		{
			building.Community.HappinessChangedEvent += OnCommunityHappinessChanged;

			if(building.Community.CurrentHappiness > 0)
			{
				OnCommunityHappinessChanged(building.Community, 0, building.Community.CurrentHappiness);
			}
		}

		private void AddOrWatchDecorationHappiness(Building building)
		{
			building.Decoration.HappinessChangedEvent += OnDecorationHappinessChanged;

			if(building.Decoration.CurrentHappiness > 0)
			{
				OnDecorationHappinessChanged(building.Decoration, 0, building.Decoration.CurrentHappiness);
			}
		}

		/// <summary>
		/// Population and capacity are only added on completion; an unfinished building is watched
		/// and counted once its construction finishes. One loaded while it is demolished was
		/// completed and is counted until it is removed.
		/// </summary>
		private void AddOrWatchPopulation(Building building)
		{
			building.Residential.PopulationChangedEvent += OnResidentialPopulationChanged;
			// Upgrade completions are watched whatever the construction state, while population
			// and capacity wait for completion below.
			building.UpgradeLevel.UpgradeCompletedEvent += OnResidentialBuildingUpgradeCompleted;

			if(building.Construction.State == ConstructionState.Completed || building.Construction.State == ConstructionState.Demolishing)
			{
				OnResidentialBuildingCompleted(building.Construction);
			}
			else
			{
				// The completion handler detaches itself after running, so each site is added to
				// the totals only once.
				building.Construction.ConstructionCompletedEvent += OnResidentialBuildingCompleted;
			}
		}

		private void AddOrWatchEmployees(Building building)
		{
			building.Commercial.EmployeesChangedEvent += OnCommercialEmployeesChanged;
			building.UpgradeLevel.UpgradeCompletedEvent += OnCommercialBuildingUpgradeCompleted;

			// Only Completed counts here; a commercial building in any other state, Demolishing
			// included, waits for the completion event.
			if(building.Construction.State == ConstructionState.Completed)
			{
				OnCommercialBuildingCompleted(building.Construction);
			}
			else
			{
				building.Construction.ConstructionCompletedEvent += OnCommercialBuildingCompleted;
			}
		}

		/// <summary>
		/// Adds only the difference, so the running total stays the sum of every watched building's
		/// current happiness.
		/// </summary>
		private void OnCommunityHappinessChanged(CommunityBuilding building, int oldHappiness, int newHappiness)
		{
			var change = newHappiness - oldHappiness;
			CurrentHappiness += change;
		}

		private void OnDecorationHappinessChanged(DecorationBuilding building, int oldHappiness, int newHappiness)
		{
			var change = newHappiness - oldHappiness;
			CurrentHappiness += change;
		}

		private void OnResidentialBuildingCompleted(ConstructionSite site)
		{
			// Takes the building's population and capacity at completion; later population changes
			// arrive through OnResidentialPopulationChanged.
			CurrentPopulation += site.Building.Residential.CurrentPopulation;
			PopulationCap += site.Building.Residential.PopulationCapacity;
			site.ConstructionCompletedEvent -= OnResidentialBuildingCompleted;
		}

		private void OnResidentialBuildingUpgradeCompleted(UpgradeLevel upgradeLevel)
		{
			// PopulationIncrease is indexed by upgrade level, and only the step from the previous
			// level is added, which needs Level to be at least 1; with [10, 25, 40] and a new
			// level of 2, the cap rises by 15.
			Int32 i = upgradeLevel.Level;
			List<Int32> c = upgradeLevel.Building.Residential.BuildingProps.PopulationIncrease;
			Int32 popDiff = c[i] - c[i - 1];

			// Skipping a zero step avoids raising PopulationCapChangedEvent when nothing changed.
			if(popDiff != 0)
			{
				PopulationCap += popDiff;
			}
		}

		private void OnResidentialPopulationChanged(ResidentialBuilding building, int oldPopulation, int newPopulation)
		{
			var change = newPopulation - oldPopulation;
			CurrentPopulation += change;
		}

		private void OnCommercialBuildingCompleted(ConstructionSite site)
		{
			// Employees and jobs start from the building's values at completion; later employee
			// changes come through OnCommercialEmployeesChanged.
			CurrentEmployees += site.Building.Commercial.Employees;
			TotalJobs += site.Building.Commercial.Jobs;
			site.ConstructionCompletedEvent -= OnCommercialBuildingCompleted;
		}

		private void OnCommercialBuildingUpgradeCompleted(UpgradeLevel upgradeLevel)
		{
			Int32 i = upgradeLevel.Level;
			// The MaxEmployees step changes TotalJobs only; CurrentEmployees moves only when the
			// building reports its own employee change.
			List<Int32> c = upgradeLevel.Building.Commercial.Props.MaxEmployees;
			Int32 emplDiff = c[i] - c[i - 1];
			
			if(emplDiff != 0)
			{
				TotalJobs += emplDiff;
			}
		}

		private void OnCommercialEmployeesChanged(CommercialBuilding building, int oldEmployees, int newEmployees)
		{
			int change = newEmployees - oldEmployees;
			CurrentEmployees += change;
		}

		/// <summary>
		/// Applies the same per-part dispatch as the constructor's scan, for buildings that appear
		/// later.
		/// </summary>
		private void OnBuildingAddedEvent(Building building)
		{
			if(building.Residential != null)
			{
				AddOrWatchPopulation(building);
			}

			if(building.Community != null)
			{
				AddOrWatchCommunityHappiness(building);
			}

			if(building.Commercial != null)
			{
				AddOrWatchEmployees(building);
			}

			if(building.Decoration != null)
			{
				AddOrWatchDecorationHappiness(building);
			}
		}

		/// <summary>
		/// Totals are taken back at the building's current values, which must match what was added,
		/// or the running sums drift. A building still under construction was never counted, so it
		/// gives nothing back.
		/// </summary>
		private void OnBuildingRemovedEvent(Building building)
		{
			// Both Constructing and Constructed count as never added; every other state, including
			// Completed, Demolishing and Demolished, gives back its residential and commercial
			// values.
			bool counted = building.Construction.State != ConstructionState.Constructing && building.Construction.State != ConstructionState.Constructed;
			if(building.Residential != null)
			{
				if(counted)
				{
					CurrentPopulation -= building.Residential.CurrentPopulation;
					PopulationCap -= building.Residential.PopulationCapacity;
				}
				// Unsubscribing stops later changes from a removed building from reaching the
				// totals.
				building.Residential.PopulationChangedEvent -= OnResidentialPopulationChanged;
			}

			if(building.Community != null)
			{
				if(counted && building.Construction.State != ConstructionState.Demolished)
				{
					// Happiness is taken back from the balance table at the current upgrade level
					// rather than from CurrentHappiness; with HappinessIncrease [3, 6] at level 1,
					// happiness drops by 6. Demolished buildings give nothing back here.
					CurrentHappiness -= building.Community.Props.HappinessIncrease[building.UpgradeLevel.Level];
				}
				building.Community.HappinessChangedEvent -= OnCommunityHappinessChanged;
			}

			if(building.Commercial != null)
			{
				if(counted)
				{
					CurrentEmployees -= building.Commercial.Employees;
					TotalJobs -= building.Commercial.Jobs;
				}
				building.Commercial.EmployeesChangedEvent -= OnCommercialEmployeesChanged;
			}

			if(building.Decoration != null)
			{
				if(counted && building.Construction.State != ConstructionState.Demolished)
				{
					// Same rule as for community buildings: the table value at the current level,
					// skipped once Demolished.
					CurrentHappiness -= building.Decoration.Props.HappinessIncrease[building.UpgradeLevel.Level];
				}
				building.Decoration.HappinessChangedEvent -= OnDecorationHappinessChanged;
			}
		}

		/// <summary>
		/// All three potentials are rebuilt from scratch for the new level, so the old level is not
		/// needed.
		/// </summary>
		private void OnLevelChangedEvent(long oldlevel, long newlevel)
		{
			PopulationCapPotential = CalculatePopulationCapPotential(newlevel);
			HappinessPotential = CalculateHappinessPotential(newlevel);
			TotalJobsPotential = CalculateJobsPotential(newlevel);
		}

		/// <summary>
		/// Sums the top-level entry of every residential type unlocked at this level; with types
		/// unlocked at 1 and 3 whose last entries are 20 and 15, level 2 gives 20 and level 3 gives
		/// 35. An empty type list gives 0.
		/// </summary>
		private long CalculatePopulationCapPotential(long xplevel)
		{
			long popCapPotential = 0;
			Int32 numProps = _allResidentialBuildingProps.Count;
			
			for(Int32 i = 0; i < numProps; i++)
			{
				ResidentialBuildingProperties props = _allResidentialBuildingProps[i];
				
				if(xplevel >= props.UnlockLevel)
				{
					popCapPotential += props.PopulationIncrease[props.PopulationIncrease.Count - 1];
				}
			}

			return popCapPotential;
		}

		private long CalculateHappinessPotential(long xplevel)
		{
			// Starting from the start happiness makes the potential equal to that base plus the
			// top-level happiness of each unlocked type, counted once per type.
			long happinessPotential = _gameProps.StartHappiness;
			Int32 numProps = _allHappinessBuildingProps.Count;
			
			for(Int32 i = 0; i < numProps; i++)
			{
				HappinessBuildingProperties props = _allHappinessBuildingProps[i];
				
				if(xplevel >= props.UnlockLevel)
				{
					happinessPotential += props.HappinessIncrease[props.HappinessIncrease.Count - 1];
				}
			}
			
			return happinessPotential;
		}

		private long CalculateJobsPotential(long xplevel)
		{
			// Each unlocked commercial type adds the last entry of its MaxEmployees list, its job
			// count at the highest upgrade level.
			long potential = 0;
			Int32 numProps = _allCommercialBuildingProps.Count;
			
			for(Int32 i = 0; i < numProps; i++)
			{
				CommercialBuildingProperties props = _allCommercialBuildingProps[i];
				
				if(xplevel >= props.UnlockLevel)
				{
					potential += props.MaxEmployees[props.MaxEmployees.Count - 1];
				}
			}

			return potential;
		}
	}
}
