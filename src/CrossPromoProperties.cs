/*
 * Holds cross-promotion tuning values for the "crossPromo" balance section. The constructor hands
 * the combined dictionary and base key to the base class, then reads six keys through GetProperty
 * into properties that outside code can read but not set.
 */
namespace PELNEZA
{
    [BalancePropertyClass("crossPromo", true)]
    public class CrossPromoProperties : BaseProperties
    {
        /// <summary>
        /// These constants feed both the constructor reads and the BalanceProperty attributes, so
        /// each key string is written once.
        /// </summary>
        const string MinimumTotalPlayedInMinutesKey = "minimumTotalPlayedInMinutes";
        const string MinimumSessionPlayTimeInSecondsKey = "minimumSessionPlayTimeInSeconds";
        const string MinimumUserIdlenessKey = "mimimumUserIdlenessInSeconds";
        const string ShowInstalledGamesKey = "showInstalledGames";
        const string CooldownBetweenPopupsKey = "cooldownBetweenPopupsInSeconds";
        const string CooldownAfterInterstitialKey = "cooldownAfterInterstitial";

        /// <summary>
        /// The values are assigned only here, and the setters are private, so each value stays
        /// fixed after construction.
        /// </summary>
        public CrossPromoProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            // Each literal's type matches the property it fills, for example 10L for a long and 5f
            // for a float.
            MinimumTotalPlayedInMinutes = GetProperty(MinimumTotalPlayedInMinutesKey, 10L, false);
            MinimumSessionPlayTimeInSeconds = GetProperty(MinimumSessionPlayTimeInSecondsKey, 120L, false);
            MinimumUserIdleness = GetProperty(MinimumUserIdlenessKey, 5f, false);
            ShowInstalledGames = GetProperty(ShowInstalledGamesKey, false, false);
            CooldownBetweenPopups = GetProperty(CooldownBetweenPopupsKey, 300L, false);
            CooldownAfterInterstitial = GetProperty(CooldownAfterInterstitialKey, 120f, false);
        }

        [BalanceProperty(MinimumTotalPlayedInMinutesKey)]
        public long MinimumTotalPlayedInMinutes { get; private set; }

        [BalanceProperty(MinimumSessionPlayTimeInSecondsKey)]
        public long MinimumSessionPlayTimeInSeconds { get; private set; }

        [BalanceProperty(MinimumUserIdlenessKey)]
        public float MinimumUserIdleness { get; private set; }

        [BalanceProperty(ShowInstalledGamesKey)]
        public bool ShowInstalledGames { get; private set; }

        [BalanceProperty(CooldownBetweenPopupsKey)]
        public long CooldownBetweenPopups { get; private set; }

        /// <summary>
        /// The attribute names the same key that the constructor reads.
        /// </summary>
        [BalanceProperty(CooldownAfterInterstitialKey)]
        public float CooldownAfterInterstitial { get; private set; }
    }
}
