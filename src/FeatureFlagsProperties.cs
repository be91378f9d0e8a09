namespace PELNEZA
{
	/// <summary>
	/// Switches for parts of the game that the balance can turn off. A missing flag is off.
	/// </summary>
	[BalancePropertyClass("featureFlags", true)]
	public class FeatureFlagsProperties : BaseProperties
	{
		private const string SocialGiftcodesButtonEnabledKey = "socialGiftcodesButtonEnabled";
		private const string SocialNewsletterButtonEnabledKey = "socialNewsletterButtonEnabled";

		public FeatureFlagsProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
		{
			SocialGiftcodesButtonEnabled = GetProperty(SocialGiftcodesButtonEnabledKey, false);
			SocialNewsletterButtonEnabled = GetProperty(SocialNewsletterButtonEnabledKey, false);
		}

		[BalanceProperty(SocialGiftcodesButtonEnabledKey, RequiredKey = false)]
		public bool SocialGiftcodesButtonEnabled { get; private set; }

		[BalanceProperty(SocialNewsletterButtonEnabledKey, RequiredKey = false)]
		public bool SocialNewsletterButtonEnabled { get; private set; }
	}
}
