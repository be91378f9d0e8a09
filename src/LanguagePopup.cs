using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    /// <summary>
    /// The languages to choose from, opened by the flag in the settings. Each language button calls
    /// OnLanguageClicked with its culture identifier ("en"). The choice is kept in Settings, which
    /// hands it to Localization, so every text shows in the new language at once.
    /// </summary>
    public class LanguagePopup : Popup
    {
        [SerializeField] private Image _selectedLanguageImage;

        private LanguagePopupRequest _req;

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _req = GetRequest<LanguagePopupRequest>();
            ShowSelectedLanguage();
        }

        public void OnLanguageClicked(string cultureIdentifier)
        {
            AudioPlayer.Instance.Play(Clip.Click);

            // Settings passes a new language on to Localization; the same one changes nothing.
            _req.Settings.CultureIdentifier = cultureIdentifier;
            ShowSelectedLanguage();

            OnCloseClicked();
        }

        private void ShowSelectedLanguage()
        {
            _selectedLanguageImage.sprite = FlagsAssetCollection.Instance.GetAsset(_req.Settings.CultureIdentifier);
        }
    }
}
