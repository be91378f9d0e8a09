namespace PELNEZA
{
	/// <summary>
	/// When interstitial ads may show: not before the player has played a while, and not again
	/// until a cooldown has passed.
	/// </summary>
	[BalancePropertyClass("interstitialAds", true)]
	public class InterstitialAdsProperties : BaseProperties
	{
		private const string MinimumSecondsPlayedKey = "minimumSecondsPlayed";
		private const string CooldownSecondsKey = "cooldownSeconds";

		public InterstitialAdsProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
		{
			MinimumSecondsPlayed = GetProperty(MinimumSecondsPlayedKey, 0L);
			CooldownSeconds = GetProperty(CooldownSecondsKey, 0f);
		}

		[BalanceProperty(MinimumSecondsPlayedKey, RequiredKey = false)]
		public long MinimumSecondsPlayed { get; private set; }

		[BalanceProperty(CooldownSecondsKey, RequiredKey = false)]
		public float CooldownSeconds { get; private set; }
	}
}
