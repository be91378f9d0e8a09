using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace PELNEZA.Translation
{
	/// <summary>
	/// Makes the game's texts. The strings of a language are read from the properties file
	/// Resources/Strings/LANGUAGE; a key that the file lacks shows as the key itself and is logged
	/// once. Numbers are written in the culture of the current language.
	/// </summary>
	public static class Localization
	{
		public const string DefaultLanguage = "en";
		private const string StringsFolder = "Strings/";
		private const string PluralOneSuffix = "_one";
		private const string PluralOtherSuffix = "_other";

		private static string _language = DefaultLanguage;
		private static Dictionary<string, string> _strings;
		private static CultureInfo _culture;
		private static HashSet<string> _loggedMissingKeys = new HashSet<string>();

		public delegate void LanguageChangedEventHandler();
		public static event LanguageChangedEventHandler LanguageChangedEvent;
		private static void FireLanguageChangedEvent()
		{
			if (LanguageChangedEvent != null)
			{
				LanguageChangedEvent();
			}
		}

		/// <summary>
		/// The current language as a culture identifier ("en"), which Settings keeps as its
		/// CultureIdentifier. Its strings are read on first use; a change tells LanguageChangedEvent.
		/// </summary>
		public static string Language
		{
			get { return _language; }
			set
			{
				if (value == _language)
				{
					return;
				}
				_language = value;
				_strings = null;
				_culture = null;
				_loggedMissingKeys.Clear();
				FireLanguageChangedEvent();
			}
		}

		/// <summary>
		/// The culture that numbers are written in; an identifier that names no culture writes them
		/// as the invariant culture does.
		/// </summary>
		private static CultureInfo Culture
		{
			get
			{
				if (_culture == null)
				{
					try
					{
						_culture = CultureInfo.GetCultureInfo(_language);
					}
					catch (CultureNotFoundException)
					{
						Debug.LogWarningFormat("Language '{0}' names no culture; numbers are written invariantly.", _language);
						_culture = CultureInfo.InvariantCulture;
					}
				}
				return _culture;
			}
		}

		public static ILocalizedString Key(string key)
		{
			return new LocalizedValue("Key=" + key, () => Lookup(key));
		}

		/// <summary>
		/// The key's form for the count: KEY_one for one, KEY_other for any other count (the English
		/// rule).
		/// </summary>
		public static ILocalizedString PluralKey(string key, int count)
		{
			return Key(key + (count == 1 ? PluralOneSuffix : PluralOtherSuffix));
		}

		public static ILocalizedString Literal(string text)
		{
			return new LocalizedValue("Literal=" + text, () => text);
		}

		/// <summary>
		/// The translated pattern with {0}, {1} ... replaced by the translated arguments.
		/// </summary>
		public static ILocalizedString Format(ILocalizedString pattern, params ILocalizedString[] args)
		{
			return new LocalizedValue("Format=" + pattern + "," + string.Join<ILocalizedString>(",", args), () =>
			{
				object[] texts = new object[args.Length];
				for (int i = 0; i < args.Length; ++i)
				{
					texts[i] = args[i].Translate();
				}
				return string.Format(Culture, pattern.Translate(), texts);
			});
		}

		public static ILocalizedString Concat(params ILocalizedString[] parts)
		{
			return new LocalizedConcat(parts);
		}

		/// <summary>
		/// The number with the culture's digit grouping, as "12,500" in English.
		/// </summary>
		public static ILocalizedString Integer(long value)
		{
			return new LocalizedValue("Integer=" + value, () => value.ToString("N0", Culture));
		}

		/// <summary>
		/// A currency's amount, written as Integer writes it; its kind is shown by the icon beside it.
		/// </summary>
		public static ILocalizedString Currency(Currency currency)
		{
			long amount = currency.Amount;
			return new LocalizedValue("Currency=" + currency, () => amount.ToString("N0", Culture));
		}

		/// <summary>
		/// A whole percentage, given as 75 for 75 percent, written as the culture writes it ("75%").
		/// </summary>
		public static ILocalizedString Percentage(int percent)
		{
			return new LocalizedValue("Percentage=" + percent, () => (percent / 100.0).ToString("P0", Culture));
		}

		/// <summary>
		/// The two largest units of the span from its largest nonzero one, as "1h 30m" or
		/// "2m 5s"; unabbreviated they are words ("1 hour 30 minutes").
		/// </summary>
		public static ILocalizedString TimeSpan(TimeSpan span, bool abbreviated = true)
		{
			return TimeSpanUnits(span, abbreviated, false);
		}

		/// <summary>
		/// Every nonzero unit of the span, as "1d 3h 20m 5s".
		/// </summary>
		public static ILocalizedString FullTimeSpan(TimeSpan span, bool abbreviated)
		{
			return TimeSpanUnits(span, abbreviated, true);
		}

		private static ILocalizedString TimeSpanUnits(TimeSpan span, bool abbreviated, bool full)
		{
			// Whole units; a part of a second is left out.
			int[] amounts = { span.Days, span.Hours, span.Minutes, span.Seconds };
			string[] units = { "time_day", "time_hour", "time_minute", "time_second" };

			// The largest nonzero unit, or seconds when the span is shorter than a second.
			int first = 0;
			while (first < amounts.Length - 1 && amounts[first] == 0)
			{
				++first;
			}
			int end = full ? amounts.Length : Math.Min(amounts.Length, first + 2);

			List<ILocalizedString> parts = new List<ILocalizedString>();
			for (int i = first; i < end; ++i)
			{
				if (amounts[i] == 0 && i != first)
				{
					continue;
				}
				if (parts.Count > 0)
				{
					parts.Add(Literal(" "));
				}
				ILocalizedString unit = abbreviated ? Key(units[i] + "_short") : PluralKey(units[i], amounts[i]);
				parts.Add(Format(unit, Integer(amounts[i])));
			}
			return Concat(parts.ToArray());
		}

		private static string Lookup(string key)
		{
			if (_strings == null)
			{
				_strings = Load(_language);
			}

			string text;
			if (_strings.TryGetValue(key, out text))
			{
				return text;
			}
			if (_loggedMissingKeys.Add(key))
			{
				Debug.LogWarningFormat("Missing string '{0}' in language '{1}'", key, _language);
			}
			return key;
		}

		private static Dictionary<string, string> Load(string language)
		{
			TextAsset file = Resources.Load<TextAsset>(StringsFolder + language);
			if (file == null && language != DefaultLanguage)
			{
				Debug.LogWarningFormat("No strings for language '{0}'; the English ones are shown.", language);
				file = Resources.Load<TextAsset>(StringsFolder + DefaultLanguage);
			}
			if (file == null)
			{
				Debug.LogError("No strings file in Resources/" + StringsFolder);
				return new Dictionary<string, string>();
			}
			return Parser.ParsePropertyFileFormat(file.text);
		}

		/// <summary>
		/// A text made when it is translated, so it follows the language.
		/// </summary>
		private class LocalizedValue : ILocalizedString
		{
			private string _description;
			private Func<string> _translate;

			public LocalizedValue(string description, Func<string> translate)
			{
				_description = description;
				_translate = translate;
			}

			public string Translate()
			{
				return _translate();
			}

			public override string ToString()
			{
				return "[" + _description + "]";
			}
		}
	}
}
