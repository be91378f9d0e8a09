/*
 * Reads five construction and boost cost multipliers as floats from the balance data section
 * tagged "multipliers" and exposes them as read-only properties. Each constant key is used twice,
 * once in the constructor's lookup and once in the matching BalanceProperty attribute, so both
 * places must carry the same string.
 */
namespace PELNEZA
{
    /// <summary>
    /// This class is used to contain all the multiplier values as configured in the balance sheet
    /// </summary>
    [BalancePropertyClass("multipliers", true)]
    public class MultipliersProperties : BaseProperties
    {
        //Balance keys
        private const string ResidentialBuildingCostMultiplierKey = "residentialBuildingConstructionCostMultiplier";
        private const string CommercialBuildingCostMultiplierKey  = "commercialBuildingConstructionCostMultiplier";
        private const string CommunityBuildingCostMultiplierKey   = "communityBuildingConstructionCostMultiplier";
        private const string DecorationBuildingCostMultiplierKey  = "decorationBuildingConstructionCostMultiplier";
        private const string CommercialBuildingBoostCostMultiplierKey = "commercialBuildingBoostCostMultiplier";
        
        /// <summary>
        /// The dictionary and base key are handed to BaseProperties first, which the GetProperty
        /// calls below rely on, so the base constructor has already run before any multiplier is
        /// read.
        /// </summary>
        public MultipliersProperties(CombinedPropertiesDictionary propDict, string baseKey) : base(propDict, baseKey)
        {
            // Every lookup falls back to 1.0f when its key is absent, so an unconfigured
            // multiplier leaves a cost it is multiplied with unchanged; for example a base cost of
            // 200 times 1.0 stays 200.
            ResidentialBuildingCostMultiplier = GetProperty(ResidentialBuildingCostMultiplierKey, 1.0f);
            CommercialBuildingCostMultiplier  = GetProperty(CommercialBuildingCostMultiplierKey , 1.0f);
            CommunityBuildingCostMultiplier   = GetProperty(CommunityBuildingCostMultiplierKey  , 1.0f);
            DecorationBuildingCostMultiplier  = GetProperty(DecorationBuildingCostMultiplierKey , 1.0f);
            CommercialBuildingBoostCostMultiplier  = GetProperty(CommercialBuildingBoostCostMultiplierKey , 1.0f);
        }
        
        //Properties
        [BalanceProperty(ResidentialBuildingCostMultiplierKey)]
        public float ResidentialBuildingCostMultiplier { get; private set; }

        [BalanceProperty(CommercialBuildingCostMultiplierKey)]
        public float CommercialBuildingCostMultiplier { get; private set; }

        [BalanceProperty(CommunityBuildingCostMultiplierKey)]
        public float CommunityBuildingCostMultiplier { get; private set; }
        
        [BalanceProperty(DecorationBuildingCostMultiplierKey)]
        public float DecorationBuildingCostMultiplier { get; private set; }

        [BalanceProperty(CommercialBuildingBoostCostMultiplierKey)]
        public float CommercialBuildingBoostCostMultiplier { get; private set; }
    }
}
