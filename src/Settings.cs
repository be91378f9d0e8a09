using PELNEZA.Translation;

namespace PELNEZA
{
	/// <summary>
	/// The player's settings: music, sound effects, notifications and language, kept in their own
	/// storage dictionary under Forever.
	/// </summary>
	public class Settings : ICanSerialize
	{
		/**** PUBLIC VARIABLES ****/
		public delegate void SettingChangedEventHandler();
		/// <summary>Fires when any setting changes value.</summary>
		public event SettingChangedEventHandler SettingChangedEvent;

		public delegate void NotificationsOnChangedEventHandler();
		/// <summary>Fires when NotificationsOn changes value.</summary>
		public event NotificationsOnChangedEventHandler NotificationsOnChangedEvent;

		public bool MusicOn { get; private set; }
		public bool SFXOn { get; private set; }
		public bool NotificationsOn { get; private set; }

		/// <summary>
		/// The language the texts are shown in, as a culture identifier such as "en"; it is the
		/// language Localization translates into.
		/// </summary>
		public string CultureIdentifier
		{
			get { return _cultureIdentifier; }
			set
			{
				if (_cultureIdentifier != value)
				{
					_cultureIdentifier = value;
					Localization.Language = value;
					FireSettingChangedEvent();
				}
			}
		}

		/**** PRIVATE VARIABLES ****/
		private const string MusicOnKey = "MusicOn";
		private const string SFXOnKey = "SFXOn";
		private const string NotificationsOnKey = "NotificationsOn";
		private const string CultureIdentifierKey = "CultureIdentifier";

		private StorageDictionary _storage;
		private string _cultureIdentifier;

		public Settings()
		{
			MusicOn = true;
			SFXOn = true;
			NotificationsOn = true;
			_cultureIdentifier = Localization.DefaultLanguage;
			Localization.Language = _cultureIdentifier;
		}

		public Settings(StorageDictionary storage)
		{
			_storage = storage;

			MusicOn = _storage.Get(MusicOnKey, true);
			SFXOn = _storage.Get(SFXOnKey, true);
			NotificationsOn = _storage.Get(NotificationsOnKey, true);
			_cultureIdentifier = _storage.Get(CultureIdentifierKey, Localization.DefaultLanguage);
			Localization.Language = _cultureIdentifier;
		}

		public void ToggleMusic(bool on)
		{
			if (MusicOn != on)
			{
				MusicOn = on;
				FireSettingChangedEvent();
			}
		}

		public void ToggleSFX(bool on)
		{
			if (SFXOn != on)
			{
				SFXOn = on;
				FireSettingChangedEvent();
			}
		}

		public void ToggleNotifications(bool on)
		{
			if (NotificationsOn != on)
			{
				NotificationsOn = on;
				FireNotificationsOnChangedEvent();
				FireSettingChangedEvent();
			}
		}

		public StorageDictionary Serialize()
		{
			if (_storage == null) {
				_storage = new StorageDictionary();
			}

			_storage.Set(MusicOnKey, MusicOn);
			_storage.Set(SFXOnKey, SFXOn);
			_storage.Set(NotificationsOnKey, NotificationsOn);
			_storage.Set(CultureIdentifierKey, CultureIdentifier);

			return _storage;
		}

		void FireSettingChangedEvent()
		{
			if (SettingChangedEvent != null)
				SettingChangedEvent();
		}

		void FireNotificationsOnChangedEvent()
		{
			if (NotificationsOnChangedEvent != null)
				NotificationsOnChangedEvent();
		}
	}
}
