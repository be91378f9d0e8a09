/*
 * Hands the language popup the Settings it writes the chosen culture into; kept in history, not
 * queued as blocking.
 */
namespace PELNEZA
{
    public class LanguagePopupRequest : PopupRequest
    {
        public LanguagePopupRequest(CityIsland cityIsland, Settings settings)
            : base(typeof(LanguagePopup), addToHistory: true, addToBlockingQueue: false)
        {
            Settings = settings;
        }

        public Settings Settings { get; private set; }
    }
}
