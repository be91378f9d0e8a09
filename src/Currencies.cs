using System;
using System.Collections.Generic;
using System.Text;

namespace PELNEZA
{
    /// <summary>
    /// A set of amounts by currency name, in the order the names were first added. A name stays
    /// in the set even when its amount is zero. Immutable: arithmetic gives a new instance. The text form is a comma separated list of currencies, e.g. "100cash,5gold";
    /// empty text is the empty set.
    /// </summary>
    public class Currencies : ICanSerialize
    {
        private readonly List<Currency> _currencies = new List<Currency>();

        public Currencies()
        {
        }

        /// <summary>
        /// Each key of the storage is a currency's name, its value the amount.
        /// </summary>
        public Currencies(StorageDictionary storage)
        {
            foreach (string name in storage.InternalDictionary.Keys)
            {
                Add(name, storage.Get<long>(name, 0L));
            }
        }

        public Currencies(Currency currency)
        {
            Add(currency.Name, currency.Amount);
        }

        public Currencies(IEnumerable<Currency> currencies)
        {
            foreach (Currency currency in currencies)
            {
                Add(currency.Name, currency.Amount);
            }
        }

        public Currencies(CurrencyType type1, long amount1, CurrencyType type2, long amount2, CurrencyType type3, long amount3)
        {
            Add(type1.GetName(), amount1);
            Add(type2.GetName(), amount2);
            Add(type3.GetName(), amount3);
        }

        public int KeyCount
        {
            get { return _currencies.Count; }
        }

        public string GetKey(int index)
        {
            return _currencies[index].Name;
        }

        public Currency GetCurrency(int index)
        {
            return _currencies[index];
        }

        /// <summary>
        /// The amount of that currency, as a Currency; an empty one when the set lacks it.
        /// </summary>
        public Currency GetCurrency(string name)
        {
            return new Currency(name, GetValue(name));
        }

        public Currency GetCurrency(CurrencyType type)
        {
            return GetCurrency(type.GetName());
        }

        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        public long GetValue(string name)
        {
            int index = IndexOf(name);
            return index >= 0 ? _currencies[index].Amount : 0L;
        }

        public long GetValue(CurrencyType type)
        {
            return GetValue(type.GetName());
        }

        /// <summary>
        /// True when every amount is zero.
        /// </summary>
        public bool IsEmpty()
        {
            foreach (Currency currency in _currencies)
            {
                if (!currency.IsEmpty())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when this set holds another amount of the named currency than the other set.
        /// </summary>
        public bool HasChanged(Currencies other, string name)
        {
            return GetValue(name) != other.GetValue(name);
        }

        /// <summary>
        /// Each amount is limited to the other set's amount of the same currency, e.g. 150cash
        /// capped by 100cash gives 100cash.
        /// </summary>
        public Currencies Cap(Currencies max)
        {
            var result = new Currencies();
            foreach (Currency currency in _currencies)
            {
                result.Add(currency.Name, Math.Min(currency.Amount, max.GetValue(currency.Name)));
            }
            return result;
        }

        public static Currencies operator +(Currencies a, Currencies b)
        {
            var result = a.Copy();
            foreach (Currency currency in b._currencies)
            {
                result.Add(currency.Name, currency.Amount);
            }
            return result;
        }

        public static Currencies operator -(Currencies a, Currencies b)
        {
            var result = a.Copy();
            foreach (Currency currency in b._currencies)
            {
                result.Add(currency.Name, -currency.Amount);
            }
            return result;
        }

        public static Currencies operator *(Currencies a, long factor)
        {
            var result = new Currencies();
            foreach (Currency currency in a._currencies)
            {
                result.Add(currency.Name, currency.Amount * factor);
            }
            return result;
        }

        /// <summary>
        /// Each amount is divided and truncated toward zero, e.g. 420cash / 4 gives 105cash.
        /// </summary>
        public static Currencies operator /(Currencies a, decimal divisor)
        {
            var result = new Currencies();
            foreach (Currency currency in a._currencies)
            {
                result.Add(currency.Name, (long)(currency.Amount / divisor));
            }
            return result;
        }

        /// <summary>
        /// Reads currencies separated by commas, each as Currency.TryParse reads it. A name given
        /// twice adds up. Empty text gives the empty set; any bad entry fails the whole text.
        /// </summary>
        public static bool TryParse(string text, out Currencies currencies)
        {
            currencies = null;
            if (text == null)
            {
                return false;
            }

            var result = new Currencies();
            if (text.Trim().Length > 0)
            {
                foreach (string part in text.Split(','))
                {
                    Currency currency;
                    if (!Currency.TryParse(part, out currency))
                    {
                        return false;
                    }
                    result.Add(currency.Name, currency.Amount);
                }
            }

            currencies = result;
            return true;
        }

        public StorageDictionary Serialize()
        {
            var storage = new StorageDictionary();
            foreach (Currency currency in _currencies)
            {
                storage.Set<long>(currency.Name, currency.Amount);
            }
            return storage;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            for (int i = 0; i < _currencies.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }
                builder.Append(_currencies[i]);
            }
            return builder.ToString();
        }

        private Currencies Copy()
        {
            var result = new Currencies();
            result._currencies.AddRange(_currencies);
            return result;
        }

        private int IndexOf(string name)
        {
            for (int i = 0; i < _currencies.Count; i++)
            {
                if (_currencies[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds the amount to the named currency, adding the name at the end when it is new.
        /// </summary>
        private void Add(string name, long amount)
        {
            int index = IndexOf(name);
            if (index >= 0)
            {
                _currencies[index] = new Currency(name, _currencies[index].Amount + amount);
            }
            else
            {
                _currencies.Add(new Currency(name, amount));
            }
        }
    }
}
