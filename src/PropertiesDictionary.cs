using System.Collections.Generic;

namespace PELNEZA
{
	/// <summary>
	/// Balance values by their full key, an entry's base key and the value's key joined by a dot
	/// ("house1.sizeU"). Subclasses fill _data and then call Initialize.
	/// </summary>
	public class PropertiesDictionary
	{
		protected Dictionary<string, string> _data;

		protected PropertiesDictionary()
		{
		}

		public PropertiesDictionary(Dictionary<string, string> data)
		{
			_data = data;
			Initialize();
		}

		public static string CombineKeys(string baseKey, string key)
		{
			return string.Concat(baseKey, ".", key);
		}

		public IEnumerable<string> Keys
		{
			get { return _data.Keys; }
		}

		public bool HasKey(string key)
		{
			return _data.ContainsKey(key);
		}

		public bool TryGetValue(string key, out string value)
		{
			return _data.TryGetValue(key, out value);
		}

		/// <summary>
		/// No data (a missing file) leaves an empty dictionary, so every look-up finds nothing.
		/// </summary>
		protected void Initialize()
		{
			if (_data == null)
			{
				_data = new Dictionary<string, string>();
			}
		}
	}
}
