/*
 * Reads one building's balance settings by key from a combined properties dictionary and turns
 * them into typed values, most of them lists with one entry per level. The constructor does all
 * the parsing in one pass. Where a key is missing or empty it fills in a default, and for several
 * keys it logs an error when the value cannot be parsed. The cash cost is kept as an unscaled base
 * list and multiplied by ConstructionCostMultiplier, whose setter rebuilds both the per-level cost
 * and the first-level cost. The attributes record which balance key feeds each property.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    [BalancePropertyClass("building")]
    [BalanceHiddenProperty("sizeU", typeof(int), IdenticalValueAcrossBalances = true)]
    [BalanceHiddenProperty("sizeV", typeof(int), IdenticalValueAcrossBalances = true)]
    public class BuildingProperties : BaseProperties
    {
        /// <summary>
        /// The order of steps matters. UnlockLevel must be read before the default gold cost uses
        /// it, the base cash cost must exist before it is multiplied, and the XP list must have its
        /// fallback before the speedup XP is derived from it.
        /// </summary>
        public BuildingProperties(CombinedPropertiesDictionary propsDict, string key) : base(propsDict, key)
        {
            // A building with no size keys defaults to a 2 by 2 footprint.
            BuildingSize = new GridSize(
                GetProperty<int>(SizeUKey, 2, false),
                GetProperty<int>(SizeVKey, 2, false));
            MaxLevel = GetProperty(MaxLevelKey, 0, true);

            List<float> constructionTime = GetProperty<List<float>>(ConstructionSecondsKey, null, true);
            // A missing or empty time list becomes a single zero entry, so reading index 0 below
            // cannot go out of range.
            if (constructionTime == null || constructionTime.Count == 0)
            {
                ConstructionUpgradeTimeSeconds = new List<float>() {0f};
            }
            else
            {
                ConstructionUpgradeTimeSeconds = constructionTime;
            }
            ConstructionTimeSeconds = ConstructionUpgradeTimeSeconds[0];

            UnlockLevel = GetProperty(UnlockLevelKey, 1L, true);
            // When no string reference is given, the building's own key is used instead.
            StringReference = GetProperty<string>(StringReferenceKey, key, true);
            MaxFacilities = GetProperty<int>(MaxFacilitiesKey, 0, true);
            Moveable = GetProperty<bool>(MoveableKey, true, true);
            SpriteReference = GetProperty<string>(SpriteReferenceKey, string.Empty, true);
            DemolishTimeSeconds = GetProperty<float>(DemolishSecondsKey, 60f, true);
            // The flag is stored as an integer, and any value other than zero counts as true.
            CheckForRoad = GetProperty<int>(CheckForRoadKey, 0, true) != 0;

            string surfaceString = GetProperty<string>(SurfaceKey, "land", false);

            // The surface is lowercased before the lookup, so "Water" and "WATER" both map to
            // ElementType.Water. Any unknown value falls back to Land and logs an error.
            if (StringElementTypeMapping.ContainsKey(surfaceString.ToLowerInvariant()))
            {
                SurfaceType = StringElementTypeMapping[surfaceString.ToLowerInvariant()];
            }
            else
            {
                SurfaceType = ElementType.Land;
                Debug.LogErrorFormat("Failed to parse {0}.{1} = {2} as ElementType", key, SurfaceKey, surfaceString);
            }

            CurrencyType baseConstructionCostCurrencyType;
            List<long> baseConstructionCost;

            // In every branch the base cost list ends up with at least one entry, so
            // ConstructionCost can always take index 0. An empty list that is present logs an
            // error, but a missing key quietly becomes a zero Cash cost.
            if (HasProperty(ConstructionCostCashKey))
            {
                baseConstructionCostCurrencyType = CurrencyType.Cash;
                baseConstructionCost = GetProperty<List<long>>(ConstructionCostCashKey, null, false);
                if (baseConstructionCost == null || baseConstructionCost.Count == 0)
                {
                    baseConstructionCost = new List<long>() {0L};
                    Debug.LogErrorFormat("Failed to parse '{0}.{1}'", key, ConstructionCostCashKey);
                }
                BaseConstructionUpgradeCost = LongListToCurrencyList(baseConstructionCost, baseConstructionCostCurrencyType);
            }
            else
            {
                baseConstructionCostCurrencyType = CurrencyType.Cash;
                BaseConstructionUpgradeCost = new List<Currency> { new Currency(baseConstructionCostCurrencyType, 0L) };
            }

            if (HasProperty(ConstructionCostGoldKey))
            {
                long constructionGoldCost = GetProperty<long>(ConstructionCostGoldKey, 0L, false);
                ConstructionGoldCost = new Currency(CurrencyType.Gold, constructionGoldCost);
            }
            else
            {
                // Without an explicit gold cost, it is derived from the unlock level using integer
                // division. For example, unlock level 7 gives 14 / 5 = 2, plus 2, so 4 gold, and
                // unlock level 1 gives 0 + 2 = 2.
                ConstructionGoldCost = new Currency(CurrencyType.Gold, UnlockLevel * 2 / 5 + 2);
            }


            // Uses the multiplier's current value, 1.0 unless a subclass sets it later through the
            // setter, which scales both costs again.
            ConstructionUpgradeCost = MultiplyCurrencyList(BaseConstructionUpgradeCost, ConstructionCostMultiplier);
            ConstructionCost = ConstructionUpgradeCost[0];

            Currencies tempBuildingMaterials;
            // If the materials string does not parse, BuildingMaterials keeps its default value
            // and only an error is logged.
            if (Currencies.TryParse(GetProperty(BuildingMaterialsKey, string.Empty, true), out tempBuildingMaterials))
            {
                BuildingMaterials = tempBuildingMaterials;
            }
            else
            {
                Debug.LogErrorFormat("Failed to parse '{0}.{1}'", key, BuildingMaterialsKey);
            }

            // As with the cash cost, a missing or empty XP list becomes a single zero entry, so
            // the speedup fallback below always has an element at index 0.
            List<long> constructionXP = GetProperty<List<long>>(ConstructionXPKey, null, false);
            if (constructionXP == null || constructionXP.Count == 0)
            {
                constructionXP = new List<long>() {0L};
                Debug.LogErrorFormat("Failed to parse '{0}.{1}'", key, ConstructionXPKey);
            }

            ConstructionXP = LongListToCurrencyList(constructionXP, CurrencyType.XP);

            List<long> speedupXP = null;
            if (HasProperty(SpeedupXPKey))
            {
                speedupXP = GetProperty<List<long>>(SpeedupXPKey, null, false);
            }

            // When no speedup XP is given, it is derived from the construction XP with integer
            // division: one third for the first level and half for each later level. For example,
            // XP [90, 200, 301] gives [30, 100, 150], so both lists have the same length.
            if (speedupXP == null || speedupXP.Count == 0)
            {
                int levelCount = constructionXP.Count;
                speedupXP = new List<long>(levelCount);

                speedupXP.Add(constructionXP[0] / 3);
                for (int i = 1; i < levelCount; i++)
                {
                    speedupXP.Add(constructionXP[i] / 2);
                }
            }

            SpeedupXP = LongListToCurrencyList(speedupXP, CurrencyType.XP);
        }

        /// <summary>
        /// The building's name is simply the key it was loaded under.
        /// </summary>
        public string BuildingName
        {
            get
            {
                return BaseKey;
            }
        }

        public GridSize BuildingSize
        {
            get;
            private set;
        }

        [BalanceProperty(MaxLevelKey, RequiredKey = false)]
        public int MaxLevel
        {
            get;
            private set;
        }

        /// <summary>
        /// These are the costs after the multiplier has been applied, with one entry per level and
        /// at least one entry.
        /// </summary>
        [BalanceProperty(ConstructionCostCashKey, RequiredKey = false, ParseType = typeof(List<long>))]
        public List<Currency> ConstructionUpgradeCost
        {
            get;
            private set;
        }

        [BalanceProperty(ConstructionXPKey, RequiredKey = false, ParseType = typeof(List<long>))]
        public List<Currency> ConstructionXP
        {
            get;
            private set;
        }

        /// <summary>
        /// Always holds at least one entry, and ConstructionTimeSeconds is its first element.
        /// </summary>
        [BalanceProperty(ConstructionSecondsKey, RequiredKey = false)]
        public List<float> ConstructionUpgradeTimeSeconds
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the first element of ConstructionUpgradeCost and is refreshed whenever the
        /// multiplier changes.
        /// </summary>
        public Currency ConstructionCost
        {
            get;
            private set;
        }

        public float ConstructionTimeSeconds
        {
            get;
            private set;
        }

        [BalanceProperty(SpeedupXPKey, RequiredKey = false, ParseType = typeof(List<long>))]
        public List<Currency> SpeedupXP
        {
            get;
            private set;
        }

        [BalanceProperty(UnlockLevelKey, RequiredKey = false)]
        public long UnlockLevel
        {
            get;
            private set;
        }

        [BalanceProperty(BuildingMaterialsKey, RequiredKey = false)]
        public Currencies BuildingMaterials
        {
            get;
            private set;
        }

        [BalanceProperty(SurfaceKey, RequiredKey = true, ParseType = typeof(string))]
        public ElementType SurfaceType
        {
            get;
            private set;
        }

        [BalanceProperty(StringReferenceKey, RequiredKey = false)]
        public string StringReference
        {
            get;
            private set;
        }

        [BalanceProperty(MaxFacilitiesKey)]
        public int MaxFacilities
        {
            get;
            private set;
        }

        [BalanceProperty(ConstructionCostGoldKey, RequiredKey = false, ParseType = typeof(int))]
        public Currency ConstructionGoldCost
        {
            get;
            private set;
        }

        [BalanceProperty(MoveableKey, RequiredKey = false, ParseType = typeof(int))]
        public bool Moveable
        {
            get;
            private set;
        }

        [BalanceProperty(SpriteReferenceKey, RequiredKey = false, IdenticalValueAcrossBalances = true)]
        public string SpriteReference
        {
            get;
            private set;
        }

        [BalanceProperty(DemolishSecondsKey, RequiredKey = false)]
        public float DemolishTimeSeconds
        {
            get;
            private set;
        }

        [BalanceProperty(CheckForRoadKey, RequiredKey = false, ParseType = typeof(int))]
        public bool CheckForRoad
        {
            get;
            private set;
        }

        /// <summary>
        /// The setter rebuilds from the unscaled base list rather than the current costs, so
        /// setting the multiplier twice does not compound. Setting 2 and then 3 leaves costs at
        /// three times the base, not six.
        /// </summary>
        public float ConstructionCostMultiplier
        {
            get
            {
                return _constructionCostMultiplier;
            }
            protected set
            {
                _constructionCostMultiplier = value;
                ConstructionUpgradeCost = MultiplyCurrencyList(BaseConstructionUpgradeCost, _constructionCostMultiplier);
                ConstructionCost = ConstructionUpgradeCost[0];
            }
        }

        private const string MaxLevelKey = "maxUpgrades";
        private const string SizeUKey = "sizeU";
        private const string SizeVKey = "sizeV";
        private const string ConstructionCostCashKey = "constructionCash";
        private const string ConstructionCostGoldKey = "constructionGold";
        private const string ConstructionSecondsKey = "constructionTime";
        private const string ConstructionXPKey = "constructionXP";
        private const string UnlockLevelKey = "unlockLevel";
        private const string BuildingMaterialsKey = "buildingMaterials";
        private const string StringReferenceKey = "stringReference";
        private const string MaxFacilitiesKey = "maxFacilities";
        private const string MoveableKey = "moveable";
        private const string SpriteReferenceKey = "spriteReference";
        private const string DemolishSecondsKey = "demolishTime";
        private const string CheckForRoadKey = "checkForRoad";
        private const string SurfaceKey = "surface";
        private const string SpeedupXPKey = "speedupXP";

        /// <summary>
        /// Every key is lowercase because input is lowercased before the lookup.
        /// </summary>
        private static Dictionary<string, ElementType> StringElementTypeMapping = new Dictionary<string, ElementType>()
        {
            { "land", ElementType.Land },
            { "beach", ElementType.Beach },
            { "water", ElementType.Water },
            { "shore", ElementType.Shore },
        };

        private float _constructionCostMultiplier = 1.0f;
        /// <summary>
        /// Holds the unscaled cost per level, kept so that the multiplier can be applied again from
        /// scratch.
        /// </summary>
        private List<Currency> BaseConstructionUpgradeCost { get; set; }

        /// <summary>
        /// Builds one Currency of the given type for each level, keeping the input order, so level
        /// i stays at index i.
        /// </summary>
        private static List<Currency> LongListToCurrencyList(List<long> longList, CurrencyType currencyType)
        {
            int levelCount = longList.Count;
            var CurrencyList = new List<Currency>(longList.Count);
            for (int i = 0; i < levelCount; i++)
            {
                CurrencyList.Add(new Currency(currencyType, longList[i]));
            }
            return CurrencyList;
        }

        /// <summary>
        /// Scales each level's amount on its own and keeps that entry's currency type. The returned
        /// list is new and the same length as the input, and the input list is left unchanged.
        /// </summary>
        private static List<Currency> MultiplyCurrencyList(List<Currency> currencyList, float factor)
        {
            var result = new List<Currency>(currencyList.Count);

            int levelCount = currencyList.Count;
            for (int i = 0; i < levelCount; i++)
            {
                Currency currency = currencyList[i];

                // The product is rounded before it is cast back to a whole amount.
                long multiplied = (long)MathUtils.Round(currency.Amount * factor);
                multiplied = MathUtils.ClampLong(multiplied, 1L, multiplied);
                result.Add(new Currency(currency.Name, multiplied));
            }

            return result;
        }
    }
}
