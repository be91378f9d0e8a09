/*
 * Shows a popup for one placed building: its name, sprite, floor tile and a multi-line text with
 * happiness, population, employees, profit, time until the next profit and a preview of the next
 * upgrade. Init must run before Open, because it builds the localized templates and fetches the
 * popup manager. Open stores the building and fills the cached `_string` fields through
 * UpdateInfoStrings, UpdateUpgradeStrings and UpdateProfitTimer, and then BuildInfoString joins
 * them. The same refresh runs again when the building raises upgrade, population, employee or
 * profit events, and a one-second coroutine keeps the profit countdown current. Close removes
 * those handlers and stops the coroutine, so each Open needs a matching Close.
 */
using PELNEZA.Translation;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
	public class BuildingInfoPopup : Popup
	{
		[SerializeField] GameObject _upgradeButton = default;
		[SerializeField] GameObject _moveButton = default;
		[SerializeField] LocalizedText _buildingNameText = default;
		[SerializeField] LocalizedText _buildingInfoText = default;
		[SerializeField] Image _buildingImage = default;
		[SerializeField] Image _tileFloorImage = default;

		Building _building;
		PopupManager _popupManager;

		/// <summary>
		/// Handle to the running PeriodicUpdateRoutine, so Close and OnProfitChanged can stop it;
		/// it is null while no countdown runs.
		/// </summary>
		IEnumerator _periodicUpdateRoutine;

		// Precomputed localized strings:

		ILocalizedString _literalNewline;

		/// <summary>
		/// Format templates created once in InitLocalizedKeys; the `_string` fields below are
		/// filled from them with building values.
		/// </summary>
		ILocalizedString _keyHappiness;
		ILocalizedString _keyPeople;
		ILocalizedString _keyEmployees;
		ILocalizedString _keyProfit;
		ILocalizedString _keyTimeUntilProfit;
		ILocalizedString _keyUpgrades;
		ILocalizedString _keyUpgradeCost;
		ILocalizedString _keyUpgradeCommunity;
		ILocalizedString _keyUpgradeResidential;
		ILocalizedString _keyUpgradeCommercial;

		/// <summary>
		/// Cached formatted lines. BuildInfoString reads each one only under the same component and
		/// level conditions that the Update methods use to set it.
		/// </summary>
		ILocalizedString _stringHappiness;
		ILocalizedString _stringPopulation;
		ILocalizedString _stringEmployees;
		ILocalizedString _stringProfit;
		ILocalizedString _stringTimeUntilProfit;
		ILocalizedString _stringUpgrades;
		ILocalizedString _stringUpgradeCost;
		ILocalizedString _stringUpgradeCommunity;
		ILocalizedString _stringUpgradeResidential;
		ILocalizedString _stringUpgradeCommercial;

		public override void Init(Game game)
		{
			base.Init(game);
			_popupManager = game.PopupManager;
			// The keys are created here only, so Open depends on Init having run first.
			InitLocalizedKeys();
		}

		public override void Open(PopupRequest request)
		{
			base.Open(request);

			// The cast throws if a request of another type is passed.
			var buildingRequest = (BuildingInfoPopupRequest)request;
			_building = buildingRequest.Building;

			_buildingImage.sprite = buildingRequest.BuildingSprite;
			_tileFloorImage.sprite = ElementSpriteAssetCollection.Instance
				.GetAsset( buildingRequest.Building.ElementType )
				.TileUISprite;

			_buildingNameText.LocalizedString = Localization.Key( _building.Props.StringReference );

			// All three updates must run before BuildInfoString, because it only joins the cached
			// fields and formats nothing itself.
			UpdateInfoStrings( _building );
			UpdateUpgradeStrings( _building );
			UpdateProfitTimer( _building );

			_buildingInfoText.LocalizedString = BuildInfoString( _building );

			// For example, level 2 of max 3 shows the upgrade button, and level 3 hides it.
			bool isUpgradeable = _building.UpgradeLevel.Level < _building.Props.MaxLevel;
			_upgradeButton.SetActive( isUpgradeable );

			bool isMoveable = _building.Construction.State == ConstructionState.Completed && _building.Props.Moveable;
			_moveButton.SetActive( isMoveable );

			// These subscriptions are removed in Close; an Open without a Close would leave the
			// handlers attached to the building.
			_building.UpgradeLevel.UpgradeCompletedEvent += OnUpgradeCompleted;

			if ( _building.Residential != null )
			{
				_building.Residential.PopulationChangedEvent += OnPopulationChanged;
			}
			if ( _building.Commercial != null )
			{
				_building.Commercial.EmployeesChangedEvent += OnEmployeesChanged;
				_building.Commercial.ProfitChangedEvent += OnProfitChanged;

				// The countdown runs only while a profit action is pending; otherwise the time
				// line keeps the zero-second value from UpdateProfitTimer.
				if ( _building.Commercial.NextProfitAction != null )
				{
					StartCoroutine( _periodicUpdateRoutine = PeriodicUpdateRoutine( _building ) );
				}
			}
		}

		public override void Close()
		{
			// Stopping the coroutine first means no more text updates arrive after the popup is
			// closed.
			if ( _periodicUpdateRoutine != null )
			{
				StopCoroutine(_periodicUpdateRoutine);
				_periodicUpdateRoutine = null;
			}

			// This null check lets Close run again without touching a building that is already
			// cleared.
			if (_building != null)
			{
				_building.UpgradeLevel.UpgradeCompletedEvent -= OnUpgradeCompleted;

				if ( _building.Residential != null )
				{
					_building.Residential.PopulationChangedEvent -= OnPopulationChanged;
				}
				if ( _building.Commercial != null )
				{
					_building.Commercial.EmployeesChangedEvent -= OnEmployeesChanged;
					_building.Commercial.ProfitChangedEvent -= OnProfitChanged;
				}

				_building = null;
			}

			base.Close();
		}

		/// <summary>
		/// Clicks are ignored while an upgrade or construction is still running, or at max level.
		/// If the cost cannot be afforded, a not-enough-currency popup opens instead. Only when
		/// every check passes does the upgrade start and the popup close.
		/// </summary>
		public void OnUpgradeClicked()
		{
			if ( _building.UpgradeLevel.State != UpgradeState.Completed || 
				_building.Construction.State != ConstructionState.Completed) 
			{
				return;
			}

			int currentLevel = _building.UpgradeLevel.Level;
			int maxLevel = _building.UpgradeLevel.Props.MaxLevel;
			if (currentLevel >= maxLevel)
			{
				return;
			}

			// The cost is indexed by the target level, so level 1 reads entry 2; the array
			// therefore needs MaxLevel + 1 entries.
			Currency upgradeCost = _building.Props.ConstructionUpgradeCost[currentLevel+1];

			bool canPurchase = _game.Balance.CanSpendCurrencies(upgradeCost);
			if ( !canPurchase )
			{
				 _popupManager.RequestPopup( new NotEnoughCurrencyPopupRequest( upgradeCost ) );
				return;
			}

			bool canUpgrade = _building.UpgradeLevel.CanUpgrade;
			if ( !canUpgrade)
			{
				return;
			}

			_building.UpgradeLevel.StartUpgrade();
			OnCloseClicked();
		}

		public void OnMoveClicked()
		{
			// The building is copied to a local, in case closing runs Close, which clears
			// `_building` before the request below uses it.
			Building building = _building;

			if (building.Construction.State == ConstructionState.Completed && 
				building.Props.Moveable)
			{
				OnCloseClicked();

				// A move goes through a build-confirm popup that receives the existing building.
				_popupManager.RequestPopup(new BuildConfirmPopupRequest(building));
			}
		}

		public void OnStoreClicked()
		{
		}

		public void OnDemolishClicked()
		{
			Building building = _building;
			OnCloseClicked();

			// Demolition starts through the local copy after the popup has been closed.
			building.Construction.StartDemolishingBuilding();
		}

		/// <summary>
		/// A level change alters every level-indexed value, so both the info and the upgrade lines
		/// are rebuilt.
		/// </summary>
		void OnUpgradeCompleted(UpgradeLevel upgradeLevel)
		{
			UpdateUpgradeStrings( upgradeLevel.Building );
			UpdateInfoStrings( upgradeLevel.Building );

			_buildingInfoText.LocalizedString = BuildInfoString( upgradeLevel.Building );
		}

		/// <summary>
		/// Population only appears in the info lines, so the upgrade lines are left as they are.
		/// </summary>
		void OnPopulationChanged( ResidentialBuilding residentialBuilding, int oldPop, int newPop )
		{
			UpdateInfoStrings( _building );
			_buildingInfoText.LocalizedString = BuildInfoString( _building );
		}

		void OnEmployeesChanged( CommercialBuilding commercialBuilding, int oldEmployees, int newEmployees )
		{
			UpdateInfoStrings( _building );
			_buildingInfoText.LocalizedString = BuildInfoString( _building );
		}

		/// <summary>
		/// The countdown is restarted so it follows the new NextProfitAction. If none is pending,
		/// the time line is recomputed once and shows zero seconds.
		/// </summary>
		void OnProfitChanged( CommercialBuilding commercialBuilding )
		{
			if ( _periodicUpdateRoutine != null )
			{
				StopCoroutine( _periodicUpdateRoutine );
				_periodicUpdateRoutine = null;
			}

			if (commercialBuilding.NextProfitAction != null)
			{
				StartCoroutine( _periodicUpdateRoutine = PeriodicUpdateRoutine( _building ) );
			}
			else
			{
				UpdateProfitTimer(_building);
				_buildingInfoText.LocalizedString = BuildInfoString(_building);
			}
		}

		/// <summary>
		/// Each pass waits one second through the pending action's WaitForProcessSeconds, then
		/// refreshes the countdown and the text. The loop ends by itself once NextProfitAction
		/// becomes null. It works on the building passed in, not on `_building`.
		/// </summary>
		IEnumerator PeriodicUpdateRoutine( Building building )
		{
			while ( building.Commercial.NextProfitAction != null )
			{
				yield return building.Commercial.NextProfitAction.WaitForProcessSeconds( 1 );

				UpdateProfitTimer( building );
				_buildingInfoText.LocalizedString = BuildInfoString( building );
			}
		}

		void InitLocalizedKeys()
		{
			// Placed after each line when BuildInfoString joins them, so it acts as the line
			// separator.
			_literalNewline = Localization.Literal( "\n" );

			_keyHappiness = Localization.Key("BUILDING_INFO_ENVPOINTS_LABEL"); // Community
			_keyPeople = Localization.Key("BUILDING_INFO_TENANTS_LABEL"); // Residential
			_keyEmployees = Localization.Key("BUILDING_INFO_EMPLOYEES_LABEL"); // Commercial
			_keyProfit = Localization.Key("BUILDING_INFO_PROFIT_LABEL"); // Commercial
			_keyTimeUntilProfit = Localization.Key("BUILDING_INFO_TIME_TO_PROFIT_LABEL"); // Commercial

			_keyUpgrades = Localization.Key("BUILDING_INFO_UPGRADES");
			_keyUpgradeCost = Localization.Key("BUILDING_INFO_UPGRADE_COST");
			_keyUpgradeCommunity = Localization.Key("BUILDING_INFO_COMMUNITY_UPGRADE_LABEL");
			_keyUpgradeResidential = Localization.Key("BUILDING_INFO_RESIDENTIAL_UPGRADE_LABEL");
			_keyUpgradeCommercial = Localization.Key("BUILDING_INFO_COMMERCIAL_UPGRADE_LABEL");
		}

		/// <summary>
		/// Every value is taken at the current level. When a building has both Community and
		/// Decoration, the Decoration value overwrites the happiness line.
		/// </summary>
		void UpdateInfoStrings(Building building)
		{
			int currentLevel = building.UpgradeLevel.Level;

			if ( building.Community != null )
			{
				_stringHappiness = Localization.Format(_keyHappiness,
					Localization.Integer(building.Community.Props.HappinessIncrease[currentLevel]));
			}
			if ( building.Decoration != null )
			{
				_stringHappiness = Localization.Format(_keyHappiness,
					Localization.Integer(building.Decoration.Props.HappinessIncrease[currentLevel]));
			}
			if (building.Residential != null)
			{
				_stringPopulation = Localization.Format(_keyPeople, 
					Localization.Integer(building.Residential.CurrentPopulation),
					Localization.Integer(building.Residential.PopulationCapacity));
			}
			if ( building.Commercial != null )
			{
				_stringEmployees = Localization.Format(_keyEmployees,
					Localization.Integer( building.Commercial.Employees ),
					Localization.Integer( building.Commercial.Jobs ));

				// Cash profit is scaled by how many jobs are filled, with employees multiplied in
				// before the division by jobs. For example, 100 cash with 3 of 4 jobs filled gives
				// 75.
				Currency profit = building.Commercial.Props.Profit[currentLevel].GetCurrency(CurrencyType.Cash) *
					building.Commercial.Employees / building.Commercial.Jobs;

				// The percentage uses integer math, so 2 of 3 jobs filled gives 66.
				_stringProfit = Localization.Format(_keyProfit,
					Localization.Currency( profit ),
					Localization.Percentage(100 * building.Commercial.Employees / building.Commercial.Jobs));
			}
		}

		/// <summary>
		/// Does nothing when MaxLevel is 0. Otherwise it shows "level of max", and below max it
		/// also shows the next level's cost and the per-component gains as differences between the
		/// next and the current level. For example, HappinessIncrease [5, 8, 12] at level 1 gives
		/// +4.
		/// </summary>
		void UpdateUpgradeStrings(Building building)
		{
			int currentLevel = building.UpgradeLevel.Level;
			int maxLevel = building.Props.MaxLevel;

			if (maxLevel > 0)
			{
				_stringUpgrades = Localization.Format(_keyUpgrades,
					Localization.Integer( currentLevel ), 
					Localization.Integer( building.Props.MaxLevel ));

				if ( currentLevel < maxLevel )
				{
					_stringUpgradeCost = Localization.Format(_keyUpgradeCost,
						Localization.Integer(currentLevel + 1),
						Localization.Currency( building.Props.ConstructionUpgradeCost[ currentLevel + 1 ] ));
					if ( building.Community != null )
					{
						_stringUpgradeCommunity = Localization.Format(_keyUpgradeCommunity,
							Localization.Integer(building.Community.Props.HappinessIncrease[currentLevel + 1] -
								building.Community.Props.HappinessIncrease[currentLevel]));
					}
					if (building.Residential != null)
					{
						_stringUpgradeResidential = Localization.Format(_keyUpgradeResidential,
							Localization.Integer(building.Residential.BuildingProps.PopulationIncrease[currentLevel + 1] -
								building.Residential.BuildingProps.PopulationIncrease[currentLevel]));
					}
					if (building.Commercial != null)
					{
						// The difference covers every currency, but only its cash part is shown.
						Currencies profit = building.Commercial.Props.Profit[currentLevel + 1] -
							building.Commercial.Props.Profit[ currentLevel ];

						_stringUpgradeCommercial = Localization.Format(_keyUpgradeCommercial,
							Localization.Integer( building.Commercial.Props.MaxEmployees[currentLevel + 1] -
								building.Commercial.Props.MaxEmployees[currentLevel] ),
							new LocalizedCurrency(profit, CurrencyType.Cash));
					}
				}
			}
		}

		/// <summary>
		/// With no pending profit action, the time left is zero.
		/// </summary>
		void UpdateProfitTimer(Building building)
		{
			double secondsLeft = 0;
			if (building.Commercial != null && building.Commercial.NextProfitAction != null)
			{
				secondsLeft = building.Commercial.NextProfitAction.RemainingTimeSeconds;
			}

			_stringTimeUntilProfit = Localization.Format(_keyTimeUntilProfit, 
				Localization.TimeSpan(TimeSpan.FromSeconds(secondsLeft), false));
		}

		/// <summary>
		/// Each cached line is followed by a newline, in a fixed order: the component info lines,
		/// then a blank line and the upgrade section when the building can level at all.
		/// </summary>
		ILocalizedString BuildInfoString(Building building)
		{
			List<ILocalizedString> l = new List<ILocalizedString>();

			int currentLevel = building.UpgradeLevel.Level;
			int maxLevel = building.Props.MaxLevel;

			// Info:
			if ( building.Community != null )
			{
				l.Add( _stringHappiness ); l.Add( _literalNewline );
			}
			if ( building.Decoration != null )
			{
				l.Add( _stringHappiness ); l.Add( _literalNewline );
			}
			if ( building.Residential != null )
			{
				l.Add( _stringPopulation ); l.Add( _literalNewline );
			}
			if ( building.Commercial != null )
			{
				l.Add( _stringEmployees ); l.Add( _literalNewline );
				l.Add( _stringProfit ); l.Add( _literalNewline );
				l.Add( _stringTimeUntilProfit ); l.Add( _literalNewline );
			}

			if ( maxLevel > 0 )
			{
				// This extra newline puts a blank line between the info block and the upgrade
				// block.
				l.Add( _literalNewline );
				l.Add( _stringUpgrades ); l.Add( _literalNewline );
				if ( currentLevel < maxLevel )
				{
					l.Add( _stringUpgradeCost ); l.Add( _literalNewline );
					if ( building.Community != null )
					{
						l.Add( _stringUpgradeCommunity ); l.Add( _literalNewline );
					}
					if (building.Residential != null)
					{
						l.Add( _stringUpgradeResidential ); l.Add( _literalNewline );
					}
					if (building.Commercial != null)
					{
						l.Add( _stringUpgradeCommercial ); l.Add( _literalNewline );
					}
				}
			}

			return Localization.Concat( l.ToArray() );
		}
	}
}
