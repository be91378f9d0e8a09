/*
 * Runs the welcome screen: Init keeps the island, holds an unlimited frame-rate request until the
 * view is destroyed, fills the version and friend-code labels, and shows Play only when there is
 * no storage warning. Otherwise a message appears whose OK button quits the application.
 */
using UnityEngine;

using PELNEZA.Translation;

using IXBERO.Storage;

namespace PELNEZA
{
	public class WelcomeView : MonoBehaviour
	{
		
		[SerializeField] private LocalizedText _versionLabel;
		
		[SerializeField] private LocalizedText _friendCodeLabel;
		
		[SerializeField] private GameObject _playButton;
		
		[SerializeField] private Animator _uiAnimation;
		
		[SerializeField] private WelcomeMessageView _messageView;
		
		[SerializeField] private BackgroundMusicChanger _backgroundMusicChanger;

		/// <summary>
		/// Pops the request pushed in Init. The null check skips this when Init never ran, and
		/// clearing the field stops a second pop.
		/// </summary>
		private void OnDestroy()
		{
			if (_cityIsland != null)
			{
				_cityIsland.Game.FPSLimiter.PopUnlimitedFPSRequest(this);
				_cityIsland = null;
			}
		}

		public void Init(CityIsland cityIsland, StorageWarning firebaseAppStorageWarning)
		{
			_cityIsland = cityIsland;
			
			_cityIsland.Game.FPSLimiter.PushUnlimitedFPSRequest(this);
	
			_backgroundMusicChanger.Init();

			_versionLabel.LocalizedString = Localization.Format(Localization.Key("loading_screen.your_game_version"), 
				Localization.Literal("1.0.6" + "(" + 18727 + ")"));

			_friendCodeLabel.LocalizedString = Localization.Format(Localization.Key("loading_screen.social_your_friendcode"), 
				Localization.Literal(_cityIsland.Forever.GameServer.EdwinServer.User.Key));

			// DiskFull gets its own title and text, and every other warning besides None falls
			// through to the generic message below.
			switch (firebaseAppStorageWarning)
			{
				case StorageWarning.None:
				{
					_messageView.Hide();
					_playButton.SetActive(true);
					break;
				}

				case StorageWarning.DiskFull:
				{
					_playButton.SetActive(false);
					_messageView.Show(Localization.Key("disk_full_title"), Localization.Key("disk_full_msg"),
						null, Localization.Key("ALERT_GENERIC_OK"), null, QuitGame, null);
					break;
				}

				default:
				{
					_playButton.SetActive(false);
					_messageView.Show(null, Localization.Key("social_code_error"), 
						null, Localization.Key("ALERT_GENERIC_OK"), null, QuitGame, null);
					break;
				}
			}
		}

		public void OnPlayClicked()
		{
			// Ignores clicks while a load runs, before Init, or once Play is hidden, so one click
			// starts at most one scene load.
			if (Loader.IsLoading || _cityIsland == null || !_playButton.activeSelf)
			{
				return;
			}

			SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
			
			_playButton.SetActive(false);
			
			Loader.LoadScene(new GameSceneRequest(_cityIsland, false));
		}

		public void OnToSClicked()
		{
			Application.OpenURL("https://www.gamestudio.example/terms-of-service/");
		}

		public void OnPPClicked()
		{
			Application.OpenURL("https://www.gamestudio.example/privacy-policy/");
		}

		public void OnSkipIntro()
		{
			if (!_hasSkippedIntro)
			{
				AnimatorStateInfo animatorStateInfo = _uiAnimation.GetCurrentAnimatorStateInfo(0);
				// Replays the current layer-0 state at normalized time 1.0, which is its end, so
				// the intro finishes at once. The flag makes later calls do nothing.
				_uiAnimation.Play(animatorStateInfo.fullPathHash, 0, 1.0f);

				_hasSkippedIntro = true;
			}
		}

		private void QuitGame()
		{
			Application.Quit();
		}

		private CityIsland _cityIsland;
		private bool _hasSkippedIntro;
	}
}
