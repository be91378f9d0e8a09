using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace IXBERO.Storage
{
	/// <summary>
	/// One storage section: a tree of dictionaries kept in its own file under
	/// Application.persistentDataPath, read from the file on first use and written by SaveAll.
	/// </summary>
	public class Storage
	{
		private static readonly Dictionary<StorageLifecycle, Storage> Sections = new Dictionary<StorageLifecycle, Storage>();

		/// <summary>
		/// The last trouble with the files: a section that could not be read (it starts empty), or
		/// a save that found the disk full.
		/// </summary>
		public static StorageWarning Warning { get; private set; }

		public Dictionary<string, object> Root { get; private set; }

		private readonly string _path;

		private Storage(StorageLifecycle lifecycle, string folder)
		{
			_path = Path.Combine(folder, lifecycle + ".json");
			Root = new Dictionary<string, object>();

			if (!File.Exists(_path))
			{
				return;
			}

			try
			{
				Root = StorageFile.Read(File.ReadAllBytes(_path));
			}
			catch (Exception e)
			{
				Warning = StorageWarning.ReadFailed;
				Debug.LogError("Storage: could not read " + _path + ": " + e.Message);
			}
		}

		/// <summary>
		/// The section, loaded from its file on first use.
		/// </summary>
		public static Storage Get(StorageLifecycle lifecycle)
		{
			Storage storage;
			if (!Sections.TryGetValue(lifecycle, out storage))
			{
				storage = new Storage(lifecycle, Application.persistentDataPath);
				Sections[lifecycle] = storage;
			}
			return storage;
		}

		/// <summary>
		/// The dictionary stored under the key, or a new empty one that is kept under that key.
		/// </summary>
		public Dictionary<string, object> GetDictionary(string key)
		{
			object value;
			Root.TryGetValue(key, out value);
			Dictionary<string, object> dictionary = value as Dictionary<string, object>;
			if (dictionary == null)
			{
				dictionary = new Dictionary<string, object>();
				Root[key] = dictionary;
			}
			return dictionary;
		}

		/// <summary>
		/// Writes every section to its file. A failed write is logged.
		/// </summary>
		public static void SaveAll()
		{
			foreach (StorageLifecycle lifecycle in Enum.GetValues(typeof(StorageLifecycle)))
			{
				Get(lifecycle).Save();
			}
		}

		/// <summary>
		/// Empties the Game section; the Forever section is kept.
		/// </summary>
		public static void NewGame()
		{
			Get(StorageLifecycle.Game).Root.Clear();
		}

		private void Save()
		{
			try
			{
				File.WriteAllBytes(_path, StorageFile.Write(Root));
			}
			catch (IOException e)
			{
				if (IsDiskFull(e))
				{
					Warning = StorageWarning.DiskFull;
				}
				Debug.LogError("Storage: could not write " + _path + ": " + e.Message);
			}
		}

		private static bool IsDiskFull(IOException e)
		{
			const int ENOSPC = 28;
			return e.HResult == ENOSPC;
		}
	}
}
