namespace PELNEZA
{
    /// <summary>
    /// The languages to choose from, opened by the flag in the settings. Each language button calls
    /// OnLanguageClicked with its culture identifier ("en"). The choice is kept in Settings, which
    /// hands it to Localization, so every text shows in the new language at once.
    /// </summary>
    public class LanguagePopup : Popup
    {
        public void OnLanguageClicked(string cultureIdentifier)
        {
            AudioPlayer.Instance.Play(Clip.Click);
            GetRequest<LanguagePopupRequest>().Settings.CultureIdentifier = cultureIdentifier;
            OnCloseClicked();
        }
    }
}
