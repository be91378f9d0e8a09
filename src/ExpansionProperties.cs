/*
 * Reads the cost, population requirement, unlock delay and XP reward of one map expansion from the
 * combined balance dictionary, and wraps each amount in a typed Currency value; the expansion is
 * named by its base key.
 */
using UnityEngine;

namespace PELNEZA
{
	[BalancePropertyClass("expansion")]
	public class ExpansionProperties : BaseProperties
	{
		private const string GoldCostKey = "goldCost";
		private const string CashCostKey = "cashCost";
		private const string RequiredPopulationKey = "populationRequired";
		private const string UnlockMinutesKey = "unlockMinutes";
		private const string XPGainKey = "xpGain";

		public ExpansionProperties(CombinedPropertiesDictionary propsDict, string baseKey, FeatureFlagsProperties featureFlags) : base(propsDict, baseKey)
		{
			RequiredPopulation = GetProperty(RequiredPopulationKey, 0L);
			// The balance data stores minutes while this property holds seconds, so an
			// unlockMinutes value of 5 becomes 300f.
			UnlockTimeSeconds = GetProperty(UnlockMinutesKey, 0) * 60f;
			Rewards = new Currency(CurrencyType.XP, GetProperty(XPGainKey, 0L));

			// Gold cost is the only amount read here with a nonzero default, which is 20.
			long goldCost = GetProperty(GoldCostKey, 20L);
			GoldCost = new Currency(CurrencyType.Gold, goldCost);

			long cashCost = GetProperty(CashCostKey, 0L);
			CashCost = new Currency(CurrencyType.Cash, cashCost);
		}

		/// <summary>
		/// The name is the base key this entry was read under.
		/// </summary>
		public string ExpansionName { get { return BaseKey; } }
		[BalanceProperty(RequiredPopulationKey, RequiredKey = false)]
		public long RequiredPopulation { get; private set; }
		[BalanceProperty(UnlockMinutesKey, RequiredKey = false)]
		public float UnlockTimeSeconds { get; private set; }
		[BalanceProperty(GoldCostKey, ParseType = typeof(long))]
		public Currency GoldCost { get; private set; }
		[BalanceProperty(CashCostKey, ParseType = typeof(long))]
		public Currency CashCost { get; private set; }
		[BalanceProperty(XPGainKey, ParseType = typeof(long))]
		public Currency Rewards { get; private set; }
	}
}
