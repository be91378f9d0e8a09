/*
 * Reads one currency's balance settings from a combined properties dictionary under its base key:
 * a string reference, building names, a cash sell value and a gold purchase cost. The unscaled
 * gold cost is kept apart from the derived purchase cost, and subclasses rescale it through the
 * protected multiplier setter, which relies on the constructor having set both first.
 */
using System.Collections.Generic;

namespace PELNEZA
{
    [BalancePropertyClass ( "currency", false )]
    public class BaseCurrencyProperties : BaseProperties
    {
        private const string TypeKey = "type";
        private const string BuildingNamesKey = "buildingNames";
        private const string CostGoldKey = "costGold";
        private const string SellCashKey = "sellCash";
        private const string StringReferenceKey = "stringReference";

        private float _purchaseCostMultiplier = 1f;
        private Currency _basePurchaseCost;

        public BaseCurrencyProperties(
			CombinedPropertiesDictionary propsDict, string baseKey ) :
			base( propsDict, baseKey )
		{
            // The second argument is the default passed for each key; the string reference's
            // default is "TOVI_" plus the base key.
            StringReference = GetProperty<string>(
                StringReferenceKey, "TOVI_" + baseKey );
            BuildingNames = GetProperty<List<string>>(
                BuildingNamesKey, new List<string>());
            SellCash = new Currency(CurrencyType.Cash, 
                GetProperty<long>( SellCashKey, 0 ));
            _basePurchaseCost = new Currency(CurrencyType.Gold, 
                GetProperty<long>( CostGoldKey, 1 ));
            
            // The multiplier is still its initial 1 here.
            PurchaseCost = _basePurchaseCost*PurchaseCostMultiplier;
		}

        public Currency CreateCurrency ( long amount )
        {
            // The base key doubles as the currency name.
            return new Currency ( CurrencyName, amount );
        }

        public string CurrencyName
        {
            get
            {
                return BaseKey;
            }
        }

        [BalanceProperty("stringReference")]
        public string StringReference { get; private set; }
        [BalanceProperty("buildingNames",
            ParseType = typeof(List<BuildingProperties>))]
        public List<string> BuildingNames { get; private set; }
        [BalanceProperty( "sellCash", ParseType = typeof(long))]
        public Currency SellCash { get; private set; }
        [BalanceProperty( "costGold", ParseType = typeof(long)) ]
        public Currency PurchaseCost { get; private set;}
        public float PurchaseCostMultiplier
        {
            get
            {
                return _purchaseCostMultiplier;
            }
            protected set
            {
                _purchaseCostMultiplier = value;
                // Scales from the stored base, not the current cost, so repeated sets never
                // compound.
                long newAmount = (long)MathUtils.Round( _basePurchaseCost.Amount * 
                    _purchaseCostMultiplier );
                // The upper bound equals the value, so only the floor of 1 applies: a rounded
                // result of 0 or below becomes 1.
                newAmount = MathUtils.ClampLong ( newAmount, 
                    1, newAmount );
                // Builds on the existing cost, which the constructor must already have set.
                PurchaseCost = new Currency ( PurchaseCost, newAmount );
            }
        }
        
        public float SellCashMultiplier { get; protected set; }
    }
}
