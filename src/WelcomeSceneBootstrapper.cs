using IXBERO.Storage;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The welcome scene's start: loads the stored game, or starts a new one, and shows the
    /// welcome screen with the storage's warning.
    /// </summary>
    public class WelcomeSceneBootstrapper : MonoBehaviour
    {
        [SerializeField] private WelcomeView _welcomeView;

        private void Start()
        {
            CityIsland cityIsland = new CityIsland();
            if (cityIsland.Game == null)
            {
                cityIsland.LoadGame();
            }
            // The welcome screen's music and sounds follow the saved settings.
            SingletonMonobehaviour<AudioPlayer>.Instance.Init(cityIsland.Forever.Settings);
            _welcomeView.Init(cityIsland, Storage.Warning);
        }
    }
}
