using System;
using System.Collections;
using System.Collections.Generic;

namespace PELNEZA
{
	/// <summary>
	/// One level of the stored tree: values by key, where a part (ICanSerialize) is kept as its own
	/// dictionary and a list as a list of objects, the forms in which the tree is saved and loaded.
	/// </summary>
	public class StorageDictionary
	{
		public Dictionary<string, object> InternalDictionary { get; private set; }

		public StorageDictionary() : this(new Dictionary<string, object>())
		{
		}

		/// <summary>
		/// Works on the given dictionary itself, so what is set here lands in the tree it belongs to.
		/// </summary>
		public StorageDictionary(Dictionary<string, object> dictionary)
		{
			InternalDictionary = dictionary;
		}

		public bool Contains(string key)
		{
			return InternalDictionary.ContainsKey(key);
		}

		public void Remove(string key)
		{
			InternalDictionary.Remove(key);
		}

		/// <summary>
		/// The value under the key, or the default when the key is absent or holds null. A number
		/// stored as another numeric type is converted.
		/// </summary>
		public T Get<T>(string key, T defaultValue)
		{
			object value;
			if (!InternalDictionary.TryGetValue(key, out value) || value == null)
			{
				return defaultValue;
			}

			if (value is T)
			{
				return (T)value;
			}

			return (T)Convert.ChangeType(value, typeof(T));
		}

		/// <summary>
		/// A part is stored as the dictionary its Serialize gives, a list as a list of objects (its
		/// parts as dictionaries), any other value as it is.
		/// </summary>
		public void Set<T>(string key, T value)
		{
			InternalDictionary[key] = ToStored(value);
		}

		public void Set<T>(string key, List<T> models) where T : ICanSerialize
		{
			InternalDictionary[key] = ToStored(models);
		}

		/// <summary>
		/// Stores the value, or removes the key when the value is null.
		/// </summary>
		public void SetOrRemove<T>(string key, T value)
		{
			if (value == null)
			{
				InternalDictionary.Remove(key);
			}
			else
			{
				Set(key, value);
			}
		}

		/// <summary>
		/// The dictionary stored under the key, or a new empty one that is not stored: the part
		/// built from it is stored when its owner sets it.
		/// </summary>
		public StorageDictionary GetStorageDict(string key)
		{
			Dictionary<string, object> dictionary = Get<Dictionary<string, object>>(key, null);
			return new StorageDictionary(dictionary ?? new Dictionary<string, object>());
		}

		/// <summary>
		/// Builds each part of the list stored under the key; an absent key gives an empty list.
		/// </summary>
		public List<T> GetModels<T>(string key, Func<StorageDictionary, T> factory)
		{
			List<T> models = new List<T>();
			List<object> list = Get<List<object>>(key, null);
			if (list != null)
			{
				foreach (object item in list)
				{
					models.Add(factory(new StorageDictionary((Dictionary<string, object>)item)));
				}
			}
			return models;
		}

		private static object ToStored(object value)
		{
			if (value is ICanSerialize)
			{
				return ((ICanSerialize)value).Serialize().InternalDictionary;
			}

			if (value is StorageDictionary)
			{
				return ((StorageDictionary)value).InternalDictionary;
			}

			if (value is IList)
			{
				List<object> list = new List<object>();
				foreach (object item in (IList)value)
				{
					list.Add(ToStored(item));
				}
				return list;
			}

			return value;
		}
	}
}
