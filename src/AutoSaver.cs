using System.Collections;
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

        public void Init(CityIsland cityIsland)
        {
            _cityIsland = cityIsland;
            StartCoroutine(SaveEveryInterval());
        }

        public void EndSession()
        {
            if (_cityIsland != null)
            {
                _cityIsland.SaveAll();
            }
        }

        private IEnumerator SaveEveryInterval()
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(_saveIntervalSeconds);
                _cityIsland.SaveAll();
            }
        }
    }
}
