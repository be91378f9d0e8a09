namespace PELNEZA.Translation
{
	/// <summary>
	/// The name of a currency: a building material's string reference from its currency
	/// properties; cash, gold and XP, which have none, are named by the key currency_NAME.
	/// </summary>
	public class LocalizedCurrencyName : ILocalizedString
	{
		private const string KeyPrefix = "currency_";

		private ILocalizedString _localized;

		public LocalizedCurrencyName(Currency currency, Properties props)
		{
			BaseCurrencyProperties currencyProps = props.GetProperties<BaseCurrencyProperties>(currency.Name);
			_localized = Localization.Key(currencyProps != null ? currencyProps.StringReference : KeyPrefix + currency.Name);
		}

		public string Translate()
		{
			return _localized.Translate();
		}

		public override string ToString()
		{
			return "[CurrencyName=" + _localized + "]";
		}
	}
}
