using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// One entry of the balance: the values kept under its base key ("house1.sizeU" for the key
	/// "sizeU" of the entry "house1"). Lists are written comma-separated, booleans as true/false or
	/// as a number (0 is false).
	/// </summary>
	public abstract class BaseProperties
	{
		private const string TypeKey = "type";

		protected PropertiesDictionary _propsDict;

		protected BaseProperties(PropertiesDictionary propsDict, string baseKey)
		{
			_propsDict = propsDict;
			BaseKey = baseKey;
			Type = GetProperty<string>(TypeKey, string.Empty, false);
		}

		public string BaseKey { get; private set; }

		/// <summary>
		/// The kind of entry where one class covers several ("residential", "commercial" ... for
		/// buildings); empty when the entry names none.
		/// </summary>
		public string Type { get; private set; }

		protected bool HasProperty(string key)
		{
			return _propsDict.HasKey(PropertiesDictionary.CombineKeys(BaseKey, key));
		}

		/// <summary>
		/// A required value: its absence is reported, and the type's default is returned.
		/// </summary>
		protected T GetProperty<T>(string key)
		{
			return GetProperty(key, default(T), true);
		}

		protected T GetProperty<T>(string key, T defaultValue)
		{
			return GetProperty(key, defaultValue, false);
		}

		/// <summary>
		/// A missing key gives the default, reported when the key is required. A value that does
		/// not read as T is reported with its full key, and gives the default too.
		/// </summary>
		protected T GetProperty<T>(string key, T defaultValue, bool required)
		{
			string fullKey = PropertiesDictionary.CombineKeys(BaseKey, key);
			string text;
			if (!_propsDict.TryGetValue(fullKey, out text))
			{
				if (required)
				{
					Debug.LogErrorFormat("Balance key '{0}' is missing.", fullKey);
				}
				return defaultValue;
			}

			object value;
			if (!TryParse(text, typeof(T), out value))
			{
				Debug.LogErrorFormat("Balance value '{0}' = '{1}' is not a {2}.", fullKey, text, TypeName(typeof(T)));
				return defaultValue;
			}
			return (T)value;
		}

		private static bool TryParse(string text, Type type, out object value)
		{
			value = null;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type itemType = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				if (text.Trim().Length > 0)
				{
					foreach (string part in text.Split(','))
					{
						object item;
						if (!TryParse(part.Trim(), itemType, out item))
						{
							return false;
						}
						list.Add(item);
					}
				}
				value = list;
				return true;
			}

			if (type == typeof(bool))
			{
				bool flag;
				long number;
				if (bool.TryParse(text, out flag))
				{
					value = flag;
				}
				else if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				{
					value = number != 0;
				}
				return value != null;
			}

			try
			{
				value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
				return true;
			}
			catch (Exception e) when (e is FormatException || e is OverflowException)
			{
				return false;
			}
		}

		private static string TypeName(Type type)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return "list of " + TypeName(type.GetGenericArguments()[0]);
			}
			return type.Name;
		}
	}
}
