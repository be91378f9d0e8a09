/*
 * Wraps a currency amount as a localized integer string, reading the amount once when constructed
 * and passing translation straight to that inner string.
 */
using UnityEngine;
using PELNEZA.Translation;

namespace PELNEZA
{
	public class LocalizedCurrency : ILocalizedString
	{
		private ILocalizedString _localized;

		public LocalizedCurrency(Currency currency)
		{
			_localized = Localization.Integer(currency.Amount);
		}

		public LocalizedCurrency(Currencies currency, CurrencyType type)
		{
			_localized = Localization.Integer(currency.GetValue(type));
		}

		public override string ToString()
		{
			// Gives a debug form that embeds the inner string's ToString, not its translation.
			return "[CurrencyAmount=" + _localized + "]";
		}

		public string Translate()
		{
			return _localized.Translate();
		}
	}
}
