/*
 * Chooses one piece of city advice from the island's happiness, population cap, jobs, expansion
 * state and balance, and sets the advice image, text and button label to match. Open recomputes
 * the advice each time. The checks run in a fixed order and the first one that matches wins: low
 * happiness, expansion, missing jobs, missing population, extra happiness, and finally a balanced
 * message. When a building is suggested, OK opens a preview of it.
 */
namespace PELNEZA
{
	using PELNEZA.Translation;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class CityAdvisorPopup : Popup
	{
		/// <summary>
		/// Expansion is advised only when the island's free space fraction is at or below this
		/// value.
		/// </summary>
		const float MIN_AVAILABLE_SPACE_PERCENTAGE = 0.1f;
		const int MIN_AVAILABLE_SPACE_OFFSET = 0;

		[SerializeField] Image _adviseImage = null;
		[SerializeField] LocalizedText _adviseText = null;
		[SerializeField] Sprite _expansionSprite = null;
		[SerializeField] Sprite _thumbsupSprite = null;
		[SerializeField] LocalizedText _okButtonText = null;

		PopupManager _popupManager;
		Properties _properties;
		Island _island;
		Balance _balance;
		/// <summary>
		/// Set by UpdateCurrentAdvise and read by OnOkClicked; when it is null, OK only closes the
		/// popup.
		/// </summary>
		BuildingProperties _suggestedBuilding;

		public override void Init(Game game)
		{
			base.Init(game);

			_popupManager = game.PopupManager;
			_properties = game.Props;
			_island = game.Island;
			_balance = game.Balance;
		}

		public override void Open(PopupRequest request)
		{
			base.Open(request);

			UpdateCurrentAdvise();
		}

		public override void Close()
		{
			base.Close();
		}

		public void OnOkClicked()
		{
			OnCloseClicked();

			if (_suggestedBuilding != null)
			{
				int maxFacilities = _suggestedBuilding.MaxFacilities;
				int alreadyBuilt = _island.GetBuildingCount(b => b.Props.BuildingName == _suggestedBuilding.BuildingName);
				// A negative MaxFacilities means no limit. For example, a limit of 2 with 2
				// already built sets limitReached.
				bool limitReached = maxFacilities >= 0 && alreadyBuilt >= maxFacilities;

				_popupManager.RequestPopup(
					new PreviewBuildingInfoPopupRequest(_suggestedBuilding, limitReached));
			}
		}

		void UpdateCurrentAdvise()
		{
			_suggestedBuilding = null;

			var nextExpansion = _island.Expander.NextExpansionProperties;
			var population = _island.Population;

			// Happiness at or below 95% of the cap comes first; with a cap of 200, the threshold
			// is 190. A cap and happiness of 0 also land here.
			if (population.CurrentHappiness <= 95 * population.PopulationCap / 100)
			{
				int missingHappiness = (int)(population.PopulationCap - population.CurrentHappiness);
				_suggestedBuilding = GetBestBuilding(_properties.HappinessBuildingProperties,
					cbp => cbp.HappinessIncrease[0], missingHappiness);

				if (_suggestedBuilding != null)
				{
					BuildingView buildingView = BuildingPrefabAssetCollection.Instance.GetAsset( _suggestedBuilding.BaseKey );
					_adviseImage.sprite = buildingView != null ? buildingView.SpriteRenderer.sprite : null;

					if ( population.CurrentPopulation == 0 )
					{
						_adviseText.LocalizedString = Localization.Format(
							Localization.Key("city_advisor_build_decorations"), 
							Localization.Key(_suggestedBuilding.StringReference));
					}
					else
					{
						_adviseText.LocalizedString = Localization.Format(
							Localization.Key("city_advisor_not_happy"),
							Localization.Key(_suggestedBuilding.StringReference));
					}
				}
			}
			else if (_island.Expander.RemainingExpansionsCount > 0 &&
				(_balance.CanSpendCurrencies(nextExpansion.CashCost * 90 / 100) ||
				_balance.CanSpendCurrencies(nextExpansion.GoldCost)) &&
				_island.GetFreeSpacePercentage(MIN_AVAILABLE_SPACE_OFFSET) <= MIN_AVAILABLE_SPACE_PERCENTAGE)
			{
				// Reached when expansions remain, 90% of the next cash cost or the full gold cost
				// is affordable, and free space is at most 10%. No building is suggested here.
				_adviseImage.sprite = _expansionSprite;
				_adviseText.LocalizedString = Localization.Key("city_advisor_expand");
			}
			else if (population.TotalJobs < population.PopulationCap)
			{
				// For example, a cap of 50 with 30 jobs asks for a commercial building covering 20
				// jobs.
				long missingJobs = population.PopulationCap - population.TotalJobs;
				_suggestedBuilding = GetBestBuilding(_properties.CommercialBuildingProperties,
					cbp => cbp.MaxEmployees[0], missingJobs);
				if (_suggestedBuilding != null)
				{
					BuildingView buildingView = BuildingPrefabAssetCollection.Instance.GetAsset( _suggestedBuilding.BaseKey );
					_adviseImage.sprite = buildingView != null ? buildingView.SpriteRenderer.sprite : null;

					if ( population.TotalJobs == 0 )
					{
						_adviseText.LocalizedString = Localization.Format(
							Localization.Key("city_advisor_make_money"),
							Localization.Key(_suggestedBuilding.StringReference));
					}
					else
					{
						_adviseText.LocalizedString = Localization.Format(
							Localization.PluralKey("city_advisor_jobs_needed", (int)missingJobs),
							Localization.Integer(missingJobs), Localization.Key(_suggestedBuilding.StringReference));
					}
				}
			}
			else if (population.TotalJobs > population.PopulationCap)
			{
				// More jobs than people, so a residential building is suggested to fill the gap.
				long missingPopulation = population.TotalJobs - population.PopulationCap;
				_suggestedBuilding = GetBestBuilding(_properties.ResidentialBuildingProperties,
					rbp => rbp.PopulationIncrease[0], missingPopulation);
				if (_suggestedBuilding != null)
				{
					BuildingView buildingView = BuildingPrefabAssetCollection.Instance.GetAsset( _suggestedBuilding.BaseKey );
					_adviseImage.sprite = buildingView != null ? buildingView.SpriteRenderer.sprite : null;

					if (population.PopulationCap == 0)
					{
						_adviseText.LocalizedString = Localization.Format(
							Localization.Key("city_advisor_people_needed"),
							Localization.Key(_suggestedBuilding.StringReference));
					}
					else
					{
						_adviseText.LocalizedString = Localization.Format(
							Localization.PluralKey("city_advisor_more_people_needed", (int)missingPopulation),
							Localization.Integer(missingPopulation), Localization.Key(_suggestedBuilding.StringReference));
					}
				}
			}
			else if (population.PopulationCap == 0 || population.CurrentHappiness > population.PopulationCap)
			{
				// Reached only when happiness exceeds 95% of the cap, so with a cap of 0 the
				// happiness is positive. For example, happiness 120 with a cap of 100 asks for 20
				// more people.
				long missingPopulation = population.CurrentHappiness - population.PopulationCap;
				_suggestedBuilding = GetBestBuilding(_properties.ResidentialBuildingProperties,
					rbp => rbp.PopulationIncrease[0], missingPopulation);
				if (_suggestedBuilding != null)
				{
					BuildingView buildingView = BuildingPrefabAssetCollection.Instance.GetAsset( _suggestedBuilding.BaseKey );
					_adviseImage.sprite = buildingView != null ? buildingView.SpriteRenderer.sprite : null;

					if (population.PopulationCap == 0)
					{
						_adviseText.LocalizedString = Localization.Format(
							Localization.Key("city_advisor_atttract_people"),
							Localization.Key(_suggestedBuilding.StringReference));
					}
					else
					{
						_adviseText.LocalizedString = Localization.Format(
							Localization.Key("city_advisor_atttract_more_people"),
							Localization.Key(_suggestedBuilding.StringReference));
					}
				}
			}
			else
			{
				_adviseImage.sprite = _thumbsupSprite;
				_adviseText.LocalizedString = Localization.Key("city_advisor_balanced");
			}

			// The button label tells whether OK will open a building preview or only close.
			if (_suggestedBuilding != null)
			{
				_okButtonText.LocalizedString = Localization.Key("show_me");
			}
			else
			{
				_okButtonText.LocalizedString = Localization.Key("thank_you");
			}
		}

		/// <summary>
		/// Sorts a copy by value from largest to smallest, then scans the entries unlocked at the
		/// player's level. The first unlocked entry is always taken, and each later one that still
		/// reaches minValue replaces it. The result is the smallest unlocked value that meets
		/// minValue, or the largest unlocked one if none meet it. For example, values 10, 6, 3 with
		/// minValue 5 give 6, and with minValue 20 give 10. If nothing is unlocked, it returns
		/// null.
		/// </summary>
		T GetBestBuilding<T>(List<T> buildingproperties, System.Func<T, long> getvalue, long minValue) where T: BuildingProperties
		{
			T bestitem = null;

			System.Comparison<T> comparer = (key1, key2) =>
			{
				long val1 = getvalue(key1);
				long val2 = getvalue(key2);
				// Subtracting the first value from the second sorts from largest to smallest.
				return (int)(val2-val1);
			};

			// Sorting a copy leaves the shared property list in its original order.
			List<T> sortedbuildingproperties = new List<T>(buildingproperties);
			sortedbuildingproperties.Sort(comparer);

			long playerlevel = _balance.XPLevel.Level;

			for (int i = 0, c = sortedbuildingproperties.Count; i < c; i++)
			{
				T item = sortedbuildingproperties[i];
				if (item.UnlockLevel <= playerlevel)
				{
					long val = getvalue(item);
					if (val >= minValue || bestitem == null)
					{
						bestitem = item;
					}
				}
			}

			return bestitem;
		}
	}
}
