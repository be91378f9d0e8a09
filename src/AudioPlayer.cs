using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
	/// <summary>
	/// Plays the sound effects and the background music through its audio source, as the player's
	/// settings allow.
	/// </summary>
	public class AudioPlayer : SingletonMonobehaviour<AudioPlayer>
	{
		[System.Serializable]
		private class ClipAsset
		{
			public Clip Clip;
			public AudioClip AudioClip;
		}

		[SerializeField]
		private AudioSource _audioSource;

		[SerializeField]
		private List<ClipAsset> _clips;

		private Settings _settings;
		private AudioClip _music;
		private bool _musicPlaying;

		/// <summary>
		/// Overrides the SFX setting while set: false mutes the effects (as while the game scene is
		/// set up), null follows the setting again.
		/// </summary>
		public bool? SFXOnOverride { get; set; }

		protected override void OnDestroy()
		{
			if (_settings != null)
			{
				_settings.SettingChangedEvent -= OnSettingChanged;
				_settings = null;
			}

			base.OnDestroy();
		}

		public void Init(Settings settings)
		{
			_settings = settings;
			_settings.SettingChangedEvent += OnSettingChanged;
			UpdateMusic();
		}

		/// <summary>
		/// Before Init there are no settings yet, and sound is on, as a new player's settings have
		/// it.
		/// </summary>
		private bool SFXOn
		{
			get { return SFXOnOverride ?? (_settings == null || _settings.SFXOn); }
		}

		private bool MusicOn
		{
			get { return _settings == null || _settings.MusicOn; }
		}

		public void Play(Clip clip)
		{
			if (SFXOn)
			{
				_audioSource.PlayOneShot(_clips.Find(asset => asset.Clip == clip).AudioClip);
			}
		}

		/// <summary>
		/// The given track becomes the background music; it plays while music is on.
		/// </summary>
		public void PlayMusic(AudioClip music)
		{
			if (_music != music)
			{
				_music = music;
				_musicPlaying = false;
			}
			UpdateMusic();
		}

		private void OnSettingChanged()
		{
			UpdateMusic();
		}

		private void UpdateMusic()
		{
			bool play = _music != null && MusicOn;
			if (play != _musicPlaying)
			{
				_musicPlaying = play;
				_audioSource.clip = _music;
				if (play)
					_audioSource.Play();
				else
					_audioSource.Stop();
			}
		}
	}
}
