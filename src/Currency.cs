using System;
using System.Globalization;

namespace PELNEZA
{
    /// <summary>
    /// An amount of one currency, named as the balance data names it. Immutable: arithmetic gives
    /// a new instance. The text form is the amount followed by the name, e.g. "10gold" or "3wood".
    /// </summary>
    public class Currency : ICanSerialize
    {
        public Currency(string name, long amount)
        {
            Name = name;
            Amount = amount;
        }

        public Currency(CurrencyType type, long amount) : this(type.GetName(), amount)
        {
        }

        /// <summary>
        /// The same currency as the given one, with another amount.
        /// </summary>
        public Currency(Currency currency, long amount) : this(currency.Name, amount)
        {
        }

        public Currency(StorageDictionary storage) : this(storage.Get<string>(NameKey, string.Empty), storage.Get<long>(AmountKey, 0L))
        {
        }

        private const string NameKey = "Name";
        private const string AmountKey = "Amount";

        public string Name { get; private set; }

        public long Amount { get; private set; }

        public static Currency Empty(string name)
        {
            return new Currency(name, 0L);
        }

        public static Currency Empty(CurrencyType type)
        {
            return new Currency(type, 0L);
        }

        public bool IsEmpty()
        {
            return Amount == 0L;
        }

        public bool IsMatchingName(CurrencyType type)
        {
            return Name == type.GetName();
        }

        public static Currency operator +(Currency a, Currency b)
        {
            return new Currency(a.Name, a.Amount + b.Amount);
        }

        public static Currency operator -(Currency a, Currency b)
        {
            return new Currency(a.Name, a.Amount - b.Amount);
        }

        public static Currency operator *(Currency a, long factor)
        {
            return new Currency(a.Name, a.Amount * factor);
        }

        /// <summary>
        /// Rounds half away from zero.
        /// </summary>
        public static Currency operator *(Currency a, float factor)
        {
            return new Currency(a.Name, (long)MathUtils.Round(a.Amount * (double)factor));
        }

        /// <summary>
        /// Integer division, truncating toward zero.
        /// </summary>
        public static Currency operator /(Currency a, long divisor)
        {
            return new Currency(a.Name, a.Amount / divisor);
        }

        /// <summary>
        /// Reads "&lt;amount&gt;&lt;name&gt;", e.g. "10gold"; surrounding spaces are ignored. Fails on
        /// empty text, a missing amount or a missing name.
        /// </summary>
        public static bool TryParse(string text, out Currency currency)
        {
            currency = null;
            if (text == null)
            {
                return false;
            }

            string trimmed = text.Trim();
            int index = 0;
            while (index < trimmed.Length && char.IsDigit(trimmed[index]))
            {
                index++;
            }

            long amount;
            if (!long.TryParse(trimmed.Substring(0, index), NumberStyles.None, CultureInfo.InvariantCulture, out amount))
            {
                return false;
            }

            string name = trimmed.Substring(index).Trim();
            if (name.Length == 0)
            {
                return false;
            }

            currency = new Currency(name, amount);
            return true;
        }

        public StorageDictionary Serialize()
        {
            var storage = new StorageDictionary();
            storage.Set<string>(NameKey, Name);
            storage.Set<long>(AmountKey, Amount);
            return storage;
        }

        public override string ToString()
        {
            return Amount.ToString(CultureInfo.InvariantCulture) + Name;
        }
    }
}
