/*
 * Turns an objective's reward configuration into one Currencies value per level. The targetValues
 * list sets the number of levels, and the optional gold, cash and XP lists are read only when
 * present, then matched to levels by index.
 */
using System.Collections.Generic;

namespace PELNEZA
{
    /// <summary>
    /// This class is used to define reward data for particular objective.
    /// </summary>
    [BalancePropertyClass("reward")]
    public class RewardProperties : BaseProperties
    {
        public const string TargetValuesKey = "targetValues";
        public const string RewardGoldKey = "rewardGold";
        public const string RewardCashKey = "rewardCash";
        public const string RewardXPKey = "rewardXP";
        public const string StringReferenceKey = "stringReference";
        
        public RewardProperties(PropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            StringReference = GetProperty<string>(StringReferenceKey, string.Empty);
            
            // An absent targetValues key gives the null default, which is replaced by a single
            // target of 0, so MaxLevel becomes 1.
            RewardTargetValues = GetProperty<List<long>>(TargetValuesKey, null) ?? new List<long>() { 0 /*zero target value means no reward*/ };
            MaxLevel = RewardTargetValues.Count;
            
            // Prepare level based reward properties
            List<long> rewardGoldValues = null;
            List<long> rewardCashValues = null;
            List<long> rewardXPValues = null;

            // The HasProperty checks keep GetProperty without a default from being called for a
            // missing key; a missing list stays null and contributes 0 at every level.
            if(HasProperty(RewardGoldKey))
            {
                rewardGoldValues = GetProperty<List<long>>(RewardGoldKey);
            }
            
            if(HasProperty(RewardCashKey))
            {
                rewardCashValues = GetProperty<List<long>>(RewardCashKey);
            }
            
            if(HasProperty(RewardXPKey))
            {
                rewardXPValues= GetProperty<List<long>>(RewardXPKey);
            }
                
            int len = RewardTargetValues.Count;
            var levelBasedRewards = new List<Currencies>(len);
            
            for (int i = 0; i < len; i++)
            {
                // Currency lists shorter than the target list yield 0 for the extra levels, and
                // longer ones are cut off: targets [10, 20, 30] with gold [5, 8] give gold 5, 8
                // and 0.
                long rewardGold = (rewardGoldValues != null && i < rewardGoldValues.Count) ? rewardGoldValues[i] : 0;
                long rewardCash = (rewardCashValues != null && i < rewardCashValues.Count) ? rewardCashValues[i] : 0;
                long rewardXP = (rewardXPValues != null && i < rewardXPValues.Count) ? rewardXPValues[i] : 0;

                var currencies = new Currencies(CurrencyType.Gold, rewardGold, CurrencyType.Cash, rewardCash, CurrencyType.XP, rewardXP);
                levelBasedRewards.Add(currencies);
            }

            RewardCurrencies = levelBasedRewards;
        }

        [BalanceProperty(StringReferenceKey, RequiredKey = true)]
        public string StringReference { get; private set; }
        /// <summary>
        /// Derived from the target count rather than read from its own key.
        /// </summary>
        public int MaxLevel { get; private set; }

        [BalanceProperty(TargetValuesKey, RequiredKey = true)]
        public List<long> RewardTargetValues { get; private set; }

        [BalanceProperty(RewardGoldKey, ParseType = typeof(List<long>))]
        public List<Currencies> RewardCurrencies { get; private set; }
    }
}
