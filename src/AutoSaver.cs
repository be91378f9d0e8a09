using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Saves the CityIsland every _saveIntervalSeconds of real time while the game scene runs, and
    /// when the session ends (pause or quit).
    /// </summary>
    public class AutoSaver : MonoBehaviour
    {
        [SerializeField] private float _saveIntervalSeconds = 30f;

        private CityIsland _cityIsland;
        private float _secondsSinceSave;

        public void Init(CityIsland cityIsland)
        {
            _cityIsland = cityIsland;
            _secondsSinceSave = 0f;
        }

        private void Update()
        {
            if (_cityIsland == null)
                return;

            _secondsSinceSave += Time.unscaledDeltaTime;
            if (_secondsSinceSave >= _saveIntervalSeconds)
            {
                Save();
            }
        }

        public void EndSession()
        {
            if (_cityIsland != null)
            {
                Save();
            }
        }

        private void Save()
        {
            _secondsSinceSave = 0f;
            _cityIsland.SaveAll();
        }
    }
}
