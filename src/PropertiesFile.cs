/*
 * Loads properties text by name, parses it into the inherited _data dictionary and then calls
 * Initialize. Text from LoadFromFile is used when it is non-empty and sets IsExternal. Otherwise a
 * versioned TextAsset is loaded from Resources.
 */
using UnityEngine;

namespace PELNEZA
{
	public class PropertiesFile : PropertiesDictionary
	{
		public PropertiesFile(string fileName, int version)
		{
			string fileData = LoadFromFile(fileName);

			IsExternal = !string.IsNullOrEmpty(fileData);

			if(!IsExternal)
			{
				fileData = LoadFromAsset(fileName, version);
			}

			_data = Parser.ParsePropertyFileFormat(fileData);

			Initialize();
		}

		public bool IsExternal { get; private set; }

		private string LoadFromAsset(string assetName, int version)
		{
			// For example, name 'units' with version 3 loads resource 'units.v3.properties'. A
			// missing asset is logged and parsed as empty text, which gives no properties.
			string textAssetName = string.Concat(assetName, ".v", version, ".properties");
			TextAsset asset = Resources.Load<TextAsset>(textAssetName);
			if (asset == null)
			{
				Debug.LogErrorFormat("Unable to open TextAsset {0}.properties.", assetName);
				return string.Empty;
			}

			return asset.text;
		}

		private string LoadFromFile(string fileName)
		{
			return null;
		}
	}
}
