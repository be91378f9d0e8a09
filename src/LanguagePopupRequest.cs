namespace PELNEZA
{
    public class LanguagePopupRequest : PopupRequest
    {
        public LanguagePopupRequest(CityIsland cityIsland, Settings settings)
            : base(typeof(LanguagePopup), addToHistory: true, addToBlockingQueue: false)
        {
            CityIsland = cityIsland;
            Settings = settings;
        }

        public CityIsland CityIsland { get; private set; }

        public Settings Settings { get; private set; }
    }
}
