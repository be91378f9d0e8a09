using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// The video ad that the HUD offers: what watching it pays, and how long after one the next
	/// is offered.
	/// </summary>
	[BalancePropertyClass("videoAds", true)]
	public class VideoAdsProperties : BaseProperties
	{
		private const string RewardKey = "reward";
		private const string CooldownSecondsKey = "cooldownSeconds";

		public VideoAdsProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
		{
			Currencies reward;
			// A parse failure is logged and leaves Reward unassigned.
			if (Currencies.TryParse(GetProperty(RewardKey, string.Empty, true), out reward))
			{
				Reward = reward;
			}
			else
			{
				Debug.LogErrorFormat("Failed to parse '{0}'", PropertiesDictionary.CombineKeys(baseKey, RewardKey));
			}
			CooldownSeconds = GetProperty(CooldownSecondsKey, 0f);
		}

		[BalanceProperty(RewardKey)]
		public Currencies Reward { get; private set; }

		[BalanceProperty(CooldownSecondsKey, RequiredKey = false)]
		public float CooldownSeconds { get; private set; }
	}
}
