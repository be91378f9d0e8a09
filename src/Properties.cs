using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// The game's whole balance, read from the balance file of the given version, with the server's
	/// overriding values on top (a key present there wins over the file). Each kind of entry is
	/// listed under its class key ("building = smallHouse, kiosk, ..."); single entries are read
	/// under their own key ("game", "notifications" ...). Every entry can be looked up by name.
	/// </summary>
	public class Properties
	{
		private const string BalanceFileName = "balance";

		private const string BuildingsKey = "building";
		private const string CurrenciesKey = "currency";
		private const string ExpansionsKey = "expansion";
		private const string StartBuildingsKey = "startBuilding";
		private const string StartRoadsKey = "startRoad";
		private const string StartExpansionsKey = "startExpansion";
		private const string RewardsKey = "reward";
		private const string StarterDealsKey = "starterDeal";

		private const string GameKey = "game";
		private const string FeatureFlagsKey = "featureFlags";
		private const string NotificationsKey = "notifications";
		private const string CrossPromoKey = "crossPromo";
		private const string VideoAdsKey = "videoAds";
		private const string InterstitialAdsKey = "interstitialAds";
		private const string BalloonGeneratorKey = "balloonGenerator";
		private const string MultipliersKey = "multipliers";
		private const string CommercialTutorialKey = "commercialTutorial";

		// The building types, as Building tells its kinds apart.
		private const string ResidentialType = "residential";
		private const string CommercialType = "commercial";
		private const string CommunityType = "community";
		private const string DecorationType = "decorations";

		private CombinedPropertiesDictionary _propsDict;
		private Dictionary<string, BaseProperties> _propertiesByName = new Dictionary<string, BaseProperties>();

		public Properties(Dictionary<string, string> overriddenGameProperties, int version)
		{
			_propsDict = new CombinedPropertiesDictionary(new PropertiesDictionary(overriddenGameProperties), new PropertiesFile(BalanceFileName, version));

			FeatureFlagsProperties = Add(new FeatureFlagsProperties(_propsDict, FeatureFlagsKey));
			GameProperties = Add(new GameProperties(_propsDict, GameKey, FeatureFlagsProperties));
			NotificationProperties = Add(new NotificationProperties(_propsDict, NotificationsKey));
			CrossPromoProperties = Add(new CrossPromoProperties(_propsDict, CrossPromoKey));
			VideoAdsProperties = Add(new VideoAdsProperties(_propsDict, VideoAdsKey));
			InterstitialAdsProperties = Add(new InterstitialAdsProperties(_propsDict, InterstitialAdsKey));
			BalloonGeneratorProperties = Add(new BalloonGeneratorProperties(_propsDict, BalloonGeneratorKey));
			MultipliersProperties multipliers = Add(new MultipliersProperties(_propsDict, MultipliersKey));

			AddBuildings(multipliers);

			foreach (string name in GetNames(CurrenciesKey))
			{
				Add(new BaseCurrencyProperties(_propsDict, name));
			}

			ExpansionNames = GetNames(ExpansionsKey);
			foreach (string name in ExpansionNames)
			{
				Add(new ExpansionProperties(_propsDict, name, FeatureFlagsProperties));
			}

			StartBuildings = new List<StartBuildingProperties>();
			foreach (string name in GetNames(StartBuildingsKey))
			{
				StartBuildings.Add(Add(new StartBuildingProperties(_propsDict, name)));
			}

			StartRoads = new List<StartRoadProperties>();
			foreach (string name in GetNames(StartRoadsKey))
			{
				StartRoads.Add(Add(new StartRoadProperties(_propsDict, name)));
			}

			StartExpansions = new List<StartExpansionProperties>();
			foreach (string name in GetNames(StartExpansionsKey))
			{
				StartExpansions.Add(Add(new StartExpansionProperties(_propsDict, name)));
			}

			foreach (string name in GetNames(RewardsKey))
			{
				Add(new RewardProperties(_propsDict, name));
			}

			StarterDeals = new List<StarterDealProperties>();
			foreach (string name in GetNames(StarterDealsKey))
			{
				StarterDeals.Add(Add(new StarterDealProperties(_propsDict, name)));
			}

			// The tutorial reads the construction time of the building it names, so it comes after
			// the buildings.
			CommercialTutorialProperties = Add(new BuildingTutorialProperties(this, _propsDict, CommercialTutorialKey));
		}

		public GameProperties GameProperties { get; private set; }
		public FeatureFlagsProperties FeatureFlagsProperties { get; private set; }
		public NotificationProperties NotificationProperties { get; private set; }
		public CrossPromoProperties CrossPromoProperties { get; private set; }
		public VideoAdsProperties VideoAdsProperties { get; private set; }
		public InterstitialAdsProperties InterstitialAdsProperties { get; private set; }
		public BalloonGeneratorProperties BalloonGeneratorProperties { get; private set; }

		public List<string> ResidentialBuildingNames { get; private set; }
		public List<string> CommercialBuildingNames { get; private set; }
		public List<string> CommunityBuildingNames { get; private set; }
		public List<string> DecorationBuildingNames { get; private set; }

		public List<ResidentialBuildingProperties> ResidentialBuildingProperties { get; private set; }
		public List<CommercialBuildingProperties> CommercialBuildingProperties { get; private set; }
		/// <summary>
		/// The community buildings, then the decorations.
		/// </summary>
		public List<HappinessBuildingProperties> HappinessBuildingProperties { get; private set; }

		/// <summary>
		/// In the order they are bought: "expansion1", "expansion2" ...
		/// </summary>
		public List<string> ExpansionNames { get; private set; }

		public List<StartBuildingProperties> StartBuildings { get; private set; }
		public List<StartRoadProperties> StartRoads { get; private set; }
		public List<StartExpansionProperties> StartExpansions { get; private set; }
		public List<StarterDealProperties> StarterDeals { get; private set; }

		public BuildingTutorialProperties CommercialTutorialProperties { get; private set; }

		/// <summary>
		/// The entry of that name as T, or null when the balance has none. The balance keeps one
		/// entry a name, whose lists hold the values of every upgrade level, so level 1 (the only
		/// level callers ask for) is that entry.
		/// </summary>
		public T GetProperties<T>(string name, int level = 1) where T : BaseProperties
		{
			BaseProperties properties;
			if (name != null && _propertiesByName.TryGetValue(name, out properties))
			{
				return properties as T;
			}
			return null;
		}

		private void AddBuildings(MultipliersProperties multipliers)
		{
			ResidentialBuildingNames = new List<string>();
			CommercialBuildingNames = new List<string>();
			CommunityBuildingNames = new List<string>();
			DecorationBuildingNames = new List<string>();
			ResidentialBuildingProperties = new List<ResidentialBuildingProperties>();
			CommercialBuildingProperties = new List<CommercialBuildingProperties>();
			var communityBuildings = new List<HappinessBuildingProperties>();
			var decorationBuildings = new List<HappinessBuildingProperties>();

			foreach (string name in GetNames(BuildingsKey))
			{
				string type;
				_propsDict.TryGetValue(PropertiesDictionary.CombineKeys(name, "type"), out type);
				switch (type)
				{
					case ResidentialType:
						ResidentialBuildingNames.Add(name);
						ResidentialBuildingProperties.Add(Add(new ResidentialBuildingProperties(_propsDict, name, multipliers)));
						break;
					case CommercialType:
						CommercialBuildingNames.Add(name);
						CommercialBuildingProperties.Add(Add(new CommercialBuildingProperties(_propsDict, name, multipliers)));
						break;
					case CommunityType:
						CommunityBuildingNames.Add(name);
						communityBuildings.Add(Add(new CommunityBuildingProperties(_propsDict, name, multipliers)));
						break;
					case DecorationType:
						DecorationBuildingNames.Add(name);
						decorationBuildings.Add(Add(new DecorationBuildingProperties(_propsDict, name, multipliers)));
						break;
					default:
						Debug.LogErrorFormat("Building '{0}' has unknown type '{1}' and is left out.", name, type);
						break;
				}
			}

			HappinessBuildingProperties = communityBuildings;
			HappinessBuildingProperties.AddRange(decorationBuildings);
		}

		/// <summary>
		/// The comma-separated names listed under a class key; a missing list is reported and
		/// empty.
		/// </summary>
		private List<string> GetNames(string listKey)
		{
			var names = new List<string>();
			string list;
			if (!_propsDict.TryGetValue(listKey, out list))
			{
				Debug.LogErrorFormat("Balance key '{0}' is missing.", listKey);
				return names;
			}

			foreach (string name in list.Split(','))
			{
				string trimmed = name.Trim();
				if (trimmed.Length > 0)
				{
					names.Add(trimmed);
				}
			}
			return names;
		}

		private T Add<T>(T properties) where T : BaseProperties
		{
			_propertiesByName[properties.BaseKey] = properties;
			return properties;
		}
	}
}
