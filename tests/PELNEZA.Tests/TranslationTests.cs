/*
 * Checks how localized strings become text: patterns filled with literals and numbers, number,
 * currency, percentage and time span formatting, plural forms, labels that follow a language
 * change, and what happens when a key or a language has no strings. Each test starts in the
 * default language with an engine log listener attached. Dispose detaches the listener and
 * restores the resources folder and the language, so a test that points at its own strings folder
 * or switches language leaves nothing behind. Reports about missing strings are checked through
 * the collected log lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELNEZA;
using PELNEZA.Translation;
using UnityEngine;
using Xunit;

public class TranslationTests : IDisposable
{
	/// <summary>
	/// Holds the text of every engine log message raised during the test; the tests search it for
	/// the missing-key and missing-language reports.
	/// </summary>
	private readonly List<string> _log = new List<string>();
	/// <summary>
	/// Saved at construction so that Dispose can restore it after a test points the resources at a
	/// temporary folder.
	/// </summary>
	private readonly string _resourcesFolder = Resources.Folder;

	public TranslationTests()
	{
		// The language is static, so it is reset here in case an earlier test left another one
		// set.
		Localization.Language = Localization.DefaultLanguage;
		Application.logMessageReceived += OnLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Resources.Folder = _resourcesFolder;
		Localization.Language = Localization.DefaultLanguage;
	}

	private void OnLog(string condition, string stackTrace, LogType type)
	{
		_log.Add(condition);
	}

	[Fact]
	public void FormatFillsTranslatedPatternWithLiteralsAndNumbers()
	{
		Assert.Equal("Your friend code: AB-12", Localization.Format(
			Localization.Key("loading_screen.social_your_friendcode"), Localization.Literal("AB-12")).Translate());
		// The integer 12500 comes out grouped with a comma, as 12,500, inside the English pattern.
		Assert.Equal("Residents: 3/12,500", Localization.Format(
			Localization.Key("BUILDING_INFO_TENANTS_LABEL"), Localization.Integer(3), Localization.Integer(12500)).Translate());
	}

	[Fact]
	public void NumbersCurrencyPercentageAndTimeSpansAreFormatted()
	{
		Assert.Equal("1,234,567", Localization.Integer(1234567L).Translate());
		Assert.Equal("2,500", new LocalizedCurrency(new Currency(CurrencyType.Cash, 2500)).Translate());
		Assert.Equal("75%", Localization.Percentage(75).Translate());

		// The span is 1 hour, 30 minutes and 5 seconds: the short forms drop the seconds, while
		// the full form keeps them.
		TimeSpan span = new TimeSpan(0, 1, 30, 5);
		Assert.Equal("1h 30m", Localization.TimeSpan(span).Translate());
		Assert.Equal("1 hour 30 minutes", Localization.TimeSpan(span, false).Translate());
		Assert.Equal("1h 30m 5s", Localization.FullTimeSpan(span, true).Translate());
		// A zero unit between two others is left out; an empty span shows zero seconds.
		Assert.Equal("2 days 5 seconds", Localization.FullTimeSpan(new TimeSpan(2, 0, 0, 5), false).Translate());
		Assert.Equal("0s", Localization.TimeSpan(TimeSpan.Zero).Translate());
	}

	[Fact]
	public void PluralKeyPicksTheFormByCount()
	{
		Assert.Equal("1 resident needs a job. Build a Shop!", Localization.Format(
			Localization.PluralKey("city_advisor_jobs_needed", 1), Localization.Integer(1), Localization.Literal("Shop")).Translate());
		Assert.Equal("3 residents need jobs. Build a Shop!", Localization.Format(
			Localization.PluralKey("city_advisor_jobs_needed", 3), Localization.Integer(3), Localization.Literal("Shop")).Translate());
	}

	[Fact]
	public void LocalizedTextShowsItsStringAndFollowsTheLanguage()
	{
		string folder = Path.Combine(Path.GetTempPath(), "PELNEZA-strings-" + Guid.NewGuid());
		Directory.CreateDirectory(Path.Combine(folder, "Strings"));
		// Writes a German strings file in properties format, "key = pattern", that holds only this
		// one key.
		File.WriteAllText(Path.Combine(folder, "Strings", "de.properties"), "shop_building_info_cost = Kosten: {0}\n");

		LocalizedText label = new GameObject("Label").AddComponent<LocalizedText>();
		LocalizedText hidden = new GameObject("Hidden").AddComponent<LocalizedText>();
		ILocalizedString cost = Localization.Format(Localization.Key("shop_building_info_cost"), Localization.Integer(1500));
		label.LocalizedString = cost;
		hidden.LocalizedString = cost;
		Assert.Equal("Cost: 1,500", label.GetComponent<UnityEngine.UI.Text>().text);

		// The second label is made inactive before the switch, so it is not active when the
		// language changes.
		hidden.gameObject.SetActive(false);
		Resources.Folder = folder;
		Localization.Language = "de";
		// The active label updates as soon as the language is set, and German grouping turns 1500
		// into 1.500.
		Assert.Equal("Kosten: 1.500", label.GetComponent<UnityEngine.UI.Text>().text);

		// A label that was hidden during the change shows the new language once it is shown again.
		hidden.gameObject.SetActive(true);
		Assert.Equal("Kosten: 1.500", hidden.GetComponent<UnityEngine.UI.Text>().text);
		Directory.Delete(folder, true);
	}

	[Fact]
	public void MissingKeyShowsTheKeyAndIsLoggedOnce()
	{
		ILocalizedString missing = Localization.Key("no_such_key");
		Assert.Equal("no_such_key", missing.Translate());
		Assert.Equal("no_such_key", missing.Translate());
		// The key was translated twice, yet only one log line may name it.
		Assert.Single(_log.FindAll(line => line.Contains("no_such_key")));
	}

	[Fact]
	public void LanguageWithoutStringsShowsTheEnglishOnes()
	{
		// A language that has no strings falls back to English, and the fallback is logged with
		// the language code in quotes.
		Localization.Language = "fr";
		Assert.Equal("Cancel", Localization.Key("ALERT_GENERIC_CANCEL").Translate());
		Assert.Contains(_log, line => line.Contains("'fr'"));
	}

	[Fact]
	public void EveryStringReferenceOfTheShippedBalanceHasAString()
	{
		// Reads the shipped balance in properties format. Every value under a key ending in
		// .stringReference is a string key, and it is translated only so that a failed lookup gets
		// logged.
		Dictionary<string, string> balance = Parser.ParsePropertyFileFormat(Resources.Load<TextAsset>("balance.v0").text);
		foreach (KeyValuePair<string, string> entry in balance)
		{
			if (entry.Key.EndsWith(".stringReference"))
			{
				Localization.Key(entry.Value).Translate();
			}
		}
		// Any lookup that failed above would have left a log line starting with "Missing string".
		Assert.DoesNotContain(_log, line => line.StartsWith("Missing string"));
	}

	[Fact]
	public void CurrencyNameComesFromItsPropertiesOrItsType()
	{
		Properties props = new Properties(null, 0);
		// One currency is built from an id and one from a type, and both get a display name; the
		// Gold type shows as Diamonds.
		Assert.Equal("Wood", new LocalizedCurrencyName(new Currency("wood", 3), props).Translate());
		Assert.Equal("Diamonds", new LocalizedCurrencyName(new Currency(CurrencyType.Gold, 3), props).Translate());
	}
}
