using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The device's back button in the game scene: it closes the top popup, or, with none open,
    /// saves the island and quits the game.
    /// </summary>
    public class GameQuitter : MonoBehaviour
    {
        private CityIsland _cityIsland;

        public void Init(CityIsland cityIsland)
        {
            _cityIsland = cityIsland;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackPressed();
            }
        }

        public void OnBackPressed()
        {
            if (_cityIsland == null)
                return;

            PopupManager popupManager = _cityIsland.Game.PopupManager;
            if (popupManager.IsShowingPopup)
            {
                popupManager.CloseCurrentPopup();
                return;
            }

            _cityIsland.SaveAll();
            Application.Quit();
        }
    }
}
