using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// This class is used to define the starter deal offer as configured in the balance sheet
    /// </summary>
    [BalancePropertyClass("starterDeal")]
    public class StarterDealProperties : BaseProperties
    {
        //Balance keys
        private const string CurrenciesKey = "currencies";
        private const string BonusPercentageKey = "bonusPercentage";

        public StarterDealProperties(CombinedPropertiesDictionary propsDict, string key) : base(propsDict, key)
        {
            // A missing bonus percentage means no bonus (0).
            BonusPercentage = GetProperty(BonusPercentageKey, 0);
            
            //Parse amount from currencies string (e.g. 10gold or 3hby)
            if ( Currencies.TryParse(GetProperty(CurrenciesKey, string.Empty), out var value) ) {
                Currencies = value;
            }
            else {
                // A parse failure is only logged, and Currencies stays unassigned. The constructor
                // does not throw.
                Debug.LogErrorFormat("Failed to parse '{0}.{1}'", key, CurrenciesKey);
            }
        }

        [BalanceProperty(CurrenciesKey)]
        public Currencies Currencies { get; private set; }
        
        [BalanceProperty(BonusPercentageKey)]
        public int BonusPercentage { get; private set; }
    }
}
