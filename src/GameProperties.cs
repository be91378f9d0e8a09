/*
 * Reads game-wide balance settings from a combined properties dictionary under a base key and
 * exposes them as read-only properties. The constructor does all parsing up front: currencies are
 * parsed from strings, scalar and range values are read with a fallback supplied for each, the XP
 * level key list is stored, and ad provider names are turned into enum arrays. After construction,
 * setting Level looks up the previous, current and next XPLevelProperties through
 * GetLevelProperties. GetLevelProperties and the Level setter both rely on the level key list, so
 * they are only usable once the constructor has run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The xpLevels list has no property of its own; its entries are resolved one level at a time
    /// by GetLevelProperties.
    /// </summary>
    [BalancePropertyClass("game")]
	[BalanceHiddenProperty("xpLevels", typeof(List<XPLevelProperties>))]
    public class GameProperties : BaseProperties
	{
		// Keys must match those in properties file
		private const string StartCurrenciesKey = "startCurrencies";
		private const string StartHappinessKey = "startPopulationCap";
		private const string LevelsKey = "xpLevels";
		private const string MaxVideoUpspeedCostKey = "maxVideoUpspeedCost";
		private const string SessionIdleSecondsKey = "sessionIdleSeconds";
		private const string PopulationIncreaseFastRangeKey = "populationIncreaseFastRangeSeconds";
		private const string PopulationIncreaseSlowRangeKey = "populationIncreaseSlowRangeSeconds";
		private const string EmployeesIncreaseFastRangeKey = "employeesIncreaseFastRangeSeconds";
		private const string EmployeesIncreaseSlowRangeKey = "employeesIncreaseSlowRangeSeconds";
		private const string StarterDealsDurationInSecondsKey = "starterDealsDurationInSeconds";
		private const string VideoAdProviderSequenceKey = "videoAdProviderSequence";
		private const string VideoAdDailyWatchLimitKey = "videoAdDailyWatchLimit";
		private const string InterstitialAdProviderSequenceKey = "interstitialAdProviderSequence";

		/// <summary>
		/// Ordered level keys, where index 0 holds level 1. Its count is MaxLevel and sets the
		/// bounds that GetLevelProperties checks.
		/// </summary>
		private List<string> _levelKeys;

		public int Level
		{
			// With 10 level keys, setting 10 gives Previous = level 9, Current = level 10 and Next
			// = null, while setting 1 leaves Previous null. An out-of-range value throws from the
			// Current lookup, and by then Previous has already been reassigned.
			set
			{
				if (value > 1)
				{
					PreviousLevelProperties = GetLevelProperties(value - 1);
				}
				else
				{
					PreviousLevelProperties = null;
				}

				CurrentLevelProperties = GetLevelProperties(value);

				// A next level exists only while value is below the key count.
				if (value < _levelKeys.Count)
				{
					NextLevelProperties = GetLevelProperties(value + 1);
				}
				else
				{
					NextLevelProperties = null;
				}
			}
		}

		public int MaxLevel
		{
			get { return _levelKeys.Count; }
		}

		[BalanceProperty("startCurrencies")]
		public Currencies StartCurrencies { get; private set; }

		[BalanceProperty("startPopulationCap")]
		public long StartHappiness { get; private set; }

		[BalanceProperty("maxVideoUpspeedCost")]
		public Currency MaxVideoUpspeedCost { get; private set; }

		[BalanceProperty("sessionIdleSeconds")]
		public float SessionIdleSeconds { get; private set; }

		[BalanceProperty("populationIncreaseFastRangeSeconds")]
		public List<float> PopulationIncreaseFastSeconds { get; private set; }

		[BalanceProperty("populationIncreaseSlowRangeSeconds")]
		public List<float> PopulationIncreaseSlowSeconds { get; private set; }

		[BalanceProperty("employeesIncreaseFastRangeSeconds")]
		public List<float> EmployeesIncreaseFastSeconds { get; private set; }

		[BalanceProperty("employeesIncreaseSlowRangeSeconds")]
		public List<float> EmployeesIncreaseSlowSeconds { get; private set; }

		public XPLevelProperties PreviousLevelProperties { get; private set; }
		public XPLevelProperties CurrentLevelProperties { get; private set; }
		public XPLevelProperties NextLevelProperties { get; private set; }

		[BalanceProperty("starterDealsDurationInSeconds")]
		public int StarterDealsDuration { get; private set; }

		[BalanceProperty("videoAdProviderSequence", ParseType = typeof(List<string>))]
		public AdProviderType[] VideoAdProviderSequence { get; private set; }

		[BalanceProperty("interstitialAdProviderSequence", ParseType = typeof(List<string>))]
		public AdProviderType[] InterstitialAdProviderSequence { get; private set; }

		[BalanceProperty("videoAdDailyWatchLimit")]
		public int VideoAdDailyWatchLimit { get; private set; }

		public GameProperties(CombinedPropertiesDictionary propDict, String baseKey, FeatureFlagsProperties featureFlags)
			: base(propDict, baseKey)
		{
			Currencies startCurrencies;
			// If parsing fails, the error is logged and StartCurrencies is left unassigned rather
			// than throwing.
			if (Currencies.TryParse(GetProperty<String>(StartCurrenciesKey, string.Empty), out startCurrencies))
			{
				StartCurrencies = startCurrencies;
			}
			else
			{
				Debug.LogErrorFormat("Failed to parse '{0}.{1}'", baseKey, StartCurrenciesKey);
			}

			Currency maxVideoUpspeedCost;
			if (Currency.TryParse(GetProperty<String>(MaxVideoUpspeedCostKey, string.Empty), out maxVideoUpspeedCost))
			{
				MaxVideoUpspeedCost = maxVideoUpspeedCost;
			}
			else
			{
				Debug.LogErrorFormat("Failed to parse '{0}'", PropertiesDictionary.CombineKeys(baseKey, MaxVideoUpspeedCostKey));
			}

			StartHappiness = GetProperty<long>(StartHappinessKey, 0);
			SessionIdleSeconds = GetProperty<float>(SessionIdleSecondsKey, float.MaxValue);
			StarterDealsDuration = GetProperty<int>(StarterDealsDurationInSecondsKey, 1);

			// Each fallback range is a two-element list of seconds, such as {1, 5}. Nothing here
			// checks the length or order of values read from the file.
			PopulationIncreaseFastSeconds = GetProperty<List<float>>(PopulationIncreaseFastRangeKey, new List<float>() { 1, 5 });
			PopulationIncreaseSlowSeconds = GetProperty<List<float>>(PopulationIncreaseSlowRangeKey, new List<float>() { 10, 30 });
			EmployeesIncreaseFastSeconds = GetProperty<List<float>>(EmployeesIncreaseFastRangeKey, new List<float>() { 1, 5 });
			EmployeesIncreaseSlowSeconds = GetProperty<List<float>>(EmployeesIncreaseSlowRangeKey, new List<float>() { 10, 30 });

			// With the empty fallback, MaxLevel is 0 and every GetLevelProperties call throws.
			_levelKeys = GetProperty<List<String>>(LevelsKey, new List<string>());

			var videoAdProviderKeys = GetProperty<List<String>>(VideoAdProviderSequenceKey, new List<String>());
			var videoAdProviderCount = videoAdProviderKeys.Count;
			var videoAdProviderList = new List<AdProviderType>(videoAdProviderCount);
			// Names are parsed case-insensitively. An unknown name is logged with its index and
			// skipped, so the array can be shorter than the configured list while keeping the
			// order of valid entries.
			for (int i = 0; i < videoAdProviderCount; ++i)
			{
				var providerString = videoAdProviderKeys[i];
				try
				{
					var providerType = (AdProviderType)Enum.Parse(typeof(AdProviderType), providerString, true);
					videoAdProviderList.Add(providerType);
				}
				catch (ArgumentException)
				{
					UnityEngine.Debug.LogErrorFormat("Failed to parse provider '{0}' (index {1}) in {2}.",
						providerString, i, PropertiesDictionary.CombineKeys(BaseKey, VideoAdProviderSequenceKey));
				}
			}
			VideoAdProviderSequence = videoAdProviderList.ToArray();

			var interstitialAdProviderKeys = GetProperty<List<String>>(InterstitialAdProviderSequenceKey, new List<String>());
			var interstitialAdProviderCount = interstitialAdProviderKeys.Count;
			var interstitialAdProviderList = new List<AdProviderType>(interstitialAdProviderCount);
			// This follows the same parse-log-skip pattern as the video sequence, applied to the
			// interstitial key.
			for (int i = 0; i < interstitialAdProviderCount; ++i)
			{
				var providerString = interstitialAdProviderKeys[i];
				try
				{
					var providerType = (AdProviderType)Enum.Parse(typeof(AdProviderType), providerString, true);
					interstitialAdProviderList.Add(providerType);
				}
				catch (ArgumentException)
				{
					UnityEngine.Debug.LogErrorFormat("Failed to parse provider '{0}' (index {1}) in {2}.",
						providerString, i, PropertiesDictionary.CombineKeys(BaseKey, InterstitialAdProviderSequenceKey));
				}
			}
			InterstitialAdProviderSequence = interstitialAdProviderList.ToArray();

			// The fallback limit is 0 when the key is absent.
			VideoAdDailyWatchLimit = GetProperty<int>(VideoAdDailyWatchLimitKey, 0);
		}

		/// <summary>
		/// Levels are 1-based, so level 3 reads _levelKeys[2]. A new XPLevelProperties is built on
		/// every call and nothing is cached. The range check runs before the int cast, so the cast
		/// cannot overflow.
		/// </summary>
		public XPLevelProperties GetLevelProperties(long level)
        {
            if (level <= 0 || level > _levelKeys.Count)
            {
                throw new ArgumentOutOfRangeException("level", String.Format("GameProperties Level '{0}' is out of bounds.", level));
            }

            return new XPLevelProperties(_propsDict, _levelKeys[((int)level) - 1]);
        }
    }
}
