using System.Collections.Generic;

namespace PELNEZA
{
	/// <summary>
	/// Several dictionaries read as one. A key present in an earlier dictionary wins over the later
	/// ones, so the server's overriding values come first and the balance file last.
	/// </summary>
	public class CombinedPropertiesDictionary : PropertiesDictionary
	{
		public CombinedPropertiesDictionary(params PropertiesDictionary[] dictionaries)
		{
			_data = new Dictionary<string, string>();
			for (int i = dictionaries.Length - 1; i >= 0; i--)
			{
				PropertiesDictionary dictionary = dictionaries[i];
				foreach (string key in dictionary.Keys)
				{
					string value;
					dictionary.TryGetValue(key, out value);
					_data[key] = value;
				}
			}
		}
	}
}
