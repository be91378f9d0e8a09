/*
 * Runs the settings popup. Init hides the notifications toggle where the Notifier reports it
 * unavailable. Open stores the request, fills the version and friend-code labels, subscribes to
 * the settings' change event and syncs the controls once. Toggle handlers write into the settings
 * object and play a sound, and OnSettingChangedEvent copies settings back into the checkboxes and
 * flag whenever the settings raise that event. Close unsubscribes, and other buttons open the
 * language or confirmation popup, external pages, or reload the scene.
 */
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    public class SettingsPopup : Popup
    {
        [SerializeField] private Checkbox _musicCheckbox;
        [SerializeField] private Checkbox _sfxCheckbox;
        [SerializeField] private Checkbox _notificationsCheckbox;
        [SerializeField] private LocalizedText _versionLabel;
        [SerializeField] private Image _selectedLanguageImage;
        [SerializeField] private LocalizedText _friendCodeLabel;

        /// <summary>
        /// Set in Open and read by every handler and by Close, so Open must run before any of them.
        /// </summary>
        private SettingsPopupRequest _req;

        public override void Init(Game game)
        {
            base.Init(game);

            // On platform if notifications are not available turn off the feature in the settings popup
            if (!Notifier.IsAvailableOnPlatform)
            {
                _notificationsCheckbox.gameObject.SetActive(false);
            }
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _req = GetRequest<SettingsPopupRequest>();

            // Set the version string label to the current version string
            _versionLabel.LocalizedString = Localization.Literal("1.0.6" + "(" + 18727 + ")");

            // Paired with the unsubscribe in Close so a closed popup stops updating its controls.
            _req.Settings.SettingChangedEvent += OnSettingChangedEvent;

            // Set the friendcode UI element to the user's key
            _friendCodeLabel.LocalizedString = Localization.Literal(_req.CityIsland.Forever.GameServer.EdwinServer.User.Key);

            // Called directly so the controls show the current settings on opening, before any
            // change occurs.
            OnSettingChangedEvent();
        }

        public override void Close()
        {
            _req.Settings.SettingChangedEvent -= OnSettingChangedEvent;
            base.Close();
        }

        /// <summary>
        /// Wired to a Checkbox bool event; toggled is the checkbox's state after the click.
        /// </summary>
        public void OnMusicToggleClicked(bool toggled)
        {
            _req.Settings.ToggleMusic(toggled);
            AudioPlayer.Instance.Play(Clip.Insert);
        }

        public void OnSoundFxToggleClicked(bool toggled)
        {
            _req.Settings.ToggleSFX(toggled);
            AudioPlayer.Instance.Play(Clip.Insert);
        }

        public void OnNotificationsToggleClicked(bool toggled)
        {
            _req.Settings.ToggleNotifications(toggled);
            AudioPlayer.Instance.Play(Clip.Insert);
        }

        public void OnFlagClicked()
        {
            _game.PopupManager.RequestPopup(new LanguagePopupRequest(_req.CityIsland, _req.Settings));
            AudioPlayer.Instance.Play(Clip.Click);
        }

        public void OnNewGameClicked()
        {
            // StartNewGame is passed as a callback, so nothing reloads unless the dialog invokes
            // it.
            _game.PopupManager.RequestPopup(new GenericPopupRequest(
                StartNewGame,
                null,
                null,
                Localization.Key("option_start_new_game"),
                Localization.Key("option_start_new_game_confirm"),
                UISpriteAssetCollection.Instance.GetAsset(UISpriteType.GameIcon),
                Localization.Key("ALERT_GENERIC_OK"),
                Localization.Key("ALERT_GENERIC_CANCEL"),
                true,
                false
            ));
        }

        public void OnTermsOfServiceClicked()
        {
            Application.OpenURL("https://www.gamestudio.example/terms-of-service/");
        }
        public void OnPrivacyPolicyClicked()
        {
            Application.OpenURL("https://www.gamestudio.example/privacy-policy/");
        }

        private void StartNewGame()
        {
            _game.PopupManager.CloseAllOpenPopups();
            // Casts the last scene request to GameSceneRequest to reuse its CityIsland, then
            // builds a fresh request with true as the second argument; a non-game last request
            // would make the cast throw.
            Loader.LoadScene(new GameSceneRequest(((GameSceneRequest)(Loader.LastSceneRequest)).CityIsland, true));
        }

        private void OnSettingChangedEvent()
        {
            // These go through IsChecked, which never raises the checkbox event, so syncing cannot
            // re-enter the toggle handlers.
            _musicCheckbox.IsChecked = _req.Settings.MusicOn;
            _sfxCheckbox.IsChecked = _req.Settings.SFXOn;
            _notificationsCheckbox.IsChecked = _req.Settings.NotificationsOn;

            // Set the flag
            _selectedLanguageImage.sprite = FlagsAssetCollection.Instance.GetAsset(_req.Settings.CultureIdentifier);
        }
    }
}
