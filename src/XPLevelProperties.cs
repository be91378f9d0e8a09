/*
 * Reads one XP level's balance values from the properties dictionary under its base key, all in
 * the constructor; the setters are private, so the values stay as read. Only the required XP has
 * no default in the code. Each balloon maximum falls back to its minimum, and the balloon interval
 * minimum falls back to 60 seconds.
 */
namespace PELNEZA
{
	/// <summary>
	/// One XP level, named by an entry of the game's xpLevels list: the XP at which it is reached
	/// and what a balloon pays while the player is at this level.
	/// </summary>
	[BalancePropertyClass("xpLevel")]
	public class XPLevelProperties : BaseProperties
	{
		/// <summary>
		/// Each key serves both the constructor's read and its property's BalanceProperty
		/// attribute, so renaming a constant changes both together.
		/// </summary>
		private const string RequiredXPKey = "requiredXP";
		private const string BalloonRewardXpChanceKey = "balloonRewardXpChance";
		private const string BalloonRewardCashChanceKey = "balloonRewardCashChance";
		private const string BalloonRewardGoldChanceKey = "balloonRewardGoldChance";
		private const string BalloonRewardXpMinKey = "balloonRewardXpMin";
		private const string BalloonRewardXpMaxKey = "balloonRewardXpMax";
		private const string BalloonRewardCashMinKey = "balloonRewardCashMin";
		private const string BalloonRewardCashMaxKey = "balloonRewardCashMax";
		private const string BalloonRewardGoldMinKey = "balloonRewardGoldMin";
		private const string BalloonRewardGoldMaxKey = "balloonRewardGoldMax";
		private const string BalloonRewardSecondsIntervalMinKey = "balloonRewardSecondsIntervalMin";
		private const string BalloonRewardSecondsIntervalMaxKey = "balloonRewardSecondsIntervalMax";

		public XPLevelProperties(PropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
		{
			// Read without a default, unlike every other value here.
			XP = GetProperty<long>(RequiredXPKey);
			BalloonRewardXpChance = GetProperty(BalloonRewardXpChanceKey, 0);
			BalloonRewardCashChance = GetProperty(BalloonRewardCashChanceKey, 0);
			BalloonRewardGoldChance = GetProperty(BalloonRewardGoldChanceKey, 0);
			BalloonRewardXpMin = GetProperty(BalloonRewardXpMinKey, 0);
			// A missing maximum takes the minimum read just above, which fixes the amount: a
			// minimum of 5 with no maximum gives 5 to 5. Each minimum must therefore be read
			// before its maximum.
			BalloonRewardXpMax = GetProperty(BalloonRewardXpMaxKey, BalloonRewardXpMin);
			BalloonRewardCashMin = GetProperty(BalloonRewardCashMinKey, 0);
			BalloonRewardCashMax = GetProperty(BalloonRewardCashMaxKey, BalloonRewardCashMin);
			BalloonRewardGoldMin = GetProperty(BalloonRewardGoldMinKey, 0);
			BalloonRewardGoldMax = GetProperty(BalloonRewardGoldMaxKey, BalloonRewardGoldMin);
			// Balloon seconds: with neither key set the interval is 60 to 60; a maximum given
			// without a minimum ranges from 60 up to it.
			BalloonRewardSecondsIntervalMin = GetProperty(BalloonRewardSecondsIntervalMinKey, 60);
			BalloonRewardSecondsIntervalMax = GetProperty(BalloonRewardSecondsIntervalMaxKey, BalloonRewardSecondsIntervalMin);
		}

		/// <summary>
		/// The total XP at which this level is reached (0 for the first level).
		/// </summary>
		[BalanceProperty(RequiredXPKey)]
		public long XP { get; private set; }

		/// <summary>
		/// The optional keys below match the constructor's defaults of 0, so a level may omit any
		/// of them.
		/// </summary>
		[BalanceProperty(BalloonRewardXpChanceKey, RequiredKey = false)]
		public int BalloonRewardXpChance { get; private set; }
		[BalanceProperty(BalloonRewardCashChanceKey, RequiredKey = false)]
		public int BalloonRewardCashChance { get; private set; }
		[BalanceProperty(BalloonRewardGoldChanceKey, RequiredKey = false)]
		public int BalloonRewardGoldChance { get; private set; }

		[BalanceProperty(BalloonRewardXpMinKey, RequiredKey = false)]
		public int BalloonRewardXpMin { get; private set; }
		[BalanceProperty(BalloonRewardXpMaxKey, RequiredKey = false)]
		public int BalloonRewardXpMax { get; private set; }
		[BalanceProperty(BalloonRewardCashMinKey, RequiredKey = false)]
		public int BalloonRewardCashMin { get; private set; }
		[BalanceProperty(BalloonRewardCashMaxKey, RequiredKey = false)]
		public int BalloonRewardCashMax { get; private set; }
		[BalanceProperty(BalloonRewardGoldMinKey, RequiredKey = false)]
		public int BalloonRewardGoldMin { get; private set; }
		[BalanceProperty(BalloonRewardGoldMaxKey, RequiredKey = false)]
		public int BalloonRewardGoldMax { get; private set; }

		/// <summary>
		/// Also optional; the constructor supplies 60 for the minimum and the minimum for the
		/// maximum.
		/// </summary>
		[BalanceProperty(BalloonRewardSecondsIntervalMinKey, RequiredKey = false)]
		public int BalloonRewardSecondsIntervalMin { get; private set; }
		[BalanceProperty(BalloonRewardSecondsIntervalMaxKey, RequiredKey = false)]
		public int BalloonRewardSecondsIntervalMax { get; private set; }
	}
}
