/*
 * Reads two notification settings from the balance properties under the notifications key: the
 * consent request level and a minimum time in seconds.
 */
namespace PELNEZA {
	[BalancePropertyClass("notifications", true)]
	public class NotificationProperties : BaseProperties {
		public NotificationProperties(CombinedPropertiesDictionary propDict, string baseKey) : base(propDict, baseKey) {
			// Defaults apply when a key is missing: level 1 and zero seconds.
			ConsentRequestLevel = GetProperty(ConsentRequestLevelKey, 1L, false);
			MinTimeSeconds = GetProperty(MinTimeSecondsKey, 0, false);
		}

		private const string ConsentRequestLevelKey = "consentRequestLevel";

		[BalanceProperty(ConsentRequestLevelKey)]
		public long ConsentRequestLevel { get; private set; }

		public const string MinTimeSecondsKey = "minTimeSeconds";

		[BalanceProperty(MinTimeSecondsKey)]
		public int MinTimeSeconds { get; private set; }
	}
}
