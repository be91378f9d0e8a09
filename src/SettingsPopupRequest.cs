/*
 * Asks for the settings popup, added to history but not the blocking queue, and hands it the
 * CityIsland and Settings given here.
 */
namespace PELNEZA
{
    public class SettingsPopupRequest : PopupRequest
    {
        public SettingsPopupRequest(CityIsland cityIsland, Settings settings)
            : base(typeof(SettingsPopup), addToHistory: true, addToBlockingQueue: false)
        {
            CityIsland = cityIsland;
            Settings = settings;
        }

        public CityIsland CityIsland { get; private set; }

        public Settings Settings { get; private set; }
    }
}
